// Stand-in for Unity's 3D physics queries: rays are tested against sphere colliders geometrically; nothing moves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Transform transform => collider != null ? collider.transform : null;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Distance along a unit ray to the first hit, or false.
        internal abstract bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = -ray.direction;
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            Vector3 c = transform.TransformPoint(center);
            Vector3 m = ray.origin - c;
            float b = Vector3.Dot(m, ray.direction), k = m.sqrMagnitude - r * r;
            // As in Unity, a ray that starts inside a collider does not hit it.
            if (k <= 0f) return false;
            float disc = b * b - k;
            if (disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray) => Raycast(ray, out _, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            // Only collider types that override Raycast can be hit, and of the 3D colliders only
            // spheres do so here. Unity also tests boxes, capsules and meshes.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || (!queriesHitTriggers && c.isTrigger)) continue;
                if (c.Raycast(ray, maxDistance, out float d, out Vector3 n))
                    hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), normal = n, distance = d });
            }
            // Sorting by distance puts the nearest hit first, and Raycast returns that hit.
            // Unity's RaycastAll gives its hits in no guaranteed order.
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
