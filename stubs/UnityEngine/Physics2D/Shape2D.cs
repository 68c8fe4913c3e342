// Stand-in for the Unity engine (UnityEngine): 2D collider geometry in world space (overlap, point and ray tests).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A world-space region: either a circle, or polygon paths filled by the even-odd rule
    // (so a path inside another one is a hole, as in PolygonCollider2D / CompositeCollider2D).
    internal sealed class Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public float radius;
        public List<Vector2[]> paths = new List<Vector2[]>();
        public float minX, minY, maxX, maxY;

        const float Eps = 1e-6f;

        public static Shape2D Circle(Vector2 c, float r)
        {
            var s = new Shape2D { isCircle = true, center = c, radius = Mathf.Abs(r) };
            s.minX = c.x - s.radius; s.maxX = c.x + s.radius;
            s.minY = c.y - s.radius; s.maxY = c.y + s.radius;
            return s;
        }

        public static Shape2D Polygons(List<Vector2[]> paths)
        {
            var s = new Shape2D();
            s.minX = s.minY = float.MaxValue;
            s.maxX = s.maxY = float.MinValue;
            foreach (var p in paths)
            {
                if (p == null || p.Length == 0) continue;
                s.paths.Add(p);
                foreach (var v in p)
                {
                    if (v.x < s.minX) s.minX = v.x;
                    if (v.y < s.minY) s.minY = v.y;
                    if (v.x > s.maxX) s.maxX = v.x;
                    if (v.y > s.maxY) s.maxY = v.y;
                }
            }
            if (s.paths.Count == 0) s.minX = s.minY = s.maxX = s.maxY = 0f;
            return s;
        }

        public bool IsEmpty { get { return !isCircle && paths.Count == 0; } }

        public bool AabbOverlaps(Shape2D o)
        {
            return minX <= o.maxX + Eps && o.minX <= maxX + Eps && minY <= o.maxY + Eps && o.minY <= maxY + Eps;
        }

        public bool Contains(Vector2 p)
        {
            if (IsEmpty) return false;
            if (isCircle) return (p - center).sqrMagnitude <= radius * radius + Eps;
            if (p.x < minX - Eps || p.x > maxX + Eps || p.y < minY - Eps || p.y > maxY + Eps) return false;
            bool inside = false;
            foreach (var path in paths)
            {
                int n = path.Length;
                if (n < 3) continue;
                for (int i = 0, j = n - 1; i < n; j = i++)
                {
                    Vector2 a = path[i], b = path[j];
                    if (PointSegDistSq(p, a, b) <= Eps * Eps) return true; // on the edge counts
                    if ((a.y > p.y) != (b.y > p.y))
                    {
                        float x = (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x;
                        if (p.x < x) inside = !inside;
                    }
                }
            }
            return inside;
        }

        public bool Overlaps(Shape2D o)
        {
            if (IsEmpty || o.IsEmpty || !AabbOverlaps(o)) return false;
            if (isCircle && o.isCircle)
            {
                float r = radius + o.radius;
                return (center - o.center).sqrMagnitude <= r * r + Eps;
            }
            if (isCircle) return o.PolygonTouchesCircle(center, radius);
            if (o.isCircle) return PolygonTouchesCircle(o.center, o.radius);
            foreach (var pa in paths)
                foreach (var pb in o.paths)
                    if (EdgesCross(pa, pb)) return true;
            foreach (var pa in paths)
                if (pa.Length > 0 && o.Contains(pa[0])) return true;
            foreach (var pb in o.paths)
                if (pb.Length > 0 && Contains(pb[0])) return true;
            return false;
        }

        bool PolygonTouchesCircle(Vector2 c, float r)
        {
            if (Contains(c)) return true;
            foreach (var path in paths)
            {
                int n = path.Length;
                for (int i = 0; i < n; i++)
                {
                    Vector2 a = path[i], b = path[(i + 1) % n];
                    if (PointSegDistSq(c, a, b) <= r * r + Eps) return true;
                }
            }
            return false;
        }

        static bool EdgesCross(Vector2[] pa, Vector2[] pb)
        {
            int na = pa.Length, nb = pb.Length;
            for (int i = 0; i < na; i++)
            {
                Vector2 a0 = pa[i], a1 = pa[(i + 1) % na];
                for (int j = 0; j < nb; j++)
                {
                    if (SegmentsIntersect(a0, a1, pb[j], pb[(j + 1) % nb])) return true;
                }
            }
            return false;
        }

        static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        static bool SegmentsIntersect(Vector2 p1, Vector2 p2, Vector2 q1, Vector2 q2)
        {
            float d1 = Cross(q2 - q1, p1 - q1), d2 = Cross(q2 - q1, p2 - q1);
            float d3 = Cross(p2 - p1, q1 - p1), d4 = Cross(p2 - p1, q2 - p1);
            if (((d1 > Eps && d2 < -Eps) || (d1 < -Eps && d2 > Eps)) &&
                ((d3 > Eps && d4 < -Eps) || (d3 < -Eps && d4 > Eps))) return true;
            // touching or collinear cases
            return PointSegDistSq(p1, q1, q2) <= Eps * Eps || PointSegDistSq(p2, q1, q2) <= Eps * Eps
                || PointSegDistSq(q1, p1, p2) <= Eps * Eps || PointSegDistSq(q2, p1, p2) <= Eps * Eps;
        }

        public static float PointSegDistSq(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.x * ab.x + ab.y * ab.y;
            float t = len <= 0f ? 0f : ((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / len;
            if (t < 0f) t = 0f; else if (t > 1f) t = 1f;
            float dx = a.x + ab.x * t - p.x, dy = a.y + ab.y * t - p.y;
            return dx * dx + dy * dy;
        }

        // First point where a ray from origin along unit dir enters the shape, within maxDist.
        // A ray starting inside hits at distance 0 with the normal facing back along the ray.
        public bool Raycast(Vector2 origin, Vector2 dir, float maxDist, out float dist, out Vector2 normal)
        {
            dist = 0f;
            normal = Vector2.zero;
            if (IsEmpty) return false;
            if (Contains(origin))
            {
                normal = new Vector2(-dir.x, -dir.y);
                return true;
            }
            if (dir.x == 0f && dir.y == 0f) return false;
            float best = float.PositiveInfinity;
            if (isCircle)
            {
                Vector2 m = origin - center;
                float b = m.x * dir.x + m.y * dir.y;
                float c = m.x * m.x + m.y * m.y - radius * radius;
                float disc = b * b - c;
                if (disc < 0f) return false;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0f || t > maxDist) return false;
                dist = t;
                Vector2 hp = origin + dir * t;
                normal = (hp - center).normalized;
                return true;
            }
            foreach (var path in paths)
            {
                int n = path.Length;
                for (int i = 0; i < n; i++)
                {
                    Vector2 a = path[i], b = path[(i + 1) % n];
                    Vector2 e = b - a;
                    float den = Cross(dir, e);
                    if (Mathf.Abs(den) < 1e-12f) continue;
                    Vector2 ao = a - origin;
                    float t = Cross(ao, e) / den;
                    float u = Cross(ao, dir) / den;
                    if (t < 0f || u < -Eps || u > 1f + Eps) continue;
                    if (t < best)
                    {
                        best = t;
                        Vector2 nrm = new Vector2(e.y, -e.x).normalized;
                        if (nrm.x * dir.x + nrm.y * dir.y > 0f) nrm = new Vector2(-nrm.x, -nrm.y);
                        normal = nrm;
                    }
                }
            }
            if (float.IsInfinity(best) || best > maxDist) return false;
            dist = best;
            return true;
        }

        // The outline used when this shape is swept (circles become 24-gons).
        public List<Vector2[]> Outline()
        {
            if (!isCircle) return paths;
            // A circle's outline is the 24-gon inscribed in it, so a cast of a circle meets things
            // with flat edges. Contact can come slightly later than with the exact circle Unity's
            // CircleCast uses.
            var pts = new Vector2[24];
            for (int i = 0; i < pts.Length; i++)
            {
                float a = i * Mathf.PI * 2f / pts.Length;
                pts[i] = new Vector2(center.x + Mathf.Cos(a) * radius, center.y + Mathf.Sin(a) * radius);
            }
            return new List<Vector2[]> { pts };
        }

        // Sweeps this shape along unit dir up to maxDist; first contact with o.
        public bool Cast(Shape2D o, Vector2 dir, float maxDist, out float dist, out Vector2 point, out Vector2 normal)
        {
            dist = 0f;
            point = Vector2.zero;
            normal = Vector2.zero;
            if (IsEmpty || o.IsEmpty) return false;
            if (Overlaps(o))
            {
                normal = new Vector2(-dir.x, -dir.y);
                point = ClosestPointTo(o);
                return true;
            }
            if (dir.x == 0f && dir.y == 0f) return false;
            float best = float.PositiveInfinity;
            foreach (var path in Outline())
                foreach (var v in path)
                {
                    float t; Vector2 n;
                    if (o.Raycast(v, dir, maxDist, out t, out n) && t < best) { best = t; point = v + dir * t; normal = n; }
                }
            Vector2 back = new Vector2(-dir.x, -dir.y);
            foreach (var path in o.Outline())
                foreach (var v in path)
                {
                    float t; Vector2 n;
                    if (Raycast(v, back, maxDist, out t, out n) && t < best) { best = t; point = v; normal = new Vector2(-n.x, -n.y); }
                }
            if (float.IsInfinity(best) || best > maxDist) return false;
            dist = best;
            return true;
        }

        Vector2 ClosestPointTo(Shape2D o)
        {
            if (o.isCircle) return o.center;
            foreach (var path in o.paths)
                foreach (var v in path)
                    if (Contains(v)) return v;
            return new Vector2((Mathf.Max(minX, o.minX) + Mathf.Min(maxX, o.maxX)) * 0.5f,
                               (Mathf.Max(minY, o.minY) + Mathf.Min(maxY, o.maxY)) * 0.5f);
        }
    }
}
