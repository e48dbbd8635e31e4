/*
 * Builds, saves and reloads a way-point graph for path search. WayPoint components under this
 * object become an array of WayPointNode entries whose neighbor lists hold array indices. The
 * query methods read that array for neighbor lists, distance costs, blocked checks and
 * nearest-point lookup, so it must first be filled by generateWayPointNodes, LoadWayPointData1,
 * the static LoadWayPointData or the set methods. generateWayPointNodes writes the graph to a
 * binary file, and LoadWayPointData1 reads the same layout back and recreates the WayPoint objects
 * and links in the scene. The static LoadWayPointData does the same from a list of WayPointData
 * records.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace SceneEditor.Proxy.Editor
{
    public class WayPointPlanData : MonoBehaviour, IWayPointInterface
    {
        /// <summary>
        /// Not serialized by Unity, so the graph does not survive a scene save or script reload and
        /// must be rebuilt. Until then it is null and every query throws.
        /// </summary>
        [System.NonSerialized]
        [HideInInspector]
        public WayPointNode[] m_pointInfo = null;
        /// <summary>
        /// Largest neighbor count of any node; callers can use it to size the array passed to
        /// GetNeighbors.
        /// </summary>
        [System.NonSerialized]
        [HideInInspector]
        public int m_maxNeighborNumber = 0;
        /// <summary>
        /// 获得周围的node列表
        /// </summary>
        public int GetNeighbors(int index, ref int[] neighbors)
        {
            // Copies the neighbor indices into the caller's array and returns how many were
            // written. The array must hold at least that many entries, and slots past the count
            // keep their old values.
            WayPointNode node = m_pointInfo[index];
            for (int ix = 0; ix < node.neighbors.Count; ix++)
                neighbors[ix] = node.neighbors[ix];

            return node.neighbors.Count;
        }
        /// <summary>
        /// 获得某个Node
        /// </summary>
        public WayPointNode GetNode(int index)
        {
            WayPointNode node = m_pointInfo[index];
            return node;
        }
        /// <summary>
        /// 获得周边点的最大个数
        /// </summary>
        public int GetMaxNeighborNumber()
        {
            return m_maxNeighborNumber;
        }
        /// <summary>
        /// 获得G值
        /// </summary>
        public float GetGCost(int startIndex, int goalIndex)
        {
            // Straight-line distance between the two node positions, not the length of a path
            // through the graph.
            float len = Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos);
            return len;
        }
        /// <summary>
        /// 获得H值
        /// </summary>
        public float GetHCost(int startIndex, int goalIndex)
        {
            float len = Vector3.Distance(m_pointInfo[startIndex].pos, m_pointInfo[goalIndex].pos); // 向量长度
            // The heuristic is twice the straight-line distance. For example, nodes 3 and 4 units
            // apart on x and z are 5 apart, giving an H value of 10. It can therefore exceed the
            // true remaining cost, so the search leans toward the goal rather than guaranteeing a
            // shortest path.
            float q = 2;
            len = q * len;
            return len;
        }
        /// <summary>
        /// 返回点的个数
        /// </summary>
        public int GetNumNodes()
        {
            return m_pointInfo.Length;
        }
        /// <summary>
        /// 返回是否可以行走
        /// </summary>
        public bool IsNodeBlocked(int index)
        {
            // A node with no neighbors counts as blocked, whatever its position.
            return m_pointInfo[index].neighbors.Count > 0 ? false : true;
        }
        /// <summary>
        /// 返回节点的位置
        /// </summary>
        public Vector3 GetPosByIndex(int index)
        {
            return m_pointInfo[index].pos;
        }

        /// <summary>
        /// 返回离某点最近的位置
        /// </summary>
        public int GetNearestIndexBypos(ref Vector2 pos)
        {
            // Returns -1 only when the array is empty; otherwise the first node with the smallest
            // distance wins any tie.
            int index = -1;
            float minDis = float.MaxValue;//最近的距离
            float dx, dz;

            for (int ix = 0; ix < m_pointInfo.Length; ++ix)
            {
                WayPointNode node = m_pointInfo[ix];
                dx = node.pos.x - pos.x;
                // pos is a 2D point whose y holds the world z coordinate, so only the horizontal
                // plane is compared.
                dz = node.pos.z - pos.y;

                // Squared distance is enough for comparing, so no square root is taken, and minDis
                // holds squared values.
                dx = dx * dx + dz * dz;//水平距离

                if (dx < minDis)
                {
                    minDis = dx;
                    index = ix;
                }
            }
            return index;
        }
        /// <summary>
        /// 生成A星寻路数据
        /// </summary>
        public void generateWayPointNodes(string path)
        {
            // Passing true includes inactive children, and the order returned here fixes every
            // node's id.
            WayPoint[] points = transform.GetComponentsInChildren<WayPoint>(true);
            int length = points.Length;
            // With no way points, no file is written and m_pointInfo keeps its previous contents.
            if (length == 0) return;
            // Ids are assigned to all points first, because the next loop reads each node's
            // neighbor list from the neighbors' m_id values.
            for (int i = 0; i < length; ++i)
            {
                points[i].m_id = i;
            }
            m_pointInfo = new WayPointNode[length];
            for (int i = 0; i < length; ++i)
            {
                WayPoint point = points[i];
                WayPointNode node = new WayPointNode();
                node.index = point.m_id;
                node.pos = point.transform.position;
                node.forward = GenForwardInfo(point);
                node.name = point.name;
                // m_maxNeighborNumber is not reset here, so it ends as the larger of its previous
                // value and this graph's maximum.
                if (m_maxNeighborNumber < point.m_neighbors.Count)
                    m_maxNeighborNumber = point.m_neighbors.Count;
                node.neighbors = new List<int>();
                for (int j = 0; j < point.m_neighbors.Count; j++)
                {
                    // Every neighbor transform must carry a WayPoint component; otherwise
                    // GetComponent returns null and this line throws.
                    node.neighbors.Add(point.m_neighbors[j].GetComponent<WayPoint>().m_id);
                }
                m_pointInfo[i] = node;
            }

            // The file starts with an Int32 max neighbor count and an Int32 node count. Each node
            // then has an Int32 index, a length-prefixed UTF-8 name, x and z as floats, forward x,
            // y and z, and an Int16 neighbor count followed by Int32 indices. Height is not
            // stored; the loaders rebuild it from the terrain.
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(m_maxNeighborNumber);
            bw.Write(m_pointInfo.Length);
            for (int i = 0; i < m_pointInfo.Length; i++)
            {
                WayPointNode node = m_pointInfo[i];
                bw.Write(node.index);
                Write_String(bw, node.name);
                bw.Write(node.pos.x);
                bw.Write(node.pos.z);
                bw.Write(node.forward.x);
                bw.Write(node.forward.y);
                bw.Write(node.forward.z);
                WriteList_Int32(bw, node.neighbors);
            }
            bw.Close();
            fs.Close();
        }
        /// <summary>
        /// 加载寻路数据
        /// </summary>
        public void LoadWayPointData1(string path)
        {
            // A missing file is ignored without error, leaving the current graph unchanged.
            if (!File.Exists(path)) return;
            byte[] content = File.ReadAllBytes(path);

            if (content != null)
            {
                MemoryStream ms = new MemoryStream(content);
                BinaryReader br = new BinaryReader(ms);

                // Reads fields in exactly the order generateWayPointNodes writes them, so a change
                // to either method must be matched in the other.
                this.m_maxNeighborNumber = br.ReadInt32();
                int len = br.ReadInt32();
                this.m_pointInfo = new WayPointNode[len];
                for (int i = 0; i < len; i++)
                {
                    WayPointNode node = new WayPointNode();
                    this.m_pointInfo[i] = node;
                    node.index = br.ReadInt32();
                    node.name = Read_String(br);
                    node.pos.x = br.ReadSingle();
                    // pos.y stays 0 in the node data; only the scene object gets a terrain height
                    // below.
                    node.pos.z = br.ReadSingle();
                    node.forward.x = br.ReadSingle();
                    node.forward.y = br.ReadSingle();
                    node.forward.z = br.ReadSingle();
                    short array_len = br.ReadInt16();
                    node.neighbors = new List<int>(array_len);
                    for (short j = 0; j < array_len; j++)
                        node.neighbors.Add(br.ReadInt32());
                }
                br.Close();
                ms.Close();
                // All way-point objects are created before any are linked, so the second pass can
                // resolve neighbors by index. A neighbor value is a position in the file, which
                // equals the id assigned during generation.
                WayPoint[] wp = new WayPoint[len];
                for (int i = 0; i < len; i++)
                {
                    WayPointNode node = this.m_pointInfo[i];
                    // GameObject.Find returns only an active object with that name anywhere in the
                    // scene. A found object is reused and moved under this object; otherwise a new
                    // one is made.
                    GameObject wp_obj = GameObject.Find(node.name);
                    if (wp_obj == null)
                    {
                        wp_obj = new GameObject(node.name);
                    }
                    wp_obj.transform.parent = this.transform;
                    // Rotation is reset first, so a zero forward leaves the object unrotated; only
                    // start points carry a forward.
                    wp_obj.transform.rotation = Quaternion.identity;
                    wp_obj.transform.localScale = Vector3.one;
                    if (node.forward != Vector3.zero)
                    {
                        wp_obj.transform.forward = node.forward;
                    }
                    wp_obj.layer = this.gameObject.layer;
                    //获取地表高度值
                    float height = 0;
                    // If the downward ray hits at y = 3, GetHeightOnTerrain gives 3.1 and this
                    // adds 0.01, for 3.11. With no hit, the point sits at height 0.
                    if (GetHeightOnTerrain(node.pos.x, node.pos.z, out height))
                        height += 0.01f;
                    wp_obj.transform.position = new Vector3(node.pos.x, height, node.pos.z);

                    WayPoint tmp_wp = wp_obj.GetComponent<WayPoint>();
                    if (tmp_wp == null)
                    {
                        tmp_wp = wp_obj.AddComponent<WayPoint>();
                    }
                    // The stored index overwrites any id a reused object already had.
                    tmp_wp.m_id = node.index;
                    wp[i] = tmp_wp;
                }

                for (int i = 0; i < len; i++)
                {

                    WayPoint tmp_wp = wp[i];
                    WayPointNode node = this.m_pointInfo[i];
                    for (int j = 0; j < node.neighbors.Count; j++)
                    {
                        // Neighbors are appended, so a reused object keeps any links it already
                        // had alongside those from the file.
                        tmp_wp.m_neighbors.Add(wp[node.neighbors[j]].transform);
                    }
                }
            }
        }
        /// <summary>
        /// 加载寻路数据
        /// </summary>
        public static void LoadWayPointData(GameObject pointParent, List<WayPointData> wayPointDatas)
        {
            // Reuses or adds the component on the parent and rebuilds its graph from the records.
            // Each neighbor value in a record is a position in wayPointDatas.
            WayPointPlanData wpd = pointParent.GetComponent<WayPointPlanData>();
            if (wpd == null)
                wpd = pointParent.AddComponent<WayPointPlanData>();
            wpd.m_maxNeighborNumber = 0;
            int length = wayPointDatas.Count;
            wpd.m_pointInfo = new WayPointNode[length];
            for (int i = 0; i < length; i++)
            {
                WayPointNode node = new WayPointNode();
                wpd.m_pointInfo[i] = node;
                node.index = wayPointDatas[i].m_id;
                node.name = wayPointDatas[i].m_name;
                node.pos.x = wayPointDatas[i].m_pos.x;
                // Only x and z are copied, so pos.y and forward stay zero.
                node.pos.z = wayPointDatas[i].m_pos.z;
                int nLength = wayPointDatas[i].neightbors.Count;
                node.neighbors = new List<int>(nLength);
                for (int j = 0; j < nLength; j++)
                    node.neighbors.Add(wayPointDatas[i].neightbors[j]);
            }
            for (int i = 0; i < length; i++)
            {
                WayPointNode node = wpd.m_pointInfo[i];
                // A found object that already has a WayPoint keeps its existing m_id; the record
                // id is written only when the component is newly added.
                GameObject wp_obj = GameObject.Find(node.name);
                if (wp_obj == null)
                {
                    wp_obj = new GameObject(node.name);
                    WayPoint tmp_wp1 = wp_obj.AddComponent<WayPoint>();
                    tmp_wp1.m_id = node.index;
                }
                else if (wp_obj.GetComponent<WayPoint>() == null)
                {
                    WayPoint tmp_wp2 = wp_obj.AddComponent<WayPoint>();
                    tmp_wp2.m_id = node.index;
                }
                wp_obj.transform.parent = wpd.transform;
                wp_obj.transform.rotation = Quaternion.identity;
                wp_obj.transform.localScale = Vector3.one;
                wp_obj.layer = wpd.gameObject.layer;
                //获取地表高度值
                float height = 0;
                if (GetHeightOnTerrain(node.pos.x, node.pos.z, out height))
                    height += 0.01f;
                wp_obj.transform.position = new Vector3(node.pos.x, height, node.pos.z);
            }

            // Runs after every object exists and finds each neighbor again by its record's name,
            // so names must be unique for links to reach the right object.
            for (int i = 0; i < length; i++)
            {
                WayPointNode node = wpd.m_pointInfo[i];
                GameObject tmpWayPointObj = GameObject.Find(node.name);
                WayPoint tmp_wp = tmpWayPointObj.GetComponent<WayPoint>();
                for (int j = 0; j < node.neighbors.Count; j++)
                {
                    int index = node.neighbors[j];
                    string name = wayPointDatas[index].m_name;
                    WayPoint other = GameObject.Find(name).GetComponent<WayPoint>();
                    tmp_wp.m_neighbors.Add(other.transform);
                }
            }
            // Makes the node data symmetric: if record 0 lists 1 but record 1 lists nothing, node
            // 1 gains 0. The scene links added above are not changed by this step.
            for (int i = 0; i < length; i++)
            {
                WayPointNode node = wpd.m_pointInfo[i];
                for (int j = 0; j < node.neighbors.Count; j++)
                {
                    int index = node.neighbors[j];
                    WayPointNode n_node = wpd.m_pointInfo[index];
                    if (!n_node.neighbors.Contains(i))
                    {
                        n_node.neighbors.Add(i);
                    }
                }
            }
            // Recomputed after the symmetry step, because neighbor lists may have grown.
            wpd.m_maxNeighborNumber = 0;
            for (int i = 0; i < length; i++)
            {
                WayPointNode node = wpd.m_pointInfo[i];
                if (node.neighbors.Count > wpd.m_maxNeighborNumber)
                {
                    wpd.m_maxNeighborNumber = node.neighbors.Count;
                }
            }

        }

        /// <summary>
        /// 获取地表高度
        /// </summary>
        public static bool GetHeightOnTerrain(float aX, float aZ, out float aHeight)
        {
            Ray ray = new Ray();
            // The ray starts at y = 200 and runs 1000 units down, so only surfaces between 200 and
            // -800 on the Terrain or TerrainMesh layers are found.
            ray.origin = new Vector3(aX, 200, aZ);
            ray.direction = Vector3.down;
            RaycastHit hit;

            string[] layerlist = new string[2] { "Terrain", "TerrainMesh" };
            int layermask = 0;
            for (int i = 0; i < layerlist.Length; ++i)
            {
                layermask |= 1 << LayerMask.NameToLayer(layerlist[i]);
            }

            LayerMask mask = (LayerMask)layermask;

            //暂时用高度射线检测
            Physics.Raycast(ray, out hit, 1000,mask);
            if (hit.collider != null)
            {
                // The returned height is 0.1 above the hit point.
                aHeight = hit.point.y + 0.1f;
                return true;
            }
            else
            {
                aHeight = 0;
                return false;
            }
        }
        /// <summary>
        /// 生成点的朝向
        /// </summary>
        public Vector3 GenForwardInfo(WayPoint p)
        {
            // Only the names StartPoint1 to StartPoint6 get a facing. Every other point returns
            // zero, which makes LoadWayPointData1 keep the identity rotation.
            switch (p.name)
            {
                case "StartPoint1":
                case "StartPoint2":
                case "StartPoint3":
                case "StartPoint4":
                case "StartPoint5":
                case "StartPoint6":
                    if (p.m_neighbors.Count > 0)
                    {
                        // Faces the first neighbor on the horizontal plane; if that neighbor has
                        // the same x and z, the normalized vector is zero.
                        Vector3 q = p.m_neighbors[0].transform.position - p.transform.position;
                        q.y = 0;
                        return q.normalized;
                    }
                    else
                    {
                        // With no neighbors, the fallback is (1, 0, 1) normalized, about (0.707,
                        // 0, 0.707).
                        Vector3 q = Vector3.one;
                        q.y = 0;
                        return q.normalized;
                    }
                default:
                    return Vector3.zero;
            }
        }
        public static void Write_String(BinaryWriter writer, string value)
        {
            // The length prefix is the UTF-8 byte count, not the character count. An empty string
            // writes only a zero prefix.
            if (value.Length > 0)
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
                writer.Write((UInt16)bytes.Length);
                writer.Write(bytes);
            }
            else
            {
                writer.Write((UInt16)0);
            }
        }
        public static void WriteList_Int32(BinaryWriter writer, List<int> value)
        {
            // Null and empty lists both write a zero count, so both read back as an empty list.
            if (value == null || value.Count == 0)
            {
                writer.Write((Int16)0);
                return;
            }

            // The count is cast to Int16, matching the Int16 read in LoadWayPointData1.
            writer.Write((Int16)value.Count);
            for (int i = 0; i < value.Count; i++)
            {
                writer.Write(value[i]);
            }
        }
        public static string Read_String(BinaryReader reader)
        {
            // A prefix of zero or below returns an empty string without reading any more bytes.
            Int16 len = reader.ReadInt16();
            if (len > 0)
            {
                Byte[] data = reader.ReadBytes(len);
                return System.Text.Encoding.UTF8.GetString(data);
            }
            else
            {
                return string.Empty;
            }
        }

        public void setMaxNeighborNumber(int number)
        {
            m_maxNeighborNumber = number;
        }
        /// <summary>
        /// Replaces the array with count null entries, and setPointNode must fill each one before
        /// any query runs.
        /// </summary>
        public void setPointInfo(int count)
        {
            m_pointInfo = new WayPointNode[count];
        }
        public void setPointNode(int index, object node)
        {
            // The as cast stores null for any argument that is not a WayPointNode.
            m_pointInfo[index] = node as WayPointNode;
        }
    }
    /// <summary>
    /// 点信息
    /// </summary>
    public class WayPointNode
    {
        public int index = 0;
        public string name = string.Empty;
        /// <summary>
        /// Only x and z go to and from the file; y is set only when the node is built from scene
        /// transforms.
        /// </summary>
        public Vector3 pos = Vector3.zero;
        public Vector3 forward = Vector3.zero;
        /// <summary>
        /// Holds indices into the same m_pointInfo array, not ids or names.
        /// </summary>
        public List<int> neighbors = null;
    }
}
