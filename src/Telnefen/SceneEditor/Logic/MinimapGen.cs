/*
 * Renders a top-down orthographic snapshot of the active scene for use as a minimap and records
 * how it sits in the world. `ResetCamera` looks up the scene's default yaw and measures the
 * terrain-layer objects in a frame rotated by that yaw. It then centres a downward-looking camera
 * on them and sizes its projection and the texture width to match. `Save` must run after
 * `ResetCamera`, because it needs `m_camera` and the stored size and centre. It renders to a JPG,
 * then merges this map's size and camera centre into a shared XML index and writes the whole index
 * back.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using UnityEditor.SceneManagement;
using UnityEditor;
using UnityEngine.SceneManagement;
using Telnefen.Cfg.Data;
using System.Security;
using SceneEditor.Proxy.Editor;
using System.Linq;
using System.Collections.Generic;

namespace Telnefen.SceneEditor.Logic
{
    // 此脚本用于生成切换的小地图
    public class MinimapGen
    {
        /// <summary>
        /// Set only by ResetCamera. Save dereferences it without a check, so calling Save first
        /// throws.
        /// </summary>
        private Camera m_camera = null;
        /// <summary>
        /// The height stays fixed, while ResetCamera recomputes m_textureWidth from the bounds'
        /// aspect ratio, so the width set here is only a starting value.
        /// </summary>
        public int m_textureHeight = 4096;
        public int m_textureWidth = 4096;

        /// <summary>
        /// Returns the CamDefaultYaw of the first cached map setting whose LevelName equals
        /// sceneName exactly, including case. A null cache, no match or an exception during the
        /// scan all give 0, and only the null cache and the exception are logged.
        /// </summary>
        private float GetCameraYawValue(string sceneName)
        {
            var map = DeclareMapsetting.CacheData;
            if (map != null) 
            {
                try
                {
                    foreach (var item in map)
                    {
                        if (item.Value.LevelName.Equals(sceneName))
                        {
                            return item.Value.CamDefaultYaw;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("get camera yaw error  msg = " + e.ToString());
                }
            }
            else
            {
               Debug.LogError("DeclareMapsetting.CacheData = null");
            }
            return 0f;
        }

        /// <summary>
        /// Configures the given camera in place and stores it. It also stores the bounds size and
        /// view centre in the fields that Save writes to the XML. The order matters: the bounds are
        /// computed in a frame rotated by -yaw, then their corners are rotated back by +yaw to find
        /// the world centre.
        /// </summary>
        public void ResetCamera (Camera camera)
        {
            m_camera = camera;
            string curScene = EditorSceneManager.GetActiveScene().name;
            float yaw = GetCameraYawValue(curScene);
            // Trims any leading path and trailing extension from the name. For example, "a/b.c"
            // gives start 2 and end 3, so the result is "b". With neither character present, start
            // becomes 0 and end is -1, so the name stays unchanged.
            int startIndex = curScene.LastIndexOf("/");
            int endIndex = curScene.LastIndexOf(".");
            startIndex++;
            if (endIndex >= startIndex)
            {
                curScene = curScene.Substring(startIndex, endIndex - startIndex);
            }
            //将相机改为正交方式
            m_camera.orthographic = true; //set orthognal

            // NOTE yaw的负值 对应的是场景下按角度的顺时针
            Quaternion rotat = Quaternion.AngleAxis(-yaw, Vector3.up);
            // Rotating every point by -yaw about Y turns the yawed view into an axis-aligned one,
            // so a plain min/max box fits the rotated footprint tightly.
            Matrix4x4 m_viewMatrix = Matrix4x4.TRS(Vector3.zero, rotat, Vector3.one);

           // NOTE 计算场景包围盒 暂时修改为判断mesh collider 和terrain的包围盒 不准确
           Bounds viewBounds = ComputeWorldBoundsWithTerrain(m_viewMatrix);//相机所看到的包围盒


            Debug.LogFormat("viewBounds Size X.{0} Z.{1}", viewBounds.size.x, viewBounds.size.z);
            // Stored for Save. These are the sizes in the rotated frame, i.e. the width and depth
            // of the area the camera covers.
            size_x = viewBounds.size.x;
            size_z = viewBounds.size.z;


            // 正交相机参数设置
            Vector3 minVertex = viewBounds.min;
            Vector3 maxVertex = viewBounds.max;
            Quaternion rotat2 = Quaternion.AngleAxis(yaw, Vector3.up);
            // The inverse rotation takes the bounds corners from the rotated frame back to world
            // space. Y is dropped because only the ground-plane centre is needed.
            Matrix4x4 m_viewMatrix2 = Matrix4x4.TRS(Vector3.zero, rotat2, Vector3.one);
            //遍历包围盒的四个点 取中心点
            Vector3 v1 = new Vector3 (minVertex.x, 0, minVertex.z);
            Vector3 v2 = new Vector3(minVertex.x, 0, maxVertex.z);
            Vector3 v3 = new Vector3(maxVertex.x, 0, minVertex.z);
            Vector3 v4 = new Vector3(maxVertex.x, 0, maxVertex.z);

            v1 = m_viewMatrix2.MultiplyPoint(v1);
            v2 = m_viewMatrix2.MultiplyPoint(v2);
            v3 = m_viewMatrix2.MultiplyPoint(v3);
            v4 = m_viewMatrix2.MultiplyPoint(v4);

            

            // Averages the four rotated corners to get the box centre in world space. For example,
            // with yaw 0 and bounds from (-50,0,-20) to (150,0,80), the centre is X 50, Z 30.
            float centerX = (v1.x+ v2.x + v3.x + v4.x) / 4;
            float centerZ = (v1.z + v2.z + v3.z + v4.z) / 4;
            Debug.LogFormat("view center X.{0} Z.{1}", centerX, centerZ);

            camera_position_x = centerX;
            camera_position_z = centerZ;

            // Keeps pixels square. For example, a size of 200 by 100 gives an aspect of 2, so the
            // width becomes 4096 * 2 = 8192. Adding 0.5 before the int cast rounds to the nearest
            // pixel.
            float viewAspt = viewBounds.size.x / viewBounds.size.z;
            float textureHeightByAspt = m_textureHeight * viewAspt;
            m_textureWidth = (int)(textureHeightByAspt + 0.5f);

            // The camera sits at height 100. With near 0 and far 1000 it covers heights from 100
            // down to -900 below it.
            Vector3 pos = new Vector3(centerX, 100, centerZ);
            m_camera.transform.eulerAngles = Vector3.zero;
            m_camera.transform.localScale = Vector3.one;
            m_camera.transform.position = pos;
            // Pitch 90 points the camera straight down. Roll by -yaw matches the rotated frame
            // used to measure the bounds.
            m_camera.transform.rotation = Quaternion.Euler(90f, 0f, -yaw);
            // Assigning projectionMatrix directly makes Unity use this matrix instead of one built
            // from orthographicSize and aspect. The half-width and half-height equal the bounds'
            // extents, so the image spans exactly the measured area.
            m_camera.projectionMatrix =
                CreateOrthoMatrixRH_GL(-viewBounds.extents.x, viewBounds.extents.x, -viewBounds.extents.z,
                    viewBounds.extents.z, 0.0f, 1000.0f);
            // A solid colour clear means areas outside the geometry show the camera's background
            // colour instead of the skybox.
            m_camera.clearFlags = CameraClearFlags.SolidColor; //close skybox
        }

        /// <summary>
        /// Written by ResetCamera and read by Save, so a Save without a prior ResetCamera records
        /// zeros.
        /// </summary>
        float size_x = 0;
        float size_z = 0;
        float camera_position_x = 0;
        float camera_position_z = 0;


        //MiniMapInWorldMapInfo xml文件格式
        public static WorldMapInfoData ReadWorldMap(string file)
        {
            // 大地图文件信息定义
            WorldMapInfoData data = new WorldMapInfoData();
            // A missing file returns null, which makes Save skip its XML update entirely. An empty
            // file instead returns a data object holding default values and logs an error.
            if (!File.Exists(file))
            {
                Debug.Log("=======file not exit=====");
                return null;
            }
            string nameContent = File.ReadAllText(file);
            if (!string.IsNullOrEmpty(nameContent))
            {
                SecurityParser sp = new SecurityParser();
                sp.LoadXml(nameContent);
                SecurityElement root = sp.ToXml();
                if (root != null)
                {
                    // Convert.ToSingle returns 0 for a missing (null) attribute and parses with
                    // the current culture. These values are written back with the same culture by
                    // Save.
                    float worldWidth = Convert.ToSingle(root.Attribute("X"));
                    float worldHeight = Convert.ToSingle(root.Attribute("Z"));
                    float mapScale = Convert.ToSingle(root.Attribute("Scale"));
                    float tempData = Convert.ToSingle(root.Attribute("TempData"));

                    data.Size = new UnityEngine.Vector2(worldWidth, worldHeight);
                    data.WorldMapScale = mapScale;
                    data.TempData = tempData;

                    if (root.Children != null)
                    {
                        foreach (SecurityElement miniMap in root.Children)
                        {
                            string name = miniMap.Attribute("Name");
                            // Child elements with no Name attribute are skipped.
                            if (!string.IsNullOrEmpty(name)) {
                                MiniMapInfoData miniMapLevelData = new MiniMapInfoData();
                                float x = Convert.ToSingle(miniMap.Attribute("X"));
                                float z = Convert.ToSingle(miniMap.Attribute("Z"));
                                float cx = Convert.ToSingle(miniMap.Attribute("CX"));
                                float cz = Convert.ToSingle(miniMap.Attribute("CZ"));
                                miniMapLevelData.MapName = name;
                                miniMapLevelData.Size = new UnityEngine.Vector2(x, z);
                                miniMapLevelData.CameraPosition = new UnityEngine.Vector2(cx, cz);
                                // Assigning through the indexer means a repeated Name overwrites
                                // the earlier entry instead of throwing.
                                data.MiniMapDict[name] = miniMapLevelData;
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError(string.Format("read file error!!:{0}", file));
            }
            return data;
        }

        /// <summary>
        /// Renders through the camera prepared by ResetCamera and writes the JPG to filePath. If
        /// mapName is given and the index file exists, it also updates that map's entry in the XML.
        /// It returns true whenever it finishes. Exceptions are not caught here: they propagate
        /// after the finally block restores the camera's transform and projection mode.
        /// </summary>
        public bool Save(string filePath, string mapName = null)
        {
            // Snapshot of the values ResetCamera stored, taken before rendering starts.
            float size_x_save = size_x;
            float size_z_save = size_z;
            float camera_position_x_save = camera_position_x;
            float camera_position_z_save = camera_position_z;

            // The transform and projection mode are saved so the finally block can put them back
            // even if rendering or writing throws.
            Vector3 pos = m_camera.transform.position;
            Quaternion rotate = m_camera.transform.rotation;
            Vector3 scale = m_camera.transform.localScale;
            bool operhogonal = m_camera.orthographic;


            try
            {
                Texture2D tmpTex2d = new Texture2D(m_textureWidth, m_textureHeight, TextureFormat.RGB24, false);
                // The 32 asks for a 32-bit depth buffer, sized to the same dimensions as the
                // readback texture so ReadPixels copies the whole frame.
                RenderTexture rt = RenderTexture.GetTemporary(m_textureWidth, m_textureHeight, 32);
                m_camera.targetTexture = rt;
                m_camera.Render();
                // ReadPixels reads from RenderTexture.active, so it must be set to rt after Render
                // and before the read.
                RenderTexture.active = rt;
                tmpTex2d.ReadPixels(new Rect(0, 0, m_textureWidth, m_textureHeight), 0, 0);
                // Unbinding the camera and the active target before ReleaseTemporary keeps neither
                // pointing at a released texture.
                m_camera.targetTexture = null;
                RenderTexture.active = null;
                RenderTexture.ReleaseTemporary(rt);
                // EncodeToJPG is called on tmpTex2d without a prior Apply. It encodes the pixels
                // that ReadPixels copied in.
                using (BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.Create)))
                {
                    writer.Write(tmpTex2d.EncodeToJPG());
                    writer.Close();
                    Debug.Log("=====保存图片成功=====");
                }
                //保存小地图对应大地图的信息
                var worldWidth = size_x_save;
                var worldHeight = size_z_save;
                var miniPosX = camera_position_x_save;
                var miniPosZ = camera_position_z_save;
                var prefabPath = "Assets/GameAssets/Resources/MapInfo/Minimap/MiniMapInWorldMapInfo.xml";
                Debug.Log("=====mini map path====" + prefabPath);
                WorldMapInfoData worldMapInfoData = ReadWorldMap(prefabPath);
                
                // Skipped when the index file is missing or no mapName is given. In that case only
                // the image is written.
                if (worldMapInfoData != null && !string.IsNullOrEmpty(mapName))
                {
                    //保存数据
                    if (worldMapInfoData.MiniMapDict.ContainsKey(mapName))
                    {
                        worldMapInfoData.MiniMapDict[mapName].Size = new UnityEngine.Vector2(worldWidth, worldHeight);
                        worldMapInfoData.MiniMapDict[mapName].CameraPosition = new UnityEngine.Vector2(miniPosX, miniPosZ);
                    }
                    else
                    {
                        MiniMapInfoData data = new MiniMapInfoData()
                        {
                            MapName = mapName,
                            Size = new UnityEngine.Vector2(worldWidth, worldHeight),
                            CameraPosition = new UnityEngine.Vector2(miniPosX, miniPosZ),
                        };
                        worldMapInfoData.MiniMapDict[mapName] = data;
                    }

                    //保存数据
                    MiniMapInfoData mapInfo = worldMapInfoData.MiniMapDict[mapName];
                    SecurityElement root = new SecurityElement("WorldData");
                    // The root X and Z written out are this map's size, replacing the values read
                    // from the file. Scale and TempData are carried over unchanged.
                    root.AddAttribute("X", mapInfo.Size.x.ToString());
                    root.AddAttribute("Z", mapInfo.Size.y.ToString());
                    root.AddAttribute("Scale", worldMapInfoData.WorldMapScale.ToString());
                    root.AddAttribute("TempData", worldMapInfoData.TempData.ToString());
                    // Every entry read from the file is written back along with this map's, so the
                    // other maps keep their data.
                    foreach (string name in worldMapInfoData.MiniMapDict.Keys) {
                        MiniMapInfoData miniMapData = worldMapInfoData.MiniMapDict[name];
                        SecurityElement miniRoot = new SecurityElement("MiniMap");
                        miniRoot.AddAttribute("Name", name);
                        miniRoot.AddAttribute("X", miniMapData.Size.x.ToString());
                        miniRoot.AddAttribute("Z", miniMapData.Size.y.ToString());
                        miniRoot.AddAttribute("CX", miniMapData.CameraPosition.x.ToString());
                        miniRoot.AddAttribute("CZ", miniMapData.CameraPosition.y.ToString());
                        root.AddChild(miniRoot);
                    }

                    
                    StringBuilder builder = new StringBuilder();
                    builder.Length = 0;
                    // The file is rebuilt as an XML declaration line followed by the root
                    // element's text.
                    const string xmlheader = "<?xml version=\"{0}\" encoding=\"{1}\"?>";
                    builder.AppendLine(string.Format(xmlheader, "1.0", "utf-8"));
                    builder.AppendLine(root.ToString());
                    // The whole index file is replaced, not appended to.
                    File.WriteAllText(prefabPath, builder.ToString());
                    Debug.Log("=====保存miniMap xml成功=====");
                }
            }
            finally
            {
                //还原相机设置
                m_camera.orthographic = operhogonal;
                // Only position, rotation, scale and projection mode are restored here. The
                // projection matrix and clear flags set by ResetCamera stay on the camera.
                m_camera.transform.position = pos;
                m_camera.transform.rotation = rotate;
                m_camera.transform.localScale = scale;
            }

            // Reached only when no exception was thrown. Image or XML failures surface as
            // exceptions, not as false.
            return true;
        }


        /// <summary> 
        /// 创建 右手坐标系正交矩阵 
        /// + Y 轴指向上部 
        /// + X 轴指向右部 
        /// + Z 轴指向近点裁面 
        /// </summary> 
        private Matrix4x4 CreateOrthoMatrixRH_GL(float left, float right, float bottom, float top, float zn, float zf)
        {
            // Builds an OpenGL-style orthographic projection. It maps x from left to right onto -1
            // to 1, y from bottom to top onto -1 to 1, and view-space z from -zn to -zf onto -1 to
            // 1. For example, with left -50 and right 50, m00 = 2/100 = 0.02 and m03 = 0.
            float invRL = 1.0f / (right - left);
            float invTB = 1.0f / (top - bottom);
            float invFN = 1.0f / (zf - zn);

            Matrix4x4 mtx = new Matrix4x4();

            mtx.m00 = 2.0f * invRL;
            mtx.m10 = 0.0f;
            mtx.m20 = 0.0f;
            mtx.m30 = 0.0f;

            mtx.m01 = 0.0f;
            mtx.m11 = 2.0f * invTB;
            mtx.m21 = 0.0f;
            mtx.m31 = 0.0f;

            mtx.m02 = 0.0f;
            mtx.m12 = 0.0f;
            // With zn 0 and zf 1000, m22 is -0.002 and m23 is -1. A point at view z -1000 then
            // gives -0.002 * -1000 - 1 = 1, and a point at z 0 gives -1.
            mtx.m22 = -2.0f * invFN;
            mtx.m32 = 0.0f;

            // The translation terms recentre asymmetric ranges. For example, left 0 and right 100
            // gives m03 = -100/100 = -1, so x = 0 maps to -1.
            mtx.m03 = -(right + left) * invRL;
            mtx.m13 = -(top + bottom) * invTB;
            mtx.m23 = -(zf + zn) * invFN;
            mtx.m33 = 1.0f;

            return mtx;
        }

        /// <summary>
        /// ORs one bit per layer index. For example, layers 8 and 9 give 256 | 512 = 768.
        /// </summary>
        private static int GetLayerMask(params string[] layers)
        {
            int mask = 0;
            for (int i = 0; i < layers.Length; ++i)
            {
                mask |= 1 << LayerMask.NameToLayer(layers[i]);
            }
            return mask;
        }

        /// <summary>
        /// Collects every object whose layer bit is in layerMask, searching depth-first from root
        /// or from every scene root object. The subtree walk follows transforms, so it reaches
        /// inactive children below the starting objects.
        /// </summary>
        private static GameObject[] FindGameObjectsWithLayer(int layerMask, GameObject root = null)
        {
            LinkedList<GameObject> finder = new LinkedList<GameObject>();
            List<GameObject> result = new List<GameObject>();
            if (root == null)
            {
                // FindObjectsOfType returns only active objects, so inactive root objects and
                // their hierarchies are not searched when root is null.
                var rootObjects = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)) as GameObject[];
                for (int i = 0; i < rootObjects.Length; ++i)
                {
                    if (rootObjects[i].transform.parent == null)
                    {
                        finder.AddLast(rootObjects[i]);
                    }
                }
            }
            else
            {
                finder.AddLast(root);
            }


            while (finder.Count > 0)
            {
                // Taking from the end makes the list act as a stack. The result is therefore in
                // depth-first order, with later siblings visited first.
                GameObject go = finder.Last.Value;
                finder.RemoveLast();
                // The shift binds tighter than &, so this tests the object's own layer bit against
                // the mask.
                if ((1 << go.layer & layerMask) != 0)
                {
                    result.Add(go);
                }

                for (int i = 0; i < go.transform.childCount; ++i)
                {
                    finder.AddLast(go.transform.GetChild(i).gameObject);
                }
            }

            return result.ToArray();
        }


        /// <summary>
        /// Returns the min/max box of the terrain-layer objects after each point is transformed by
        /// viewMatrix. Each object contributes through one source only, tried in this order: its
        /// Collider's world box, then every vertex of a readable mesh, then the Terrain's size and
        /// position. If no object contributes, it returns a 100 x 1 x 100 box at the origin.
        /// </summary>
        public Bounds ComputeWorldBoundsWithTerrain(Matrix4x4 viewMatrix)
        {
            bool hasMeshComponent = false;
            // Extreme starting values ensure the first point sets both the minimum and the
            // maximum.
            Vector3 worldMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 worldMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

           
            int layerMask = GetLayerMask(new string[] { "Terrain", "TerrainMesh" });
            // 所有的Render都认为会参与ViewPort的运算

            GameObject[] objs = FindGameObjectsWithLayer(layerMask);
            for (int i = 0; i < objs.Length; ++i)
            {
                // A Terrain with a TerrainCollider takes this collider branch, because
                // TerrainCollider is a Collider, so the Terrain branch only handles terrains
                // without one.
                Collider collider = objs[i].GetComponent<Collider>();
                if (collider != null)//通过collider计算
                {
                    hasMeshComponent = true;
                    List<Vector3> bound_points = new List<Vector3>();
                    Bounds colliderBounds = collider.bounds;
                    //获取obj的包围盒 地面上四个点
                    bound_points.Add(new Vector3(colliderBounds.min.x, 0, colliderBounds.min.z));
                    // The collider box's four corners are flattened to height 0. After the yaw
                    // rotation their outline can be wider than the box itself, but the min/max
                    // below still covers it.
                    bound_points.Add(new Vector3(colliderBounds.min.x, 0, colliderBounds.max.z));
                    bound_points.Add(new Vector3(colliderBounds.max.x, 0, colliderBounds.min.z));
                    bound_points.Add(new Vector3(colliderBounds.max.x, 0, colliderBounds.max.z));
                    if (bound_points != null)
                    {
                        for (int j = 0; j < bound_points.Count; ++j)
                        {
                            Vector3 p = bound_points[j];
                            // Moving into the rotated frame before comparing makes the resulting
                            // box axis-aligned with the camera's view.
                            p = viewMatrix.MultiplyPoint(p);
                            
                            if (p.x < worldMin.x)
                                worldMin.x = p.x;
                            if (p.y < worldMin.y)
                                worldMin.y = p.y;
                            if (p.z < worldMin.z)
                                worldMin.z = p.z;

                            if (p.x > worldMax.x)
                                worldMax.x = p.x;
                            if (p.y > worldMax.y)
                                worldMax.y = p.y;
                            if (p.z > worldMax.z)
                                worldMax.z = p.z;
                        }
                    }


                }
                else {
                    MeshFilter mf = objs[i].GetComponent<MeshFilter>();
                    if (mf != null)
                    {
                        Mesh mesh = mf.sharedMesh;
                        // Non-readable meshes do not count and are skipped. If every object is
                        // skipped this way, the fallback box is used.
                        if (mesh != null && mesh.isReadable)
                        {
                            hasMeshComponent = true;

                            Transform tf = objs[i].transform;

                            // Mesh vertices keep their real heights, while the other branches use
                            // 0. ResetCamera reads only the X and Z values, so height does not
                            // affect the framing.
                            for (int j = 0; j < mesh.vertices.Length; ++j)
                            {
                                Vector3 p = tf.TransformPoint(mesh.vertices[j]);
                                p = viewMatrix.MultiplyPoint(p);

                                if (p.x < worldMin.x)
                                    worldMin.x = p.x;
                                if (p.y < worldMin.y)
                                    worldMin.y = p.y;
                                if (p.z < worldMin.z)
                                    worldMin.z = p.z;

                                if (p.x > worldMax.x)
                                    worldMax.x = p.x;
                                if (p.y > worldMax.y)
                                    worldMax.y = p.y;
                                if (p.z > worldMax.z)
                                    worldMax.z = p.z;
                            }
                        }
                    } //terrain 处理
                    else
                    {
                        Terrain terrain = objs[i].GetComponent<Terrain>();
                        if (terrain != null)
                        {
                            // For example, a terrain at (100, 0, 200) with size 500 x 500 gives
                            // corners spanning X 100 to 600 and Z 200 to 700 before rotation.
                            Vector3 tsize = terrain.terrainData.size;
                            Vector3 tpos = terrain.transform.position;

                            List<Vector3> bound_points = new List<Vector3>();
                            // Terrain corners are taken from the terrain's transform position.
                            bound_points.Add(new Vector3(tpos.x, 0, tpos.z));
                            bound_points.Add(new Vector3(tpos.x, 0, tpos.z + tsize.z));
                            bound_points.Add(new Vector3(tpos.x + tsize.x, 0, tpos.z));
                            bound_points.Add(new Vector3(tpos.x + tsize.x, 0, tpos.z + tsize.z));
                            if (bound_points != null)
                            {
                                for (int k = 0; k < bound_points.Count; ++k)
                                {
                                    Vector3 p = bound_points[k];
                                    p = viewMatrix.MultiplyPoint(p);

                                    if (p.x < worldMin.x)
                                        worldMin.x = p.x;
                                    if (p.y < worldMin.y)
                                        worldMin.y = p.y;
                                    if (p.z < worldMin.z)
                                        worldMin.z = p.z;

                                    if (p.x > worldMax.x)
                                        worldMax.x = p.x;
                                    if (p.y > worldMax.y)
                                        worldMax.y = p.y;
                                    if (p.z > worldMax.z)
                                        worldMax.z = p.z;
                                }
                            }
                            hasMeshComponent = true;//terrain也认为有mesh，避免使用一个默认的值算出bound
                        }
                    }
                }
            }

            Bounds bounds = new Bounds();
            // min and max are assigned after the loop on a fresh Bounds, so the centre and extents
            // come only from the accumulated points.
            bounds.min = worldMin;
            bounds.max = worldMax;

            // Without this fallback the box would keep the untouched float.MaxValue/MinValue start
            // values.
            if (!hasMeshComponent)
            {
                // BoundingBox错误
                bounds = new Bounds(Vector3.zero, new Vector3(100f, 1f, 100f));
                Debug.LogFormat("Can not compute the world's bounds! Did you fogot add a tag to Terrain object?");
            }
            return bounds;

        }
    }
}
