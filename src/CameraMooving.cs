/*
 * Animates the map camera with DOTween toward a given point or the avatar's current station. When
 * done, it either plays the chosen station or completes by opening a pending lock, advancing the
 * tutorial and letting the stats bar show. The zoom button makes the avatar request by passing
 * Vector3.zero. A check repeated every half second hides that button while the avatar is on screen
 * and the camera is zoomed in. zooming stays true from the start of a request until its completion
 * callback runs.
 */
using System;
using UnityEngine;
using Lean.Touch;
using UnityEngine.UI;
using DG.Tweening;

public class CameraMooving : MonoBehaviour
{
    public static CameraMooving _instance;

    /// <summary>
    /// A camera position at which CheckIfCanSeeAvatar also hides the zoom button.
    /// </summary>
    private Vector3 tempCamPosition = new Vector3(-100, 0, -10);

    public Camera mapCam;
    private Transform mapCamtrans;
    public PathMapLogic pathScript;
    public LeanSideCamera2D panScript;
    public float camMoveDuration = 6f;
    public float camZoomDuration = 4f;
    public bool zooming;
    public bool stopZoom;

    public Button zoomButton;
    private SpriteRenderer avatarMarkerSprite;

    public Image zoomImage;
    public Sprite zoomInSprite, zoomOutSprite;

    private float refXMin = 3.1f;
    private float refXMax = 143.5f;

    /// <summary>
    /// If the 2D gap to the target exceeds this, the move first zooms out to the pan script's
    /// Maximum.
    /// </summary>
    public float distanceForZoomOut;
    public Station choosenStation;

    private Sequence s;

    public float fullZoomOutTime = 0.5f;
    
    private LockAnimationController lockControl;

    public Action MovePlayerAvatar;

