// Part of the Unity stand-in (the host engine and its editor): scenes, kept in memory by path; saving writes a placeholder file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        public string path;
        public readonly List<GameObject> roots = new List<GameObject>();
        public SceneData(string path) { this.path = path; }

        // Depth first through the roots' hierarchies; inactive subtrees only when asked.
        public IEnumerable<GameObject> All(bool includeInactive)
        {
            Stack<GameObject> todo = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) todo.Push(roots[i]);
            while (todo.Count > 0)
            {
                GameObject g = todo.Pop();
                if (!includeInactive && !g.activeSelf) continue;
                yield return g;
                List<Transform> children = g.transform.m_children;
                for (int i = children.Count - 1; i >= 0; i--) todo.Push(children[i].gameObject);
            }
        }
    }

    public struct Scene
    {
        internal SceneData m_data;
        public string path { get { return m_data.path; } }
        // The file name without folder and extension; empty for a scene never saved.
        public string name { get { return Path.GetFileNameWithoutExtension(m_data.path); } }
    }

    public class SceneManager
    {
        // The one open scene; the editor starts with an untitled empty one.
        internal static SceneData s_active = new SceneData("");
        public static Scene GetActiveScene() { return new Scene { m_data = s_active }; }
    }
}

namespace UnityEditor.SceneManagement
{
    public enum NewSceneSetup { EmptyScene }

    // Opening another scene leaves the previous one in memory (its objects compare equal to null until it is
    // opened again), so a scene comes back as it was left.
    public class EditorSceneManager : SceneManager
    {
        static readonly Dictionary<string, SceneData> s_scenes = new Dictionary<string, SceneData>();

        public static Scene OpenScene(string scenePath)
        {
            SceneData data;
            string key = Path.GetFullPath(scenePath);
            if (!s_scenes.TryGetValue(key, out data))
            {
                if (!File.Exists(scenePath)) throw new ArgumentException("Scene file not found: " + scenePath);
                s_scenes[key] = data = new SceneData(scenePath);
            }
            s_active = data;
            return GetActiveScene();
        }

        public static Scene NewScene(NewSceneSetup setup)
        {
            s_active = new SceneData("");
            return GetActiveScene();
        }

        // Saves to dstScenePath when given (the scene takes that path), else to the scene's own path.
        public static bool SaveScene(Scene scene, string dstScenePath = "")
        {
            string path = string.IsNullOrEmpty(dstScenePath) ? scene.path : dstScenePath;
            if (string.IsNullOrEmpty(path))
            {
                Debug.LogError("SaveScene: the scene has no path");
                return false;
            }
            string dir = Path.GetDirectoryName(path);
            if (dir.Length > 0) Directory.CreateDirectory(dir);
            File.WriteAllText(path, "%YAML 1.1\n# scene placeholder: the scene itself is kept in the editor's memory\n");
            scene.m_data.path = path;
            s_scenes[Path.GetFullPath(path)] = scene.m_data;
            HostInput.events.Add("SaveScene " + path);
            return true;
        }
    }
}
