/*
 * Editor navigation node linked to other nodes through a list of Transforms. Its gizmo pass draws
 * red lines to linked nodes, a green dot and a forward ray, then snaps the node onto terrain.
 * Serialize appends the neighbour count and each neighbour's id after the base record, so links
 * are saved by id.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

namespace SceneEditor
{
    namespace Proxy.Editor
    {
        [ExecuteInEditMode]
        public class WayPoint : SceneObject, IBaseInterface
        {
            public List<Transform> m_neighbors = new List<Transform>();
            void Start()
            {
                return;
            }

            void OnDrawGizmos()
            {
                if (!m_debugDraw)
                {
                    return;
                }

                for (int i = 0; i < m_neighbors.Count; ++i)
                {
                    // Destroyed or unset Transforms test false, so those links are skipped.
                    WayPoint point = m_neighbors[i] ? m_neighbors[i].GetComponent<WayPoint>() : null;
                    Gizmos.color = Color.red;
                    if (point && point != null)
                    {
                        Gizmos.DrawLine(transform.position, point.transform.position);
                    }
                }
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(transform.position, 0.1f);
                
                Vector3 zeroVec;
                zeroVec = Vector3.zero;
                zeroVec.z = 1f;
                if (transform.forward != zeroVec)
                    Gizmos.DrawRay(this.transform.position, this.transform.forward);
                // Because this runs on every gizmo pass, a node dragged in the editor drops back
                // to terrain height plus 0.11.
                AdjustPosOnTerrain(this);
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

            public override void Serialize(BinaryWriter w)
            {
                base.Serialize(w);
                w.Write(m_neighbors.Count);
                for (int i = 0; i < m_neighbors.Count; ++i)
                {
                    // Every entry must be a live Transform carrying a WayPoint, because the lookup
                    // result is used directly.
                    WayPoint point = m_neighbors[i].GetComponent<WayPoint>();
                    w.Write(point.m_id);
                }
                return;
            }
        }
    }
}
