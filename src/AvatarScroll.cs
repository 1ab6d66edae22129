/*
 * Snaps a horizontal avatar carousel to the menu element closest to a center marker and keeps a
 * row of toggles in step with it. Each frame, Update measures each element's distance to the
 * center. Once the scroll has slowed and no drag or toggle tween is running, it eases the content
 * toward the nearest element and turns that element's toggle on, mirrored in RTL. ToggleClick and
 * ResetAvatar instead tween the content to fixed positions. The shared dragging flag keeps
 * Update's snapping from fighting those tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AvatarScroll : MonoBehaviour
{
    public ScrollRect scroll;
    public RectTransform content;
    public RectTransform center;

    [SerializeField]
    public RectTransform[] menuElements;
    public UnityEngine.UI.Toggle[] avatarToggle;

    private RectTransform canvas;

    private float[] elementsWidth;
    private float[] distance;
    private float[] distanceReposition;
    private int minButtonNum;
    private float lerpSpeed = 5;
    private bool dragging;
    /// <summary>
    /// Content x targets for the four toggle indices used by ToggleClick and ResetAvatar, so any
    /// index used here must be 0 to 3.
    /// </summary>
    private int[] contentPos = new int[] { 1866, 622, -622, -1866 };

    private void OnEnable()
    {
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        elementsWidth = new float[menuElements.Length];
        for (int i = 0; i < menuElements.Length; i++)
        {
            elementsWidth[i] = menuElements[i].sizeDelta.x;
        }

        // Allocates the distance arrays that Update writes into, so it must run before the first
        // Update.
        CalculateDistance();
    }

    private void CalculateDistance()
    {
        distanceReposition = new float[menuElements.Length];
        distance = new float[menuElements.Length];
        ReCalculate();
    }

    private void ReCalculate()
    {
        for (int i = 0; i < menuElements.Length; i++)
        {
            // Signed gap from element to center; distance keeps its absolute value, scaled by the
            // canvas x scale.
            distanceReposition[i] = center.position.x - menuElements[i].position.x;
            distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);
        }
    }

    void Update()
    {
        for (int i = 0; i < menuElements.Length; i++)
        {
            distanceReposition[i] = center.position.x - menuElements[i].position.x;
            distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);
        }

        // Snapping is held off while the scroll still moves faster than 800 units per second in
        // either direction.
        if (scroll.velocity.x < 800 && scroll.velocity.x > -800)
        {

            for (int i = 0; i < menuElements.Length; i++)
            {
                // Later indices overwrite earlier ones, so on an exact tie the last element wins.
                if(Mathf.Min(distance) == distance[i])
                {
                    minButtonNum = i;
                }
            }

            if (!dragging)
            {
                if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
                {
                    LerpToBttn(-menuElements[minButtonNum].anchoredPosition.x);
                    // In RTL the toggle order is mirrored: with four toggles, element 0 turns on
                    // toggle 3.
                    if (!TextsHolder._instance.RTL)
                        avatarToggle[minButtonNum].isOn = true;
                    else
                        avatarToggle[avatarToggle.Length - 1 - minButtonNum].isOn = true;
                }
            }
        }
    }

    private void LerpToBttn(float position)
    {
        // Each frame this moves a fraction Time.deltaTime * 5 of the remaining gap, so the motion
        // eases out. At 60 fps that is about 104 units of a 1244-unit gap.
        float newX = Mathf.Lerp(content.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
        Vector2 newPos = new Vector2(newX, content.anchoredPosition.y);
        content.anchoredPosition = newPos;
    }

    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }

    public void ToggleClick()
    {
        int currentToggle = 0;
        // Set before the tween so Update does not snap back to the nearest element mid-move; the
        // tween's OnComplete clears it.
        dragging = true;
        // LTR advances to the toggle after the first one that is on, wrapping from the last to 0,
        // and uses 0 when none is on. RTL steps back, wrapping from 0 to 3, and uses 3 when none
        // is on.
        if (!TextsHolder._instance.RTL)
            for (int i = 0; i < avatarToggle.Length; i++)
            {
                if (avatarToggle[i].isOn == true)
                {
                    currentToggle = i;
                    if (currentToggle + 1 < avatarToggle.Length)
                    {
                        currentToggle++;
                        break;
                    }

                    currentToggle = 0;
                    break;
                }

            }
        else
        {
            currentToggle = 3;
            for (int i = 0; i < avatarToggle.Length; i++)
            {
                if (avatarToggle[i].isOn == true)
                {
                    currentToggle = i;
                    if (currentToggle - 1 >= 0)
                    {
                        currentToggle--;
                        break;
                    }
                    currentToggle = 3;
                    break;
                }

            }
        }
        content.DOLocalMoveX(contentPos[currentToggle], 1).OnComplete(() => { dragging = false; });
    }

    public void ResetAvatar()
    {
        // Waits one second, slides to the first position over one second, and only then resets the
        // stored avatar id to 0.
        content.DOLocalMoveX(contentPos[0], 1).SetDelay(1).OnComplete(() =>
        {
            RegistrationData.instance.SetAvatarId(0);
        });
    }
}