    private void Awake()
    {
        _instance = this;
        mapCamtrans = mapCam.GetComponent<Transform>();
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    private void Start()
    {
        zoomButton.onClick.AddListener(() =>
        {
            ZoomInToPos(Vector3.zero, false, null, true);
        });

        avatarMarkerSprite = AvatarMarker._instance.GetComponent<SpriteRenderer>();

        InvokeRepeating("CheckIfCanSeeAvatar", 0f, 0.5f);
    }
    

    public void ZoomInToPos(Vector3 targetZoomPos,bool unlockAnimation = false,LockAnimationController _lockControl = null,bool isMove = false)
    {
        // MovePlayerAvatar fires only for isMove requests, which the zoom button sends, in world 0
        // past station 180, and while no world change is in progress.
        if (pathScript != null && AvatarMarker._instance.avatarStation != null && isMove && 
            pathScript.NumberWorld == 0 && pathScript.curStationNo > 180 && !pathScript.IsProcessChangeWorld)
        {
            MovePlayerAvatar?.Invoke();
        }
        
        zooming = true;
        lockControl = _lockControl;
        if (UserData.tutorialStepReady == 3 && targetZoomPos == Vector3.zero)
        {
            Debug.Log(targetZoomPos);
            Tutorial.instance.HideStep8();
        }


        // Vector3.zero marks the avatar request. The conversion to Vector2 drops z, and the
        // camera's own z is used below.
        Vector2 targPos = targetZoomPos;
        //is a avatar button 
        if (targetZoomPos == Vector3.zero)
            targPos = pathScript.curStationPosition;


        Vector3 moveToPositionPre = new Vector3(targPos.x, targPos.y, mapCam.transform.position.z);
        float targetOrthoSize = 0f;
        
        // Example: 1920×1080 at 400 dpi is 4.8 × 2.7 inches, a diagonal near 5.5, giving Minimum +
        // 1. If dpi is 0, the float division yields infinity, so the 7-inch branch applies.
        if (Camera.main.aspect >= 1.5)
        {
            float widthInInches = Screen.width / Screen.dpi;
            float heightInInches = Screen.height / Screen.dpi;
             
            float diagonalSize = Mathf.Sqrt(Mathf.Pow(widthInInches, 2) +
                                            Mathf.Pow(heightInInches, 2));
            
            if (diagonalSize >= 7f)
                targetOrthoSize = panScript.Minimum + 2f;
            else
                targetOrthoSize = panScript.Minimum + 1f;
        }
        else
        {
            targetOrthoSize = panScript.Minimum + 2f;
        }

        
        
        
        // If the camera already sits at the target position and size, no tween is built and the
        // completion path runs immediately.
        if (moveToPositionPre != mapCam.transform.position ||
                mapCam.orthographicSize != targetOrthoSize)
        {
            
            Vector3 moveToPosition = panScript.CheckPositionForOrhtoSize(moveToPositionPre, targetOrthoSize);
            // The waypoints lie at one and two thirds of the horizontal gap, with y forced to 0.
            // Example: camera x 0 and target x 90 give x 30 and 60.
            Vector3 step1MoveTo = new Vector3(mapCam.transform.position.x + ((targPos.x - mapCam.transform.position.x) / 3),
                0f, mapCam.transform.position.z);
            Vector3 step2MoveTo = new Vector3(
                mapCam.transform.position.x + ((targPos.x - mapCam.transform.position.x) / 3 * 2), 0f,
                mapCam.transform.position.z);

            
            s = DOTween.Sequence();
            if (Vector2.Distance(mapCam.transform.position, targPos) > distanceForZoomOut)
            {
                step1MoveTo = panScript.CheckPositionForOrhtoSize(step1MoveTo, panScript.Maximum);
                step2MoveTo = panScript.CheckPositionForOrhtoSize(step2MoveTo, panScript.Maximum);
                
                // Scales fullZoomOutTime by how far the camera is from Maximum. Example: Maximum
                // 20, Minimum 5, current 5 and 0.5 s give 0.5 s; a camera already at Maximum gets
                // 0.
                float duration = ((panScript.Maximum - mapCam.orthographicSize) / (panScript.Maximum - panScript.Minimum) *
                        fullZoomOutTime);
                
                
                
                // Timeline: zoom out and move to step1 together from 0, then move to step2 over
                // the next duration, then the final move and the zoom back in run together from
                // twice the duration for camZoomDuration.
                s.Insert(0,mapCam.DOOrthoSize(panScript.Maximum, duration).SetEase(Ease.InCubic));
                s.Insert(0, mapCam.transform.DOMove(step1MoveTo, duration).SetEase(Ease.InCubic));
                
                s.Append(mapCam.transform.DOMove(step2MoveTo, duration).SetEase(Ease.Linear));
                
                s.Append(mapCam.transform.DOMove(moveToPosition, camZoomDuration).SetEase(Ease.OutCubic));
                s.Insert(duration * 2, mapCam.DOOrthoSize(targetOrthoSize, camZoomDuration).SetEase(Ease.OutCubic));
                
            }
            else
            {
                // Example: current size 10, target 7, Maximum 20 and camZoomDuration 4 give 3/13 ×
                // 4 + 0.5, about 1.42 s. The added 0.5 keeps pure pans from getting zero length.
                float duration = Mathf.Abs((((mapCam.orthographicSize - targetOrthoSize) / (panScript.Maximum - targetOrthoSize)) * camZoomDuration)) + 0.5f;
                
                s.Insert(0, mapCam.transform.DOMove(moveToPosition, duration).SetEase(Ease.OutCubic));
                s.Insert(0, mapCam.DOOrthoSize(targetOrthoSize,duration).SetEase(Ease.OutCubic));
            }

            // Unlock requests always complete with ZoomCompleted. Otherwise, a real target or a
            // pending goNextStation plays the station and clears that flag, and a plain avatar
            // request completes with ZoomCompleted.
            if (unlockAnimation)
            {
                s.OnComplete(ZoomCompleted);
            }
            else
            {
                if (targetZoomPos != Vector3.zero || pathScript.goNextStation)
                {
                    pathScript.goNextStation = false;
                    s.OnComplete(PlayStation); // play station animation 
                }
                else
                {
                    s.OnComplete(ZoomCompleted); // reload data
                }
            }
        }
        else
        {
            // The same choice as above, made synchronously because nothing needs to animate.
            if (unlockAnimation)
            {
                ZoomCompleted();
            }
            else
            {
                if (targetZoomPos != Vector3.zero || pathScript.goNextStation)
                {
                    pathScript.goNextStation = false;
                    PlayStation(); // play station animation 
                }
                else
                {
                    ZoomCompleted(); // reload data
                }
            }
        }
    }

    void ZoomCompleted()
    {
        zooming = false;

        // lockControl holds the lock passed with the most recent request.
        if (lockControl != null)
        {
            lockControl.OpenLock();
        }

        if (UserData.tutorialStepReady == 3)
            Tutorial.instance.ShowStep9();

        if (StatsBar.instance)
            StatsBar.instance.canShow = true;
    }


    void PlayStation()
    {
        zooming = false;
        choosenStation.PlayStation();
    }


    void SwitchPanOn()
    {
        panScript.enabled = true;
    }

    void CheckIfCanSeeAvatar()
    {
        //during tutorial
        if (UserData.tutorialStepReady == 3)
        {
            zoomButton.gameObject.SetActive(true);
        }
        else if ((avatarMarkerSprite.isVisible && mapCam.orthographicSize < panScript.Maximum - 2f)
              || mapCamtrans.position == tempCamPosition)
        {
            zoomButton.gameObject.SetActive(false);
        }
        else
        {
            zoomButton.gameObject.SetActive(true);
        }
    }
    
}
