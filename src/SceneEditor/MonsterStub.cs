/*
 * Edit-mode monster marker. Outside play mode, Start builds a prefab path and a name from modelId
 * and lets the base class swap that prefab in as the only child. A green sphere marks the spot
 * while no child exists, and the setters fill the id and name that the base record stores.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        [ExecuteInEditMode]
        public class MonsterStub : SceneObject, IBaseInterface
        {
            public int modelId = 0;
            public static Dictionary<int, string> monsterInfos;
            public static int[] idArray;
            public static string[] nameArray;


            public void LoadModel()
            {
                // D3 pads to three digits, so modelId 7 gives Prefab/Monster/m_007 and 1234 gives
                // m_1234.
                string path = string.Format("Prefab/Monster/m_{0:D3}", modelId);
                m_name = string.Format("m_{0:D3}", modelId);
                LoadPrefab(path);
            }

            void Start()
            {
                if (!Application.isPlaying)
                {
                    LoadModel();
                }
                return;
            }

            public void setName(string name)
            {
                this.m_name = name;
            }

            public void setId(int id)
            {
                this.m_id = id;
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
                    Gizmos.DrawSphere(transform.position, 0.5f);
                }
            }
        }
    }
}
