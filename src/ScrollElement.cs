/*
 * Mirrors a titled scroll row for right-to-left layouts: SetRTL pins the star icon and the content
 * to the right edge, negates the title's x offset, right-aligns the title and resets the content
 * to its anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollElement : MonoBehaviour
{
    public Text title;
    public RectTransform content;
    public RectTransform title_rect;
    public RectTransform star_rect;

    public void SetRTL()
    {
        star_rect.anchorMin = new Vector2(1,0.5f);
        star_rect.anchorMax = new Vector2(1, 0.5f);
        star_rect.anchoredPosition = new Vector2(32.0f,0);
        title_rect.anchoredPosition = new Vector2(-title_rect.anchoredPosition.x, 185);
        title_rect.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
        content.pivot = new Vector2(1, 0.5f);
        content.anchorMin = new Vector2(1, 0.5f);
        content.anchorMax = new Vector2(1, 0.5f);
        content.anchoredPosition = new Vector3();
    }
}
