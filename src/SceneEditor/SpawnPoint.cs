/*
 * Editor spawn marker that loads no model. It draws a small magenta sphere whenever debug drawing
 * is on, in play mode too, and its setters fill the id and name that the base record stores.
 */
using UnityEngine;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        [ExecuteInEditMode]
        public class SpawnPoint: SceneObject, IBaseInterface
        {
            void OnDrawGizmos()
            {
                if (!m_debugDraw)
                {
                    return;
                }
                Gizmos.color = Color.magenta;
                Gizmos.DrawSphere(transform.position, 0.2f);
            }

            public void setName(string name)
            {
                this.m_name = name;
            }

            public void setId(int id)
            {
                this.m_id = id;
            }

        }
    }
}
