// Stand-in for the Unity engine (UnityEngine): the bit of 3D physics used (Physics.Raycast against MeshCollider).
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Nearest front-face hit of a world ray within maxDistance.
        internal abstract bool RaycastWorld(Ray ray, float maxDistance, out float distance, out Vector3 normal);
    }

    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh m_SharedMesh;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }

        internal override bool RaycastWorld(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            if (m_SharedMesh == null) return false;
            // The mesh is read again on every cast, so edits to its vertices take effect at once.
            // Unity's MeshCollider keeps the collision data baked when sharedMesh was assigned
            // until it is assigned again.
            Vector3[] local = m_SharedMesh.vertices;
            int[] tris = m_SharedMesh.triangles;
            if (local == null || tris == null) return false;
            var w = new Vector3[local.Length];
            for (int i = 0; i < local.Length; i++) w[i] = transform.TransformPoint(local[i]);
            float best = maxDistance;
            bool hit = false;
            Vector3 o = ray.origin, d = ray.direction;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 v0 = w[tris[i]], v1 = w[tris[i + 1]], v2 = w[tris[i + 2]];
                Vector3 e1 = v1 - v0, e2 = v2 - v0;
                Vector3 n = Vector3.Cross(e1, e2);
                if (Vector3.Dot(n, d) >= 0f) continue; // back face (clockwise triangles face the viewer)
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = o - v0;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(d, q) * inv;
                if (v < 0f || u + v > 1f) continue;
                float t = Vector3.Dot(e2, q) * inv;
                if (t < 0f || t > best) continue;
                best = t;
                hit = true;
                normal = n.normalized;
            }
            distance = best;
            return hit;
        }
    }

    public struct RaycastHit
    {
        private Collider m_Collider;
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, Mathf.Infinity);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = maxDistance;
            foreach (var go in new List<GameObject>(Engine.AllGameObjects))
            {
                if (go == null || !go.activeInHierarchy || go.layer == 2) continue; // "Ignore Raycast"
                foreach (var c in go.GetComponents<Collider>())
                {
                    if (c == null || !c.enabled) continue;
                    float d; Vector3 n;
                    if (c.RaycastWorld(ray, best, out d, out n))
                    {
                        best = d;
                        found = true;
                        hitInfo = new RaycastHit(c, ray.origin + ray.direction * d, n, d);
                    }
                }
            }
            return found;
        }
    }
}
