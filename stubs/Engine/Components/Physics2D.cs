// Stand-in for Unity's 2D physics queries and colliders: hit tests are answered geometrically from each collider's world shape; nothing moves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        bool trigger;

        public Vector2 offset { get; set; }

        /// <summary>Setting a trigger starts the per-frame trigger messages.</summary>
        public bool isTrigger
        {
            get { return trigger; }
            set
            {
                trigger = value;
                if (value) TriggerMessages2D.Ensure();
            }
        }

        // The collider's shape in world space: a circle, or closed paths of points.
        internal abstract Shape2D WorldShape();

        public Bounds bounds
        {
            get
            {
                Shape2D s = WorldShape();
                float z = transform.position.z;
                if (s.isCircle) return new Bounds(new Vector3(s.center.x, s.center.y, z), new Vector3(s.radius * 2, s.radius * 2, 0));
                Vector2 lo = new Vector2(float.MaxValue, float.MaxValue), hi = -lo;
                foreach (Vector2[] path in s.paths)
                {
                    foreach (Vector2 p in path)
                    {
                        lo = new Vector2(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y));
                        hi = new Vector2(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y));
                    }
                }
                if (lo.x > hi.x) return new Bounds(transform.position, Vector3.zero);
                return new Bounds(new Vector3((lo.x + hi.x) / 2, (lo.y + hi.y) / 2, z), new Vector3(hi.x - lo.x, hi.y - lo.y, 0));
            }
        }

        public bool OverlapPoint(Vector2 point) => WorldShape().Contains(point);

        /// <summary>The point itself when inside, else the nearest point on the outline.</summary>
        public Vector2 ClosestPoint(Vector2 position) => WorldShape().ClosestPoint(position);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape2D.Circle(transform.TransformPoint(offset), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Shape2D WorldShape()
        {
            Vector2 h = size / 2;
            Vector2 o = offset;
            var path = new Vector2[]
            {
                transform.TransformPoint(new Vector3(o.x - h.x, o.y - h.y, 0)),
                transform.TransformPoint(new Vector3(o.x + h.x, o.y - h.y, 0)),
                transform.TransformPoint(new Vector3(o.x + h.x, o.y + h.y, 0)),
                transform.TransformPoint(new Vector3(o.x - h.x, o.y + h.y, 0)),
            };
            return Shape2D.Polygon(new List<Vector2[]> { path });
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> pathList = new List<Vector2[]>
        {
            new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) }
        };

        public int pathCount
        {
            get { return pathList.Count; }
            set
            {
                while (pathList.Count > value) pathList.RemoveAt(pathList.Count - 1);
                while (pathList.Count < value) pathList.Add(new Vector2[0]);
            }
        }

        /// <summary>The first path's points.</summary>
        public Vector2[] points
        {
            get { return pathList.Count > 0 ? (Vector2[])pathList[0].Clone() : new Vector2[0]; }
            set
            {
                pathList.Clear();
                pathList.Add(value == null ? new Vector2[0] : (Vector2[])value.Clone());
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index >= pathList.Count) pathCount = index + 1;
            pathList[index] = (Vector2[])points.Clone();
        }

        public void SetPath(int index, List<Vector2> points) => SetPath(index, points.ToArray());

        internal override Shape2D WorldShape()
        {
            Vector2 o = offset;
            var paths = new List<Vector2[]>();
            foreach (Vector2[] path in pathList)
                paths.Add(path.Select(p => (Vector2)transform.TransformPoint(new Vector3(p.x + o.x, p.y + o.y, 0))).ToArray());
            return Shape2D.Polygon(paths);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 centroid { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }

        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        // Enabled colliders on active objects that the mask and trigger setting let through.
        static IEnumerable<Collider2D> Candidates(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));

        // Nearest first; among equals, the lowest z first (as Unity picks for point queries).
        static IEnumerable<RaycastHit2D> Sorted(IEnumerable<RaycastHit2D> hits) =>
            hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask))
            {
                if (c.WorldShape().Raycast(origin, dir, distance, out float d, out Vector2 normal))
                {
                    Vector2 point = origin + dir * d;
                    hits.Add(new RaycastHit2D { collider = c, point = point, centroid = point, normal = normal, distance = d, fraction = float.IsInfinity(distance) ? 0f : (distance > 0 ? d / distance : 0f) });
                }
            }
            return Sorted(hits).ToArray();
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction) => CircleCast(origin, radius, direction, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance) => CircleCast(origin, radius, direction, distance, DefaultRaycastLayers);

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            CircleCastAll(origin, radius, direction, distance, layerMask).FirstOrDefault();

        /// <summary>A zero direction tests the circle where it stands; otherwise the circle is stepped along the path.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            // An unlimited cast is cut to 1000 units here, so colliders beyond that are never
            // found, though Unity's cast has no such cap. A zero direction gives length 0 and a
            // single test at the origin.
            float length = dir == Vector2.zero ? 0f : Mathf.Min(distance, 1000f);
            // The path is sampled, not swept. With radius 2 the step is 0.5, so a contact at 1.1
            // is first seen at t 1.5 and reported there, with the point and normal taken from that
            // sampled centre. Unity computes the exact contact distance, and here a collider
            // thinner than a step can also be passed over.
            float step = Mathf.Max(radius * 0.25f, 0.01f);
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask))
            {
                Shape2D s = c.WorldShape();
                for (float t = 0f; ; t = Mathf.Min(t + step, length))
                {
                    Vector2 centre = origin + dir * t;
                    if (s.OverlapsCircle(centre, radius))
                    {
                        Vector2 point = s.ClosestPoint(centre);
                        Vector2 normal = (centre - point).normalized;
                        hits.Add(new RaycastHit2D { collider = c, point = point, centroid = centre, normal = normal == Vector2.zero ? -dir : normal, distance = t, fraction = length > 0 ? t / length : 0f });
                        break;
                    }
                    if (t >= length) break;
                }
            }
            return Sorted(hits).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);

        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => OverlapPointAll(point, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapPointAll(point, DefaultRaycastLayers);

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) =>
            Candidates(layerMask).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircle(point, radius, DefaultRaycastLayers);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => OverlapCircleAll(point, radius, DefaultRaycastLayers);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Candidates(layerMask).Where(c => c.WorldShape().OverlapsCircle(point, radius)).OrderBy(c => c.transform.position.z).ToArray();
    }

    /// <summary>A collider's world shape: a circle, or closed paths joined even-odd.</summary>
    internal class Shape2D
    {
        public bool isCircle;
        public Vector2 center;
        public float radius;
        public List<Vector2[]> paths = new List<Vector2[]>();

        public static Shape2D Circle(Vector2 center, float radius) => new Shape2D { isCircle = true, center = center, radius = radius };

        public static Shape2D Polygon(List<Vector2[]> paths) => new Shape2D { paths = paths };

        IEnumerable<(Vector2 a, Vector2 b)> Edges()
        {
            foreach (Vector2[] path in paths)
                for (int i = 0; i < path.Length; i++)
                    yield return (path[i], path[(i + 1) % path.Length]);
        }

        public bool Contains(Vector2 p)
        {
            if (isCircle) return (p - center).sqrMagnitude <= radius * radius;
            bool inside = false;
            foreach (var (a, b) in Edges())
            {
                if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) / (b.y - a.y) * (b.x - a.x)) inside = !inside;
            }
            return inside;
        }

        public Vector2 ClosestPoint(Vector2 p)
        {
            if (Contains(p)) return p;
            if (isCircle) return center + (p - center).normalized * radius;
            Vector2 best = p;
            float bestSq = float.MaxValue;
            foreach (var (a, b) in Edges())
            {
                Vector2 q = ClosestOnSegment(p, a, b);
                float d = (q - p).sqrMagnitude;
                if (d < bestSq) { bestSq = d; best = q; }
            }
            return best;
        }

        public bool OverlapsCircle(Vector2 c, float r) => (ClosestPoint(c) - c).sqrMagnitude <= r * r;

        public bool Overlaps(Shape2D other)
        {
            if (isCircle) return other.OverlapsCircle(center, radius);
            if (other.isCircle) return OverlapsCircle(other.center, other.radius);
            foreach (Vector2[] path in paths) foreach (Vector2 p in path) if (other.Contains(p)) return true;
            foreach (Vector2[] path in other.paths) foreach (Vector2 p in path) if (Contains(p)) return true;
            foreach (var (a, b) in Edges())
                foreach (var (c, d) in other.Edges())
                    if (SegmentsCross(a, b, c, d)) return true;
            return false;
        }

        /// <summary>The first hit along a ray with a unit (or zero) direction; a start inside hits at once.</summary>
        public bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = -dir;
            if (Contains(origin)) return true;
            if (dir == Vector2.zero) return false;
            float best = float.MaxValue;
            if (isCircle)
            {
                Vector2 m = origin - center;
                float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - radius * radius;
                float disc = b * b - c;
                if (disc < 0f) return false;
                float t = -b - Mathf.Sqrt(disc);
                if (t < 0f) return false;
                best = t;
                normal = (origin + dir * t - center).normalized;
            }
            else
            {
                foreach (var (a, b) in Edges())
                {
                    Vector2 e = b - a;
                    float den = Cross(dir, e);
                    if (Mathf.Abs(den) < 1e-9f) continue;
                    Vector2 w = a - origin;
                    float t = Cross(w, e) / den, u = Cross(w, dir) / den;
                    if (t >= 0f && u >= 0f && u <= 1f && t < best)
                    {
                        best = t;
                        Vector2 n = new Vector2(-e.y, e.x).normalized;
                        normal = Vector2.Dot(n, dir) > 0 ? -n : n;
                    }
                }
            }
            if (best > maxDistance || best == float.MaxValue) return false;
            distance = best;
            return true;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
        }

        static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a), d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return ((d1 > 0) != (d2 > 0)) && ((d3 > 0) != (d4 > 0));
        }
    }
}
