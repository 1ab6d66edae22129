// Stand-in for Unity's UI layout and scaling components: settings kept as data; nothing is drawn.
// Horizontal and vertical layout groups place their children (positions only, sizes as set); nothing else is laid out.
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        /// <summary>
        /// Both are empty here. In Unity these set the positions and sizes of the children.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    /// <summary>
    /// There is no padding, so children are placed from the rect's own edges. Unity's groups first
    /// inset by their padding.
    /// </summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;

        string laidOut;

        bool vertical => this is VerticalLayoutGroup;

        void OnEnable()
        {
            laidOut = null;
        }

        // Unity rebuilds a layout when it is marked dirty (children added, removed, shown, hidden or
        // resized) before the frame is drawn, without children queued for destruction; the children's
        // signature stands in for the dirty flag, so positions set by scripts stay until then.
        void LateUpdate()
        {
            RectTransform parent = transform as RectTransform;
            if (parent == null)
            {
                return;
            }
            var children = new System.Collections.Generic.List<RectTransform>();
            var sig = new StringBuilder().Append(parent.sizeDelta).Append(spacing).Append(childAlignment);
            for (int i = 0; i < parent.childCount; i++)
            {
                RectTransform child = parent.GetChild(i) as RectTransform;
                LayoutElement element = child == null ? null : child.GetComponent<LayoutElement>();
                if (child == null || !child.gameObject.activeSelf || Player.PendingDestroy(child.gameObject) || element != null && element.ignoreLayout)
                {
                    continue;
                }
                children.Add(child);
                sig.Append('|').Append(child.GetInstanceID()).Append(child.sizeDelta);
            }
            if (sig.ToString() == laidOut)
            {
                return;
            }
            laidOut = sig.ToString();

            Rect r = parent.rect;
            float ax = (int)childAlignment % 3 * 0.5f, ay = (int)childAlignment / 3 * 0.5f;
            float total = spacing * (children.Count - 1);
            foreach (RectTransform child in children)
            {
                total += vertical ? child.rect.height : child.rect.width;
            }
            float along = vertical ? r.yMax - (r.height - total) * ay : r.xMin + (r.width - total) * ax;
            foreach (RectTransform child in children)
            {
                float w = child.rect.width, h = child.rect.height;
                Vector3 p = child.localPosition;
                if (vertical)
                {
                    p.y = along - h * (1 - child.pivot.y);
                    p.x = r.xMin + (r.width - w) * ax + w * child.pivot.x;
                    along -= h + spacing;
                }
                else
                {
                    p.x = along + w * child.pivot.x;
                    p.y = r.yMax - (r.height - h) * ay - h * (1 - child.pivot.y);
                    along += w + spacing;
                }
                child.localPosition = p;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            UpperLeft = 0,
            UpperRight = 1,
            LowerLeft = 2,
            LowerRight = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Corner startCorner = Corner.UpperLeft;
        public Vector2 spacing = Vector2.zero;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>
        /// Empty, so the fitter never resizes its rect. Unity's sets the rect's size to the minimum
        /// or preferred size, as its fit mode chooses.
        /// </summary>
        public virtual void SetLayoutHorizontal()
        {
        }

        public virtual void SetLayoutVertical()
        {
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout;
        public float minWidth = -1f;
        public float minHeight = -1f;
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
        public float flexibleWidth = -1f;
        public float flexibleHeight = -1f;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here. The horizontal and vertical groups only re-place children in their
        /// own LateUpdate, while Unity rebuilds the layout at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    // Sizes a layout would use: a LayoutElement's own value when set, else the Text's measure, else 0.
    public static class LayoutUtility
    {
        public static float GetPreferredWidth(RectTransform rect)
        {
            LayoutElement element = Element(rect);
            if (element != null && element.preferredWidth >= 0f)
            {
                return element.preferredWidth;
            }
            // Only a Text is measured here. In Unity an Image with a sprite also reports a
            // preferred size, which here comes out as 0.
            Text text = rect.GetComponent<Text>();
            if (text != null && text.isActiveAndEnabled)
            {
                return text.preferredWidth;
            }
            return 0f;
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            LayoutElement element = Element(rect);
            if (element != null && element.preferredHeight >= 0f)
            {
                return element.preferredHeight;
            }
            Text text = rect.GetComponent<Text>();
            if (text != null && text.isActiveAndEnabled)
            {
                return text.preferredHeight;
            }
            return 0f;
        }

        private static LayoutElement Element(RectTransform rect)
        {
            LayoutElement element = rect.GetComponent<LayoutElement>();
            if (element == null || element.ignoreLayout || !element.isActiveAndEnabled)
            {
                return null;
            }
            return element;
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float referencePixelsPerUnit = 100f;
        public float scaleFactor = 1f;
    }
}
