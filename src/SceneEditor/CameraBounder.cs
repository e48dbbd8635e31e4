using UnityEngine;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        /// <summary>
        /// Marks the box the game camera is kept inside; it is placed in the editor only.
        /// </summary>
        [ExecuteInEditMode]
        public class CameraBounder : SceneObject
        {
            public Vector3 m_size = new Vector3(10f, 10f, 10f);

            void OnDrawGizmos()
            {
                if (!m_debugDraw)
                {
                    return;
                }
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(transform.position, m_size);
            }
        }
    }
}
