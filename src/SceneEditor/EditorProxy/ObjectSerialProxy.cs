/*
 * Forwards tree serialization calls through reflection to any object that has public
 * DeserializeTree1 and SerializeTree1 methods. Callers use it through IObjectInterface without a
 * compile-time reference to that object's type.
 */
using UnityEngine;
using System.Reflection;

namespace SceneEditor.EditorProxy
{
    public class ObjectSerialProxy : SceneEditor.Proxy.Editor.IObjectInterface
    {
        private object _obj;
        private System.Type _type;
        public ObjectSerialProxy(object obj)
        {
            _obj = obj;
            _type = obj.GetType();
        }
        public GameObject DeserializeTree1(string aPath)
        {
            return _type.GetMethod("DeserializeTree1").Invoke(_obj, new object[] { aPath }) as GameObject;
        }
        public void SerializeTree1(GameObject aRoot, string aPath)
        {
            _type.GetMethod("SerializeTree1").Invoke(_obj, new object[] { aRoot, aPath });
        }
    }
}
