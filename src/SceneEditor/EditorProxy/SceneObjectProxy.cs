/*
 * Adapts any object with public setName, setId, Serialize and Deserialize methods to
 * IBaseInterface. Each call looks the method up by name on the object's runtime type and invokes
 * it. If the method is missing, GetMethod returns null and the call fails with a
 * NullReferenceException.
 */
using UnityEngine;
using System.IO;
using System.Reflection;

namespace SceneEditor.EditorProxy
{
    public class SceneObjectProxy : SceneEditor.Proxy.Editor.IBaseInterface
    {
        private object _obj;
        private System.Type _type;
        public SceneObjectProxy(object obj)
        {
            _obj = obj;
            _type = obj.GetType();
        }
        public void setName(string name)
        {
            _type.GetMethod("setName").Invoke(_obj,new object[]{ name });
        }
        public void setId(int id)
        {
            _type.GetMethod("setId").Invoke(_obj, new object[] { id });
        }
        public void Serialize(BinaryWriter w)
        {
            _type.GetMethod("Serialize").Invoke(_obj, new object[] { w });
        }
        public void Deserialize(BinaryReader r)
        {
            _type.GetMethod("Deserialize").Invoke(_obj, new object[] { r });
        }
    }
}
