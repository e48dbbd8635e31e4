// Part of the Unity stand-in (the host engine): colliders, meshes, terrain and ray casts against collider bounds.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        // World-space axis-aligned bounds.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_size = Vector3.one;
        public Vector3 center { get; set; }
        public Vector3 size { get { return m_size; } set { m_size = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = lo * -1f;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3(((i & 1) - 0.5f) * m_size.x, (((i >> 1) & 1) - 0.5f) * m_size.y, (((i >> 2) & 1) - 0.5f) * m_size.z);
                    Vector3 p = transform.TransformPoint(corner);
                    lo = Vector3.Min(lo, p);
                    hi = Vector3.Max(hi, p);
                }
                Bounds b = new Bounds();
                b.min = lo;
                b.max = hi;
                return b;
            }
        }
    }

    public class SphereCollider : Collider
    {
        float m_radius = 0.5f;
        public Vector3 center { get; set; }
        public float radius { get { return m_radius; } set { m_radius = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = m_radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public class Physics
    {
        // Nearest collider (by its world bounds) of an active object in the masked layers, within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (GameObject g in SceneManager.s_active.All(false))
            {
                if ((1 << g.layer & layerMask) == 0) continue;
                foreach (Collider c in g.GetComponents<Collider>())
                {
                    float t = c.bounds.Hit(ray.origin, ray.direction);
                    if (t < 0 || t > maxDistance || t >= best) continue;
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.point = ray.origin + ray.direction * t;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// No member here ever assigns this array, so every mesh in this stub has no vertices,
        /// while Unity's Mesh lets vertices be set.
        /// </summary>
        Vector3[] m_vertices = new Vector3[0];
        /// <summary>
        /// isReadable is fixed at true in this stub, whereas Unity reports false for a mesh
        /// imported without read/write access.
        /// </summary>
        public bool isReadable { get { return true; } }
        // A copy on every read, as in the engine.
        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class TerrainData : Object
    {
        public Vector3 size { get; set; }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    // Gizmos only draw in the editor's scene view, which the host does not have: they draw nothing here.
    public class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
