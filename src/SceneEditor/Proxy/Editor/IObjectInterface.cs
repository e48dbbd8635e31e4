/*
 * Declares a method taking a path and returning a GameObject, and one taking a root GameObject and
 * a path.
 */
using UnityEngine;

namespace SceneEditor.Proxy.Editor
{
    public interface IObjectInterface
    {
        GameObject DeserializeTree1(string aPath);
        void SerializeTree1(GameObject aRoot, string aPath);
    }
}
