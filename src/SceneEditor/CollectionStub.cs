using UnityEngine;
using System.Collections.Generic;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        [ExecuteInEditMode]
        public class CollectionStub : SceneObject, IBaseInterface
        {
            public int modelId = 0;
            /// <summary>
            /// Collection id to "name_modelId", e.g. 3 to "Herb_12".
            /// </summary>
            public static Dictionary<int, string> collectionInfos;

            /// <summary>
            /// m_name is set by the inspector from collectionInfos before the model is loaded.
            /// </summary>
            public void LoadModel()
            {
                string path = string.Format("Prefab/Monster/m_{0:D3}", modelId);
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
        }
    }
}
