/*
 * Drives the editor window's jobs on the open scene. Init opens the window, finds or creates the
 * two editing roots and fills the map setting and collection tables from XML config files. Each
 * job works on the root that m_forServer picks through EditRoot, which finds the roots again
 * whenever either reference is null or destroyed. Export writes the map info file and the way
 * point file under a suffix, ReflushFileList rebuilds m_suffixList from the output folder, and
 * LoadScene reads the chosen variant back. ExportAllScenes repeats the export over each scene the
 * walker collects, and the last jobs commit the output folders and render the minimap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using UnityEngine;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine.SceneManagement;
using SceneEditor.Define;
using SceneEditor.Form;
using SceneEditor.Proxy.Editor;
using SceneEditor.ScriptProxy;
using SceneEditor.Utils;
using Telnefen.Cfg.Data;
using Debug = UnityEngine.Debug;

namespace Telnefen.SceneEditor.Logic
{
    /// <summary>
    /// The editor's coordinator: the SceneEditor window, the editing roots of the open scene, and
    /// the export, load, commit and minimap jobs.
    /// </summary>
    public class SceneEditorSystem
    {
        /// <summary>
        /// Single shared instance; its fields keep the window's state for as long as the editor
        /// keeps the class loaded.
        /// </summary>
        public static readonly SceneEditorSystem instance = new SceneEditorSystem();

        /// <summary>
        /// Cached editing roots; after a scene is opened they point at destroyed objects, which
        /// Unity's null comparison reports as null, so EditRoot finds them again.
        /// </summary>
        public GameObject Root = null;
        public GameObject ServerRoot = null;
        /// <summary>
        /// Chooses the editing root: ServerRoot when true, Root otherwise.
        /// </summary>
        public bool m_forServer = true;

        public bool m_reflushFileList = true;
        /// <summary>
        /// Suffixes of the active scene's map info files; "" stands for the file without suffix.
        /// </summary>
        public List<string> m_suffixList = new List<string>();
        /// <summary>
        /// Index into m_suffixList; ReflushFileList keeps it in range, and ChosenSuffix reads it
        /// only when the list is not empty.
        /// </summary>
        public int m_suffixIndex = 0;
        /// <summary>
        /// When not empty, the next export writes &lt;scene&gt;_&lt;m_newSuffix&gt;_MapInfo.bytes.
        /// </summary>
        public string m_newSuffix = string.Empty;

        public void Init()
        {
            EditorWindow.GetWindow<MainForm>("SceneEditor");
            FindRoots();
            DeclareMapsetting.CacheData = new Dictionary<int, DeclareMapsetting>();
            // The indexer lets a repeated Id overwrite the earlier entry, and a missing
            // CamDefaultYaw attribute makes float.Parse throw and stops Init.
            foreach (SecurityElement e in LoadCfg("DeclareMapsetting.xml"))
            {
                DeclareMapsetting map = new DeclareMapsetting();
                map.LevelName = e.Attribute("LevelName");
                // The invariant culture makes "1.5" parse the same under any system locale.
                map.CamDefaultYaw = float.Parse(e.Attribute("CamDefaultYaw"), CultureInfo.InvariantCulture);
                DeclareMapsetting.CacheData[int.Parse(e.Attribute("Id"))] = map;
            }
            CollectionStub.collectionInfos = new Dictionary<int, string>();
            foreach (SecurityElement e in LoadCfg("CollectionInfos.xml"))
            {
                // Each value joins the name and model id, so Name "Tree" with ModelId "12" is
                // stored as "Tree_12".
                CollectionStub.collectionInfos[int.Parse(e.Attribute("Id"))] = e.Attribute("Name") + "_" + e.Attribute("ModelId");
            }
            m_reflushFileList = true;
        }

        public void OnDestroy()
        {
            Root = null;
            ServerRoot = null;
            m_suffixList.Clear();
            m_suffixIndex = 0;
            m_reflushFileList = true;
        }

        public void EditTargetChanged()
        {
            // Selects the root that m_forServer now picks, creating it first if the scene has
            // none.
            Selection.activeGameObject = EditRoot();
        }

        public GameObject CreateGenericObject<T>() where T : Component
        {
            string name;
            int n = 0;
            // Tries counted names until one is free; for T = Light with "Light1" already in the
            // scene, the loop stops at "Light2".
            do
            {
                name = typeof(T).Name + (++n);
            } while (GameObject.Find(name) != null);
            GameObject go = new GameObject(name);
            go.transform.parent = EditRoot().transform;
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// The window's Export: writes the chosen (or new) suffix and shows it in the list.
        /// </summary>
        public void ExportScene()
        {
            // The suffix is read before the export so the list can be pointed at it after
            // m_newSuffix is cleared; on a failed export m_newSuffix stays set for another try.
            string suffix = ExportSuffix();
            if (ExportOneScene())
            {
                m_newSuffix = string.Empty;
                ReflushFileList();
                // After the rebuild the new file's suffix is in the list, so the popup moves to
                // it.
                m_suffixIndex = m_suffixList.IndexOf(suffix);
            }
        }

        public bool ExportOneScene()
        {
            return Export(ExportSuffix());
        }

        string ExportSuffix()
        {
            // A typed new suffix wins over the popup choice.
            return string.IsNullOrEmpty(m_newSuffix) ? ChosenSuffix() : m_newSuffix;
        }

        string ChosenSuffix()
        {
            return m_suffixList.Count > 0 ? m_suffixList[m_suffixIndex] : string.Empty;
        }

        public void ExportAllScenes()
        {
            // The path is empty for an untitled scene, and then the editor is left on the last
            // exported scene.
            string current = SceneManager.GetActiveScene().path;
            MapFileUtils.SceneEditorWalker walker = new MapFileUtils.SceneEditorWalker();
            MapFileUtils.WalkTree(Defines.SceneFileRootPathName, walker);
            foreach (string file in walker.fileList)
            {
                EditorSceneManager.OpenScene(file);
                // A null suffix writes each scene's file without suffix, so its variants are not
                // rewritten.
                Export(null);
            }
            if (!string.IsNullOrEmpty(current))
            {
                EditorSceneManager.OpenScene(current);
            }
            // Opening scenes left the cached roots pointing at destroyed objects.
            FindRoots();
            m_reflushFileList = true;
        }

        bool Export(string suffix)
        {
            GameObject root = EditRoot();
            string scene = MapFileUtils.GetCurrentSceneName();
            Directory.CreateDirectory(Defines.OutputClientPathName);
            if (!MapInfoDataWriter.SaveScene(Defines.OutputClientPathName, scene, root, suffix))
            {
                // A failed map info write stops before the way point file, so no way point file is
                // written for that export.
                return false;
            }
            if (!string.IsNullOrEmpty(suffix))
            {
                // The way point file takes the same name as the map info file; scene "map1" with
                // suffix "night" gives "map1_night" plus the way point name.
                scene += "_" + suffix;
            }
            Type planType = ProxyUtils.GetType("SceneEditor.Proxy.Editor.WayPointPlanData");
            Component plan = root.GetComponent(planType);
            if (plan == null)
            {
                // Adding the plan component changes the root in the open scene when it had none.
                plan = root.AddComponent(planType);
            }
            new WayPointProxy(plan).generateWayPointNodes(Defines.OutputClientPathName + "/" + scene + MapInfoConstDefine.WayPointByteName);
            Debug.Log("Exported " + scene);
            return true;
        }

        /// <summary>
        /// Splits "a/b/map1.unity" into "map1", ".unity" and "a/b/".
        /// </summary>
        public static void SplitFullFilename(string fullName, out string baseName, out string extension, out string folder)
        {
            // With no slash, slash is -1, so folder is "" and the whole name is the file.
            int slash = fullName.LastIndexOfAny(new char[] { '/', '\\' });
            folder = fullName.Substring(0, slash + 1);
            string file = fullName.Substring(slash + 1);
            // The dot is searched only in the file part, so "a.b/map1" gives base "map1" and no
            // extension.
            int dot = file.LastIndexOf('.');
            baseName = dot < 0 ? file : file.Substring(0, dot);
            extension = dot < 0 ? string.Empty : file.Substring(dot);
        }

        /// <summary>
        /// Rebuilds under the editing root what the current map info file holds.
        /// </summary>
        public void LoadScene()
        {
            string file = GetCurrentMapInfoFilePath();
            // With no variants listed the path is "", which File.Exists reports as missing, so
            // this branch also covers scenes never exported.
            if (!File.Exists(file))
            {
                Debug.LogError("No map info file to load: " + file);
                return;
            }
            MapInfoHeader header = new MapInfoHeader();
            MapInfoBody body = new MapInfoBody(header);
            using (BinaryReader r = new BinaryReader(File.OpenRead(file)))
            {
                // The body is built on the header and is read only after the header reads; the
                // reader is closed before any object is created.
                if (!header.Read(r) || !body.Read(r))
                {
                    Debug.LogError("Bad map info file: " + file);
                    return;
                }
            }
            GameObject root = EditRoot();
            TriggerPlanData.LoadTriggerData(root, body.mapTriggers);
            TriggerPlanData.LoadDynamicBlockerData(root, body.mapDynamicBlockers);
            TriggerPlanData.LoadSoundData(root, body.mapSounds);
            WayPointPlanData.LoadWayPointData(root, body.mapWayPoints);
            Debug.Log("Loaded " + file);
        }

        /// <summary>
        /// Lists the map info variants of the active scene, keeping the chosen one selected.
        /// </summary>
        public void ReflushFileList()
        {
            // The popup choice is saved before the list is cleared so it can be found again in the
            // rebuilt list.
            string chosen = ChosenSuffix();
            string scene = MapFileUtils.GetCurrentSceneName();
            m_suffixList.Clear();
            foreach (string file in MapFileUtils.GetFileList(Defines.OutputClientPathName, null, false))
            {
                string name = file.Substring(file.LastIndexOf('/') + 1);
                if (!name.EndsWith(MapInfoConstDefine.FileExtName))
                {
                    continue;
                }
                name = name.Substring(0, name.Length - MapInfoConstDefine.FileExtName.Length);
                // For scene "map1", the files "map1", "map1_night" and "map10" (each with the
                // extension) give "" and "night"; "map10" is skipped because it lacks the "map1_"
                // prefix.
                if (name == scene)
                {
                    m_suffixList.Add(string.Empty);
                }
                else if (name.StartsWith(scene + "_"))
                {
                    m_suffixList.Add(name.Substring(scene.Length + 1));
                }
            }
            // Sorting puts "" first, so the file without suffix is index 0 when it exists.
            m_suffixList.Sort();
            // A choice no longer on disk falls back to index 0.
            m_suffixIndex = Math.Max(0, m_suffixList.IndexOf(chosen));
        }

        /// <summary>
        /// The map info file chosen in the suffix popup, or "" when the scene has none.
        /// </summary>
        public string GetCurrentMapInfoFilePath()
        {
            // Without this check, an empty list would still give a path to the file without
            // suffix.
            if (m_suffixList.Count == 0)
            {
                return string.Empty;
            }
            string suffix = ChosenSuffix();
            string name = MapFileUtils.GetCurrentSceneName();
            if (suffix.Length > 0)
            {
                name += "_" + suffix;
            }
            return Defines.OutputClientPathName + "/" + name + MapInfoConstDefine.FileExtName;
        }

        public void BrowseFolder(string path)
        {
            EditorUtility.RevealInFinder(path);
        }

        public void BrowseMiniMapFolder()
        {
            BrowseFolder(Defines.MiniMapOutPath);
        }

        /// <summary>
        /// Adds the new exported files to the working copy and commits them with svn.
        /// </summary>
        public void CommitAllToSvn()
        {
            string paths = string.Empty;
            foreach (string path in new string[] { Defines.OutputClientPathName, Defines.MiniMapOutPath })
            {
                if (Directory.Exists(path))
                {
                    // Each folder is quoted so paths with spaces pass to svn as single arguments.
                    paths += " \"" + path + "\"";
                }
            }
            // --force lets add skip files already versioned and add the new ones; the commit runs
            // only when add exits with 0.
            if (paths.Length == 0 || !RunSvn("add --force" + paths))
            {
                return;
            }
            RunSvn("commit -m \"SceneEditor export\"" + paths);
        }

        bool RunSvn(string arguments)
        {
            // --non-interactive makes svn fail instead of waiting for a password prompt that
            // nobody can answer.
            ProcessStartInfo info = new ProcessStartInfo("svn", "--non-interactive " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                string error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Debug.Log("svn " + arguments + "\n" + output);
                if (p.ExitCode != 0)
                {
                    Debug.LogError(error);
                }
                // Success is judged only by the exit code; stderr is logged only on failure.
                return p.ExitCode == 0;
            }
        }

        /// <summary>
        /// Renders the scene from above into &lt;scene&gt;.jpg, size pixels high, and records the
        /// view in MiniMapInWorldMapInfo.xml.
        /// </summary>
        public void GenerateMiniMap(int size)
        {
            string scene = MapFileUtils.GetCurrentSceneName();
            string xml = Defines.OutputClientPathName + "/Minimap/" + MapInfoConstDefine.WorldMapDataFileName;
            // MinimapGen.Save updates the index only when the file exists.
            if (!File.Exists(xml))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(xml));
                // Seeds the index with a default WorldData element at origin and scale 1.
                File.WriteAllText(xml, "<WorldData X=\"0\" Z=\"0\" Scale=\"1\" TempData=\"0\"/>");
            }
            Directory.CreateDirectory(Defines.MiniMapOutPath);
            GameObject go = new GameObject("MiniMapCamera");
            MinimapGen gen = new MinimapGen();
            gen.m_textureHeight = size;
            // The camera lives on a temporary object, removed with DestroyImmediate after the save
            // because Destroy is not allowed in edit mode.
            gen.ResetCamera(go.AddComponent<Camera>());
            gen.Save(Defines.MiniMapOutPath + "/" + scene + ".jpg", scene);
            UnityEngine.Object.DestroyImmediate(go);
        }

        GameObject EditRoot()
        {
            // Either missing root triggers a full search; FindRoots creates any root the scene
            // lacks, so EditRoot never returns null.
            if (Root == null || ServerRoot == null)
            {
                FindRoots();
            }
            return m_forServer ? ServerRoot : Root;
        }

        void FindRoots()
        {
            Root = GameObject.Find(Defines.SceneNodeName);
            if (Root == null)
            {
                Root = new GameObject(Defines.SceneNodeName);
            }
            ServerRoot = GameObject.Find(Defines.ServerSceneNodeName);
            if (ServerRoot == null)
            {
                ServerRoot = new GameObject(Defines.ServerSceneNodeName);
            }
        }

        /// <summary>
        /// The entries of a config file shipped in Cfg beside the program.
        /// </summary>
        static ArrayList LoadCfg(string fileName)
        {
            SecurityParser sp = new SecurityParser();
            sp.LoadXml(File.ReadAllText(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg"), fileName)));
            // Children is null for a file with a root element but no entries, so callers get an
            // empty list; a missing file makes File.ReadAllText throw.
            return sp.ToXml().Children ?? new ArrayList();
        }
    }
}
