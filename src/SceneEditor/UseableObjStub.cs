/*
 * Editor marker that loads no model of its own, since its Start is empty. A green sphere marks it
 * while it has no children and play mode is off, and the setters fill the id and name that the
 * base record stores.
 */
using UnityEngine;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        [ExecuteInEditMode]
        public class UseableObjStub : SceneObject,IBaseInterface
        {
            
            void Start()
            {
            }

            void OnDrawGizmos()
            {
                if (!m_debugDraw || Application.isPlaying)
                {
                    return;
                }

                if (transform.childCount == 0)
                {
                    Gizmos.color = Color.green;
                    Gizmos.DrawSphere(this.transform.position, 0.5f);
                }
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
