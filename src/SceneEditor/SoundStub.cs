using UnityEngine;
using System;
using System.IO;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        /// <summary>
        /// A sound played inside the box or sphere of its trigger collider.
        /// </summary>
        [ExecuteInEditMode]
        public class SoundStub : SceneObject, IBaseInterface
        {
            public TriggerVolume.VolumeType m_volumeType = TriggerVolume.VolumeType.Box;
            public string soundName = string.Empty;

            void Start()
            {
                InitCollider();
            }

            /// <summary>
            /// Finds or adds the trigger collider of m_volumeType, as Trigger does; any type other
            /// than Sphere becomes Box.
            /// </summary>
            Collider InitCollider()
            {
                if (m_volumeType == TriggerVolume.VolumeType.Sphere)
                {
                    return TriggerCollider<SphereCollider>();
                }
                m_volumeType = TriggerVolume.VolumeType.Box;
                return TriggerCollider<BoxCollider>();
            }

            T TriggerCollider<T>() where T : Collider
            {
                T collider = Array.Find<T>(GetComponents<T>(), (c) => { return c.isTrigger; });
                if (collider == null)
                {
                    collider = gameObject.AddComponent<T>();
                    collider.isTrigger = true;
                }
                return collider;
            }

            public void setName(string name)
            {
                this.m_name = name;
            }

            public void setId(int id)
            {
                this.m_id = id;
            }

            /// <summary>
            /// The record SoundData.FillData reads: Int16 volume type, sound name, then the shape.
            /// </summary>
            public override void Serialize(BinaryWriter w)
            {
                Collider collider = InitCollider();
                base.Serialize(w);
                w.Write((Int16)m_volumeType);
                Write_String(w, soundName);
                BoxCollider box = collider as BoxCollider;
                if (box != null)
                {
                    Write_Vector3(w, box.center);
                    Write_Vector3(w, box.size);
                }
                else
                {
                    SphereCollider sphere = (SphereCollider)collider;
                    Write_Vector3(w, sphere.center);
                    w.Write(sphere.radius);
                }
            }
        }
    }
}
