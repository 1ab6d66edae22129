// Stand-in for Unity's Camera: keeps its settings and maps screen, viewport and world points plainly; renders nothing.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float fixedAspect = -1f;

        // A 2D game: cameras start orthographic with Unity's default size.
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                // When no enabled camera is tagged "MainCamera", this stub falls back to the first
                // enabled camera. Unity returns null in that case.
                Camera[] all = allCameras;
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        public static Camera[] allCameras => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();

        public float aspect
        {
            get { return fixedAspect > 0 ? fixedAspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { fixedAspect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y);
                float x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
                return new Rect(x0 * Screen.width, y0 * Screen.height, (x1 - x0) * Screen.width, (y1 - y0) * Screen.height);
            }
            set
            {
                rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
            }
        }

        public int pixelWidth => Mathf.RoundToInt(pixelRect.width);

        public int pixelHeight => Mathf.RoundToInt(pixelRect.height);

        // Half the view's height at a distance along the camera's forward axis.
        float HalfHeight(float distance) =>
            orthographic ? orthographicSize : Mathf.Abs(distance) * System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.width > 0 ? (p.x - r.x) / r.width : 0f, r.height > 0 ? (p.y - r.y) / r.height : 0f, p.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));

        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

        public Ray ViewportPointToRay(Vector3 v)
        {
            if (orthographic)
            {
                Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
    }
}
