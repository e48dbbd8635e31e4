// Part of the Unity stand-in (the host engine): objects, game objects, components, transforms and messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { Component c = this as Component; return (object)c != null ? c.gameObject.m_name : m_name; }
            set { Component c = this as Component; if ((object)c != null) c.gameObject.m_name = value; else m_name = value; }
        }

        // Destroyed objects, and objects of a scene that is not open, compare equal to null.
        internal virtual bool alive { get { return !m_destroyed; } }
        static bool Alive(Object o) { return !ReferenceEquals(o, null) && o.alive; }

        public static implicit operator bool(Object exists) { return Alive(exists); }
        public static bool operator ==(Object x, Object y)
        {
            bool a = Alive(x), b = Alive(y);
            return a && b ? ReferenceEquals(x, y) : a == b;
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override string ToString() { return name; }

        // A copy of a whole GameObject hierarchy (components' fields copied shallowly), put in the open scene.
        public static Object Instantiate(Object original)
        {
            // Only GameObjects can be copied here, and any other object throws
            // InvalidCastException. Unity also clones a component, along with its GameObject, and
            // returns the copied component.
            GameObject g = (GameObject)original;
            GameObject clone = g.CloneTree(null);
            clone.m_name = g.m_name + "(Clone)";
            clone.m_scene = SceneManager.s_active;
            clone.m_scene.roots.Add(clone);
            return clone;
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj)) obj.OnDestroyed();
        }
        internal virtual void OnDestroyed() { m_destroyed = true; }

        // The active objects of the open scene, in an array of the asked type.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in SceneManager.s_active.All(false))
            {
                // Only GameObjects are tested, so a component type always gives an empty array.
                // Unity returns the matching components.
                if (type.IsInstanceOfType(g)) found.Add(g);
            }
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

        // Calls a message method by name, as the engine does (any access, declared on the type or a base);
        // an exception inside it is logged. False when the target has no such method.
        internal static bool Message(object target, string message, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != message || m.GetParameters().Length != args.Length) continue;
                    try { m.Invoke(target, args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    return true;
                }
            }
            return false;
        }

        internal static bool RunsInEditMode(object o) { return o.GetType().IsDefined(typeof(ExecuteInEditMode), true); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal SceneData m_scene;   // set on root objects; children belong to their root's scene
        bool m_active = true;
        int m_layer;

        // The new object is a root of the open scene.
        public GameObject(string name) : this(name, SceneManager.s_active) { }

        GameObject(string name, SceneData scene)
        {
            m_name = name;
            AddComponent(typeof(Transform));
            m_scene = scene;
            if (scene != null) scene.roots.Add(this);
        }

        internal SceneData sceneData { get { return transform.root.gameObject.m_scene; } }
        internal override bool alive { get { SceneData s = sceneData; return !m_destroyed && (s == null || s == SceneManager.s_active); } }

        public Transform transform { get { return (Transform)m_components[0]; } }

        public int layer
        {
            get { return m_layer; }
            set
            {
                if (value < 0 || value > 31) Debug.LogError("Layer index out of range [0..31]: " + value);
                else m_layer = value;
            }
        }

        internal bool activeSelf { get { return m_active; } }
        internal bool activeInHierarchy
        {
            get { return m_active && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>
        /// This only sets the flag. Unlike Unity, no OnEnable or OnDisable is sent to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { m_active = value; }

        // Awake and OnEnable run at once for edit-mode scripts, as in the editor.
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour && RunsInEditMode(c) && activeInHierarchy)
            {
                Message(c, "Awake");
                Message(c, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
                if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }

        // This object and its descendants depth first; subclasses of type match.
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            if (type == null) throw new ArgumentNullException("type");
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), includeInactive, found);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)found[i];
            return result;
        }

        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in transform.m_children)
                child.gameObject.Collect(type, includeInactive, found);
        }

        // The first active object of the open scene with exactly this name.
        public static GameObject Find(string name)
        {
            foreach (GameObject g in SceneManager.s_active.All(false))
                if (g.m_name == name) return g;
            return null;
        }

        internal GameObject CloneTree(Transform parent)
        {
            GameObject c = new GameObject(m_name, null);
            c.m_active = m_active;
            c.m_layer = m_layer;
            Transform t = transform, ct = c.transform;
            ct.m_localPosition = t.m_localPosition;
            ct.m_localRotation = t.m_localRotation;
            ct.m_localScale = t.m_localScale;
            ct.m_parent = parent;
            if ((object)parent != null) parent.m_children.Add(ct);
            for (int i = 1; i < m_components.Count; i++)
            {
                // The copy is shallow, so lists and arrays are shared with the original. Unity
                // gives the clone its own copies of serialized ones.
                Component k = (Component)m_components[i].ShallowCopy();
                k.m_gameObject = c;
                MonoBehaviour b = k as MonoBehaviour;
                if ((object)b != null) b.m_started = false;
                c.m_components.Add(k);
            }
            foreach (Transform child in t.m_children)
                child.gameObject.CloneTree(ct);
            return c;
        }

        // Children first, then the components (edit-mode scripts get OnDisable and OnDestroy), then the object.
        internal override void OnDestroyed()
        {
            Transform t = transform;
            for (int i = t.m_children.Count - 1; i >= 0; i--) t.m_children[i].gameObject.OnDestroyed();
            for (int i = m_components.Count - 1; i > 0; i--) m_components[i].OnDestroyed();
            if ((object)t.m_parent != null) t.m_parent.m_children.Remove(t);
            else if (m_scene != null) m_scene.roots.Remove(this);
            t.m_destroyed = true;
            m_destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal override bool alive { get { return !m_destroyed && m_gameObject.alive; } }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal override void OnDestroyed()
        {
            if (this is Transform)
            {
                Debug.LogError("A Transform cannot be destroyed; destroy its GameObject instead.");
                return;
            }
            m_gameObject.m_components.Remove(this);
            if (this is MonoBehaviour && RunsInEditMode(this))
            {
                Message(this, "OnDisable");
                Message(this, "OnDestroy");
            }
            m_destroyed = true;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
    }

    public class ScriptableObject : Object
    {
        internal override void OnDestroyed()
        {
            Message(this, "OnDisable");
            Message(this, "OnDestroy");
            m_destroyed = true;
        }
    }

    // Local position, rotation and scale; world values follow the parent chain.
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform root { get { Transform t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }

        // Keeps the world position, rotation and scale, as the engine does.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (ReferenceEquals(value, m_parent)) return;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                GameObject g = gameObject;
                SceneData scene = g.sceneData;
                if ((object)m_parent != null) m_parent.m_children.Remove(this);
                else if (scene != null) scene.roots.Remove(g);
                m_parent = value;
                if ((object)value != null)
                {
                    value.m_children.Add(this);
                    g.m_scene = null;
                }
                else
                {
                    g.m_scene = scene;
                    if (scene != null) scene.roots.Add(g);
                }
                position = p;
                rotation = r;
                Vector3 ps = (object)value == null ? Vector3.one : value.lossyScale;
                m_localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray()) c.parent = null;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        internal Vector3 lossyScale { get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

        public Vector3 position
        {
            get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)m_parent == null ? m_localRotation : Quaternion.Mul(m_parent.rotation, m_localRotation); }
            set { m_localRotation = (object)m_parent == null ? value : Quaternion.Mul(Quaternion.Inverse(m_parent.rotation), value); }
        }

        // Degrees, applied about z, x, then y.
        public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public Vector3 forward
        {
            get { return Quaternion.Rotate(rotation, Vector3.forwardAxis); }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_localPosition + Quaternion.Rotate(m_localRotation, Vector3.Scale(m_localScale, position));
            return (object)m_parent == null ? p : m_parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)m_parent == null ? position : m_parent.InverseTransformPoint(position);
            p = Quaternion.Rotate(Quaternion.Inverse(m_localRotation), p - m_localPosition);
            return new Vector3(p.x / m_localScale.x, p.y / m_localScale.y, p.z / m_localScale.z);
        }
    }

    public class Application
    {
        // Scripts here always run in the editor, never in play mode.
        public static bool isPlaying { get { return false; } }
    }

    // Prefabs come from the registry the host fills (UnityEditor.HostInput.RegisterPrefab).
    public class Resources
    {
        public static Object Load(string path)
        {
            GameObject prefab;
            return UnityEditor.HostInput.prefabs.TryGetValue(path, out prefab) ? prefab : null;
        }
    }

    // Printed to the console.
    public class Debug
    {
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), false); }
        public static void LogError(object message) { Write("Error: " + message, true); }
        public static void LogException(Exception exception)
        {
            string line = "Exception";
            for (Exception e = exception; e != null; e = e.InnerException) line += ": " + e.GetType().Name + ": " + e.Message;
            Write(line, true);
        }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        static void Write(string line, bool error)
        {
            (error ? Console.Error : Console.Out).WriteLine(line);
        }
    }
}
