/*
 * Registers a custom inspector for DynamicBlocker objects whose enable, disable, gizmo and
 * inspector callbacks all have empty bodies, so a selected blocker shows none of Unity's default
 * property fields.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using SceneEditor.Proxy.Editor;


namespace SceneEditor
{
    namespace Proxy
    {
        namespace Editor
        {
            [CustomEditor(typeof(Editor.DynamicBlocker))]
            internal class DynamicBlockerEditor : UnityEditor.Editor
            {
                static Editor.DynamicBlocker m_blocker = null;
                static List<Vector3> m_blockList = null;

                static Matrix4x4 m_lastUpdateTransform = Matrix4x4.zero;

                void OnEnable()
                {
                }

                void OnDisable()
                {
                }

                void _OnDrawGizmos()
                {
                }

                public override void OnInspectorGUI()
                {
                }
            }
        }

    }
}
