using UnityEngine;

namespace Host
{
    /// <summary>
    /// Plays the part of the scene's horizontal layout group on one content object: each frame its
    /// active children stand side by side, left to right in sibling order.
    /// </summary>
    public class RowLayout : MonoBehaviour
    {
        void LateUpdate()
        {
            float x = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rect)) continue;
                rect.anchoredPosition = new Vector2(x, rect.anchoredPosition.y);
                x += rect.sizeDelta.x;
            }
        }
    }
}
