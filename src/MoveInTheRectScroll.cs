/*
 * Shows arrow buttons over a horizontal scroll view and moves a transform while an arrow is held.
 * Start waits one second, records the content's anchored x as minX, and then wires pointer down
 * and up on each button to set or clear a movement flag. Each frame, Update hides the arrow once
 * the content passes minX in the reading direction and clears both flags. It shows the arrow again
 * once the content crosses back, and moves rect while a flag is set.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveInTheRectScroll : MonoBehaviour
{
    public Transform rect;
    public Transform contner;
    public ScrollRect scrollRect;

    bool MoveR;
    bool MoveL;

    public bool IsRTL
    {
        get
        {
            return LanguageDataSingleton.S._language == Language.hebrew;
        }
    }

    float minX;
    float maxX;

    public Button buttonR;
    public Button buttonL;

    IEnumerator Start()
    {
        // minX is read after this delay rather than on the first frame.
        yield return new WaitForSeconds(1f);
        minX = scrollRect.content.anchoredPosition.x;
        maxX = scrollRect.content.offsetMax.x;

        // Holding buttonL sets MoveR, which moves rect toward negative x. Holding buttonR sets
        // MoveL, which moves it toward positive x.
        AddTriggers(buttonL, () => { MoveRight(true); }, () => { MoveRight(false); });
        AddTriggers(buttonR, () => { MoveLeft(true); }, () => { MoveLeft(false); });

    }


    // Update is called once per frame
    void Update()
    {
        // Left to right: content x above minX hides buttonR, and below minX shows it. Hebrew
        // mirrors this with buttonL. At exactly minX neither arrow changes.
        if (!IsRTL)
        {
            if (scrollRect.content.anchoredPosition.x > minX && buttonR.isActiveAndEnabled)
            {
                buttonR.gameObject.SetActive(false);
                MoveL = false;
                MoveR = false;
            }
            else if (scrollRect.content.anchoredPosition.x < minX &&
                     !buttonR.isActiveAndEnabled)
            {
                buttonR.gameObject.SetActive(true);
            }
        }
        else
        {
            if (scrollRect.content.anchoredPosition.x < minX && buttonL.isActiveAndEnabled)
            {
                buttonL.gameObject.SetActive(false);
                MoveL = false;
                MoveR = false;
            }
            else if (scrollRect.content.anchoredPosition.x >
                minX && !buttonL.isActiveAndEnabled)
            {
                buttonL.gameObject.SetActive(true);
            }
        }


        if (MoveR)
        {
            // Moves rect at 10 world units per second, independent of frame rate.
            rect.transform.position -= Vector3.right * 10.0f * Time.deltaTime;
        }
        if (MoveL)
        {
            rect.transform.position += Vector3.right * 10.0f * Time.deltaTime;
        }

    }

    public void MoveLeft(bool ON)
    {
        MoveL = ON;
    }
    public void MoveRight(bool ON)
    {
        MoveR = ON;
    }


    /// <summary>
    /// The button must already carry an EventTrigger. Existing entries are cleared first, so
    /// calling this again replaces rather than adds handlers.
    /// </summary>
    public void AddTriggers(Button button, Action action, Action action2)
    {
        EventTrigger trigger = button.gameObject.GetComponent<EventTrigger>();
        trigger.triggers.Clear();

        EventTrigger.Entry entryBegin = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerDown
        };
        entryBegin.callback.AddListener((t) => action?.Invoke());
        trigger.triggers.Add(entryBegin);

        EventTrigger.Entry entryEnd = new EventTrigger.Entry
        {
            eventID = EventTriggerType.PointerUp
        };
        entryEnd.callback.AddListener((t) => action2?.Invoke());
        trigger.triggers.Add(entryEnd);
    }


}
