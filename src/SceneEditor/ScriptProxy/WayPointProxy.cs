/*
 * Exposes an object through IWayPointInterface by looking up methods by name on its runtime type
 * and invoking them. The method names match public methods of WayPointPlanData. Arguments are
 * boxed into an object array, and any exception thrown inside the target arrives wrapped in a
 * TargetInvocationException.
 */
using UnityEngine;
using System.Reflection;

namespace SceneEditor.ScriptProxy
{
    public class WayPointProxy : SceneEditor.Proxy.Editor.IWayPointInterface
    {
        private object _obj;
        private System.Type _type;
        public WayPointProxy(object obj)
        {
            _obj = obj;
            _type = obj.GetType();
        }
        public void generateWayPointNodes(string path)
        {
            _type.GetMethod("generateWayPointNodes").Invoke(_obj, new object[] { path });
        }
        public void setMaxNeighborNumber(int number)
        {
            _type.GetMethod("setMaxNeighborNumber").Invoke(_obj, new object[] { number });
        }
        public void setPointInfo(int count)
        {
            _type.GetMethod("setPointInfo").Invoke(_obj, new object[] { count });
        }
        public void setPointNode(int index, object node)
        {
            // The node is passed through as object. WayPointPlanData.setPointNode casts it with
            // as, so any argument other than a WayPointNode stores null.
            _type.GetMethod("setPointNode").Invoke(_obj, new object[] { index, node });
        }
        public void LoadWayPointData1(string path)
        {
            _type.GetMethod("LoadWayPointData1").Invoke(_obj, new object[] { path });
        }
    }
}
