/*
 * Declares three members: setters for an integer id and a string name, and Serialize taking a
 * BinaryWriter.
 */
using System.IO;

namespace SceneEditor.Proxy.Editor
{
    public interface IBaseInterface
    {
        void setId(int id);
        void setName(string name);
        void Serialize(BinaryWriter w);
    }
}
