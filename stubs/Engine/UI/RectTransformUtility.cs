// Stand-in for Unity's RectTransformUtility: a screen point is taken as the same point in world space (an overlay canvas); no camera projection.
namespace UnityEngine
{
    /// <summary>
    /// Imitation of Unity's RectTransformUtility for an overlay canvas: the camera argument is
    /// ignored everywhere, and the conversions always return true. Unity can return false when the
    /// screen ray misses the rectangle's plane.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            float z = rect != null ? rect.position.z : 0f;
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world);
            Vector3 local = rect != null ? rect.InverseTransformPoint(world) : world;
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            return rect != null && rect.rect.Contains(local);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            // The stub returns the world x and y even when a camera is given. Unity projects the
            // point through that camera and uses the plain x and y only when cam is null.
            return new Vector2(worldPoint.x, worldPoint.y);
        }

        public static Bounds CalculateRelativeRectTransformBounds(Transform trans)
        {
            return CalculateRelativeRectTransformBounds(trans, trans);
        }

        // Bounds of the child's rect and of every rect under it, in root's local space.
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            bool any = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (RectTransform rt in child.GetComponentsInChildren<RectTransform>())
            {
                Rect r = rt.rect;
                Vector3[] corners = new Vector3[]
                {
                    new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMin, r.yMax, 0f),
                    new Vector3(r.xMax, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f)
                };
                foreach (Vector3 corner in corners)
                {
                    Vector3 p = root.InverseTransformPoint(rt.TransformPoint(corner));
                    if (!any)
                    {
                        min = p;
                        max = p;
                        any = true;
                    }
                    else
                    {
                        min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                        max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                    }
                }
            }
            if (!any)
            {
                return new Bounds(Vector3.zero, Vector3.zero);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
