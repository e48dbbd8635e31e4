/*
 * Declares path-taking generate and load methods, a neighbor-number setter, a count setter and an
 * index-based node setter.
 */
namespace SceneEditor.Proxy.Editor
{
    public interface IWayPointInterface
    {
        void generateWayPointNodes(string path);
        void setMaxNeighborNumber(int number);
        void setPointInfo(int count);
        void setPointNode(int index, object node);
        void LoadWayPointData1(string path);
    }
}
