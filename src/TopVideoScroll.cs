/*
 * CalculateDistance must run first: it finds the scene's Canvas, builds one indicator dot per
 * element and sizes the arrays, and only then lets Update work. Each frame, Update measures every
 * element's offset from the center marker, scales and wraps the elements, picks the nearest one,
 * lights its dot, and either eases the content toward it or starts the timed move. StartDrag and
 * EndDrag pause that easing and tween the content one element forward or back. The tweens'
 * completion callbacks then reset the auto-scroll timer and the drag state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Endless carousel. Elements that drift past half the strip (at least 1.5 widths) from the center
/// jump to the other end, the nearest element picks the lit dot, and it auto-advances every 7 s
/// unless dragging.
/// </summary>
public class TopVideoScroll : MonoBehaviour
{
    float lerpSpeed = 8f;

    public ScrollRect scroll;
    public RectTransform content;

    public RectTransform center;
    public RectTransform[] menuElements;
    private RectTransform canvas;
    /// <summary>
    /// Absolute offset from the center multiplied by the canvas scale; used to pick the nearest
    /// element.
    /// </summary>
    float[] distance;
    float[] distanceReposition;

    bool isReady;

    private int minButtonNum;
    bool dragging;
    float elementsWidth;
    public GameObject nobPrefab;
    public RectTransform nobContent;

    private Image[] nobsImg;

    private int priviousNob;

    private Vector3 contentRefPos;

    float timeTillAutoScroll;

    /// <summary>
    /// True while an auto-scroll tween runs, so Update's easing does not pull against it.
    /// </summary>
    bool animDone;

    /// <summary>
    /// Dots from an earlier call are destroyed first, so repeated calls keep exactly one dot per
    /// element.
    /// </summary>
    public void SpawnNobs()
    {
        if (nobsImg != null)
        {
            for (int i = 0; i < nobsImg.Length; i++)
            {
                Destroy(nobsImg[i].gameObject);

            }
        }
        nobsImg = new Image[menuElements.Length];
        for (int i = 0; i < menuElements.Length; i++)
        {

            GameObject obj = Instantiate(nobPrefab, nobContent);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0);
            nobsImg[i] = obj.GetComponent<Image>();

        }

    }

    public void CalculateDistance()
    {
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        contentRefPos = content.localPosition;
        SpawnNobs();
        distanceReposition = new float[menuElements.Length];
        distance = new float[menuElements.Length];
        if (menuElements.Length != 0)
        {

            // All elements are assumed to share the first one's width. An empty array leaves
            // isReady false, so Update does nothing.
            elementsWidth = menuElements[0].rect.width;

            isReady = true;
        }
    }

    void ReCalculate()
    {
        for (int i = 0; i < menuElements.Length; i++)
        {

            distanceReposition[i] = center.position.x - menuElements[i].position.x;
            distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);
        }

    }

    void Update()
    {
        // The timer runs every frame, even before setup and while dragging.
        timeTillAutoScroll += Time.deltaTime;
        if (isReady)
        {
            for (int i = 0; i < menuElements.Length; i++)
            {


                // Guards against menuElements growing after CalculateDistance sized the arrays.
                if (distanceReposition.Length > i)
                {
                    distanceReposition[i] = center.position.x - (menuElements[i].position.x);
                    // SetVisualEffects reads this unscaled distance; the value is then replaced by
                    // the scaled one used to pick the nearest element.
                    distance[i] = Mathf.Abs(distanceReposition[i]);

                    SetVisualEffects(i);

                    distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);



                    // An element more than half the strip (at least 1.5 widths) left of center jumps
                    // right by the whole strip. For example, 5 elements of width 400 jump by 2000.
                    float wrapLimit = elementsWidth * Mathf.Max(1.5f, menuElements.Length * 0.5f) * canvas.localScale.x;
                    if (distanceReposition[i] > wrapLimit)
                    {
                        float curX = menuElements[i].anchoredPosition.x;
                        float curY = menuElements[i].anchoredPosition.y;

                        Vector2 newAnchoredPos = new Vector2(curX + (menuElements.Length * elementsWidth), curY);
                        menuElements[i].anchoredPosition = newAnchoredPos;
                    }


                    if (distanceReposition[i] < -wrapLimit)
                    {
                        float curX = menuElements[i].anchoredPosition.x;
                        float curY = menuElements[i].anchoredPosition.y;

                        Vector2 newAnchoredPos = new Vector2(curX - (menuElements.Length * elementsWidth), curY);
                        menuElements[i].anchoredPosition = newAnchoredPos;
                    }

                }
            }


            // Offsets are measured again after any wrap that moved an element this frame.
            ReCalculate();


            for (int a = 0; a < menuElements.Length; a++)
            {
                // On a tie the later index wins, since each match overwrites minButtonNum.
                if (Mathf.Min(distance) == distance[a])
                {
                    minButtonNum = a;
                }
            }

            if (minButtonNum != priviousNob)
            {

                if (priviousNob > nobsImg.Length)
                {
                    priviousNob = nobsImg.Length - 1;
                }

                if (minButtonNum > nobsImg.Length)
                {
                    minButtonNum = nobsImg.Length - 1;
                }

                if (nobsImg.Length > priviousNob)
                {
                    // The old dot fades to about 55% opacity (140 of 255) and the new one to full
                    // white, each over half a second.
                    nobsImg[priviousNob].DOColor(new Color32(255, 255, 255, 140), 0.5f);
                }

                if (nobsImg.Length > minButtonNum)
                {
                    nobsImg[minButtonNum].DOColor( Color.white, 0.5f);
                }

                priviousNob = minButtonNum;
            }

            if (!dragging)
            {
                // Fires once the timer reaches 7 s; the reset right after restarts the count.
                if (Mathf.Floor(timeTillAutoScroll % 60) >= 7)
                {
                    timeTillAutoScroll = 0;
                    AutoScroll();
                }
                if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
                {
                    if (!animDone)
                    {
                        // Eases the content toward minus the nearest element's local x, the same
                        // target the tweens use.
                        LerpToBttn(-menuElements[minButtonNum].localPosition.x);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pauses running tweens on the content, then moves it one element forward over 1 s, going back
    /// to index 0 after the last element.
    /// </summary>
    void AutoScroll()
    {
        content.DOPause();
        animDone = true;
        if (minButtonNum + 1 < menuElements.Length)
        {
            content.DOLocalMoveX(-menuElements[minButtonNum + 1].localPosition.x, 1, false).OnComplete(() =>
            {
                animDone = false;
            });
        }
        else
        {
            if (menuElements.Length != 0)
            {
                content.DOLocalMoveX(-menuElements[0].localPosition.x, 1, false).OnComplete(() =>
                {

                    animDone = false;
                });
            }
        }

    }


    void SetVisualEffects(int i)
    {

        // Scale falls linearly with distance. With canvas scale 1 and width 400, distance 0 gives
        // 1.972 (clamped to 1), 400 gives 0.972 and 700 gives 0.222; the result is kept between
        // 0.1 and 1.
        float myScale = Mathf.Abs(((elementsWidth * 1.972f * canvas.localScale.x) - distance[i]) / (elementsWidth * canvas.localScale.x));

        myScale = Mathf.Clamp(myScale, 0.1f, 1.0f);


        if (menuElements.Length > i)
        {
            menuElements[i].localScale = new Vector3(myScale, myScale, myScale);
        }
    }

    void LerpToBttn(float position)
    {
        // Moves a frame-rate-dependent share of the gap each frame: at 60 fps, 8/60, or about 13%
        // of the remaining distance.
        float newX = Mathf.Lerp(content.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);

        Vector2 newPosition = new Vector2(newX, content.anchoredPosition.y);

        content.anchoredPosition = newPosition;
    }

    public void StartDrag()
    {
        animDone = false;
        content.DOPause();
        // The content position at drag start decides the snap direction in EndDrag.
        contentRefPos = content.localPosition;
        dragging = true;
    }
    public void EndDrag()
    {

        if (menuElements.Length != 0)
        {
            // If the content moved left since the drag began, it snaps to the next element,
            // wrapping from last to first; otherwise it snaps to the previous one, wrapping from
            // first to last. Dragging stays true until the tween completes, which holds off
            // auto-scroll and easing.
            if (contentRefPos.x > content.localPosition.x)
            {
                if (minButtonNum + 1 < menuElements.Length)
                {
                    content.DOLocalMoveX(-menuElements[minButtonNum + 1].localPosition.x, 1, false).OnComplete(() =>
                {
                    timeTillAutoScroll = 0;
                    dragging = false;
                });
                }
                else
                {
                    content.DOLocalMoveX(-menuElements[0].localPosition.x, 1, false).OnComplete(() =>
                {
                    timeTillAutoScroll = 0;
                    dragging = false;
                });
                }
            }
            else
            {
                if (minButtonNum - 1 >= 0)
                {
                    content.DOLocalMoveX(-menuElements[minButtonNum - 1].localPosition.x, 1, false).OnComplete(() =>
                {
                    timeTillAutoScroll = 0;
                    dragging = false;
                });
                }
                else
                {

                    content.DOLocalMoveX(-menuElements[menuElements.Length - 1].localPosition.x, 1, false).OnComplete(() =>
                    {
                        timeTillAutoScroll = 0;
                        dragging = false;
                    });
                }
            }
        }

    }
}
