// Stand-in for Unity's renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer), MeshFilter, Mesh and TextMesh: they keep their state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material material
        {
            get { return mat ?? (mat = new Material((Shader)null) { name = "Default-Material" }); }
            set { mat = value; }
        }

        /// <summary>The world box the renderer covers; a point at the transform unless a subclass knows its size.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>True while enabled, active and inside the view of an enabled camera.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                {
                    // Only the x and y of two viewport corners are tested and depth is not, so a
                    // box behind the camera or past its clip planes can still count as visible.
                    // Unity instead reports whether the renderer was drawn in the last frame,
                    // which also counts Scene view cameras.
                    Vector3 lo = cam.WorldToViewportPoint(b.min), hi = cam.WorldToViewportPoint(b.max);
                    if (Mathf.Max(lo.x, hi.x) >= 0f && Mathf.Min(lo.x, hi.x) <= 1f && Mathf.Max(lo.y, hi.y) >= 0f && Mathf.Min(lo.y, hi.y) <= 1f) return true;
                }
                return false;
            }
        }

        // The world box around a local box, through the transform.
        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
                lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => sprite == null ? base.bounds : WorldBounds(sprite.bounds);
    }

    /// <summary>
    /// The bounds here stay a zero-size box at the transform, whatever mesh the MeshFilter holds.
    /// Unity's bounds are the world box around the mesh.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public void Clear()
        {
            vertices = new Vector3[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh meshData;

        public Mesh mesh
        {
            get { return meshData ?? (meshData = new Mesh()); }
            set { meshData = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> points = new List<Vector3>();

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public int numCapVertices { get; set; }

        /// <summary>Growing keeps the points and adds zeros; shrinking drops the last ones.</summary>
        public int positionCount
        {
            get { return points.Count; }
            set
            {
                if (value < 0) value = 0;
                while (points.Count > value) points.RemoveAt(points.Count - 1);
                while (points.Count < value) points.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            points[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= points.Count)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return points[index];
        }

        public override Bounds bounds
        {
            get
            {
                if (points.Count == 0) return base.bounds;
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                foreach (Vector3 q in points)
                {
                    Vector3 p = useWorldSpace ? q : transform.TransformPoint(q);
                    lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
                    hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public int fontSize { get; set; }
    }
}
