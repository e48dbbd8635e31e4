using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        /// <summary>
        /// A blocker the server opens and closes by trigger messages. The enums are Int16 on disk.
        /// </summary>
        [ExecuteInEditMode]
        public class DynamicBlocker : SceneObject, IBaseInterface
        {
            public enum ModelType
            {
                None = 0,
                Prefab = 1,
            }

            public enum DyBlockType
            {
                AABB = 0,
                Circle = 1,
            }

            public enum OpenCondition
            {
                None = 0,
                Mission = 1,
            }

            public ModelType m_modeType = ModelType.None;
            public string m_modelResourcePath = string.Empty;
            public Vector3 m_modelOffset = Vector3.zero;
            public Vector3 m_modelRotation = Vector3.zero;
            public Vector3 m_modelScale = Vector3.one;

            public DyBlockType m_type = DyBlockType.AABB;
            public float m_radius = 1;
            public Vector2 m_size = Vector2.one;

            public string m_openMessageId = string.Empty;
            public string m_openArgFormat = string.Empty;
            public List<string> m_openArgs = null;
            public float m_openDelayTime = 0;

            public string m_closeMessageId = string.Empty;
            public string m_closeArgFormat = string.Empty;
            public List<string> m_closeArgs = null;
            public float m_closeDelayTime = 0;

            public OpenCondition openCondition = OpenCondition.None;
            public string OpenConditionParam = string.Empty;

            public void setName(string name)
            {
                this.m_name = name;
            }

            public void setId(int id)
            {
                this.m_id = id;
            }

            /// <summary>
            /// The record DynamicBlockerData.FillData reads after the base record; the direction is
            /// the blocker's forward on the ground plane (x, z).
            /// </summary>
            public override void Serialize(BinaryWriter w)
            {
                base.Serialize(w);
                w.Write((Int16)m_modeType);
                Write_String(w, m_modelResourcePath);
                Write_Vector3(w, m_modelOffset);
                Write_Vector3(w, m_modelRotation);
                Write_Vector3(w, m_modelScale);
                Vector3 forward = transform.forward;
                Write_Vector2(w, new Vector2(forward.x, forward.z));
                w.Write((Int16)m_type);
                w.Write(m_radius);
                Write_Vector2(w, m_size);
                Write_String(w, m_openMessageId);
                Write_String(w, m_openArgFormat);
                WriteList_String(w, m_openArgs);
                w.Write(m_openDelayTime);
                Write_String(w, m_closeMessageId);
                Write_String(w, m_closeArgFormat);
                WriteList_String(w, m_closeArgs);
                w.Write(m_closeDelayTime);
                w.Write((Int16)openCondition);
                Write_String(w, OpenConditionParam);
            }
        }
    }
}
