/*
 * Turns a single tap into an interaction with the 2D object under it. Each frame, Update scans all
 * LeanTouch fingers and calls CheckTouch only if some finger tapped and none swiped. CheckTouch
 * ignores the tap while a play or win popup is visible, during certain tutorial steps, while the
 * camera is zooming, or without a main camera. Otherwise it dispatches by the hit collider's tag.
 * Stations also move the shared avatar marker toward them. Setting playingVideo stops all input
 * handling.
 */
using UnityEngine;
using Lean.Touch;

public class TouchRaycast : MonoBehaviour
{
    public PlayVideo videoScript;

    /// <summary>
    /// While true, Update returns at once and taps are ignored.
    /// </summary>
    public bool playingVideo;

    // Update is called once per frame
    void Update()
    {
        if (playingVideo)
        {
            return;
        }

        bool tapped = false;
        bool swiped = false;

        int count = LeanTouch.Fingers.Count;
        Vector3 pos = Vector3.zero;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                var finger = LeanTouch.Fingers[i];

                if (finger.Tap)
                {
                    tapped = true;
                    // With several tapping fingers, the position of the last one in the list is
                    // used.
                    pos = finger.ScreenPosition;
                }

                if (finger.Swipe)
                {
                    swiped = true;
                }
            }
        }

        // A swipe by any finger in the same frame cancels the tap.
        if (tapped && !swiped)
        {
            CheckTouch(pos);
        }
    }

    void CheckTouch(Vector3 pos)
    {
        // A popup counts as visible whenever its CanvasGroup alpha is not zero. The win popup is
        // checked only when the play popup instance exists.
        if (PlayPopUp.instance != null)
        {
            CanvasGroup cg = PlayPopUp.instance.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                if (Mathf.Abs(cg.alpha) > float.Epsilon)
                {
                    return;
                }
            }

            CanvasGroup cg2 = WinPopUp.instance.GetComponent<CanvasGroup>();
            if (cg2 != null)
            {
                if (Mathf.Abs(cg2.alpha) > float.Epsilon)
                {
                    return;
                }
            }
        }

        // Taps are blocked during tutorial steps 2 and 3, and during step 6 while its unlock view
        // is open.
        if (UserData.tutorialStepReady == 2 || UserData.tutorialStepReady == 3 || (UserData.tutorialStepReady == 6 && Tutorial.instance.isUnlockOpend) )
        {
            return;
        }

        if (CameraMooving._instance.zooming)
        {
            return;
        }

        if (Camera.main == null)
        {
            return;
        }

        // Converts the screen position to world space and takes the 2D collider at that point, if
        // any.
        Vector3 pos2 = Camera.main.ScreenToWorldPoint(pos);
        Collider2D hit = Physics2D.OverlapPoint(new Vector2(pos2.x, pos2.y));

        if (hit)
        {
            Collider2D col = hit.GetComponent<Collider2D>();
            if (col != null)
            {
                // Every tag case returns after calling its handler. Untagged or unknown objects
                // are ignored.
                switch (col.tag)
                {
                    case "streetLight":
                        StreetLight lightScript = hit.GetComponent<StreetLight>();

                        if (lightScript != null)
                        {
                            lightScript.TurnTheLight();
                        }
                        return;

                    case "elevator":
                        Elevator elevatorScript = hit.GetComponent<Elevator>();

                        if (elevatorScript != null)
                        {
                            elevatorScript.MoveElevator();
                        }
                        return;

                    case "avatarMarker":
                        AvatarMarker avatarScript = hit.GetComponent<AvatarMarker>();

                        if (avatarScript != null)
                        {
                            avatarScript.GoStation();
                        }
                        return;

                    case "station":
                        Station stationS = hit.GetComponent<Station>();

                        if (stationS != null)
                        {
                            // GoStation is called even for a closed station; the avatar moves only
                            // to an open station different from its own.
                            stationS.GoStation();

                            if (!stationS.closed)
                            {
                                if (AvatarMarker._instance.avatarStation.stationNo == stationS.stationNo)
                                {
                                    return;
                                }
                                else
                                {
                                    // A station with a higher number than the avatar's current one
                                    // is reached along the path; a lower one is reached by a
                                    // direct animated move.
                                    if (AvatarMarker._instance.avatarStation.stationNo < stationS.stationNo)
                                    {
                                        //we move to the right
                                        AvatarMarker._instance.AnimateAlongThePath(stationS);
                                    }
                                    else
                                    {
                                        //we move to the left
                                        AvatarMarker._instance.SetPositionAnimated(stationS.transform.position, stationS);
                                    }
                                }
                            }
                        }
                        return;
                }
            }
        }
    }
}
