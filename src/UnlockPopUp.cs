/*
 * Shows a badge-progress popup after a win. SetScoreObjItem picks the badge sprite, places a
 * progress bar from the crown thresholds, locks map input, plays the show animation and schedules
 * ClosePopup four seconds later. ClosePopup restores input. When an animation unlock is pending,
 * it zooms the camera to the matching lock. Otherwise it shows the stats bar and runs the map's
 * post-win camera move. The static instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Lean.Touch;

public class UnlockPopUp : MonoBehaviour {

    public static UnlockPopUp instance;
    public Text scoreText;

    Animator animator;

    /// <summary>
    /// Rotation rate of the rays in degrees per second while animateRays is set.
    /// </summary>
    public float speed = 10f;

    public Image unlockedObj;

    public RectTransform bar;
    public RectTransform barHold;

    public CanvasGroup canGroup;

    public RectTransform rays;

    bool animateRays = false;

    public LeanSideCamera2D panScript;
    public LeanTouch pinchScript;
    public TouchRaycast raycastScript;

    bool animationUnlocked = false;
    int unlockedStationNo = 0;

    public AudioSource audioSrc;
    public AudioClip openClip;

    private void Awake()
    {
        UnlockPopUp.instance = this;
        animator = GetComponent<Animator>();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Update () {
		if (animateRays)
        {
            rays.Rotate(new Vector3(0,0,1f * Time.deltaTime * speed));
        }	
	}

    public void SetScoreObjItem(int scoreAchieved, bool _animationUnlocked, int _unlockedStationNo)
    {
        animationUnlocked = _animationUnlocked;
        unlockedStationNo = _unlockedStationNo;

        // This difference is the key for the badge sprite and both threshold lookups below.
        int scoreToNextObj = (ChildData.crownsNo - scoreAchieved);

        unlockedObj.sprite = MainConfig.Instance.getSpriteForNextBadge(scoreToNextObj);

        int crownsPrev = MainConfig.Instance.GetCrownsForPreviousBadge(scoreToNextObj);

        int crownsNext = MainConfig.Instance.GetCrownsForNextBadge(scoreToNextObj);

        scoreText.text = crownsNext + "/" + crownsNext;

        // Example: crownsPrev 10, crownsNext 30 and scoreToNextObj 20 give (20-10)/(30-10)*100 =
        // 50.
        float percentage = (float)(scoreToNextObj - crownsPrev)  / (float)(crownsNext - crownsPrev) * 100;

        // With 50 percent and a 600-wide holder this is -600 + 300 = -300, so the bar starts at
        // local x 100.
        float barStartPosition = (-barHold.rect.width) + (barHold.rect.width * (percentage / 100f));

        bar.localPosition = new Vector3(barStartPosition + 400f, 0, 0);

        // After a one-second delay the bar slides to x 400, where barStartPosition would be 0, the
        // fully filled spot.
        bar.DOLocalMoveX(400f, 1f).SetDelay(1f).OnComplete(()=> {
            Debug.Log("position now: "+ bar.localPosition.x);
        });

        Debug.Log("prev score: " + scoreToNextObj);
        Debug.Log("crownsForPreviousBadge: " + crownsPrev);
        Debug.Log("crownsForNextBadge: " + crownsNext);        
        Debug.Log("percentage: " + percentage);
        Debug.Log("barStartPosition: " + barStartPosition);

        // Panning, pinching and map raycasts stay blocked until ClosePopup undoes these three
        // flags.
        panScript.getPan = false;
        pinchScript.enabled = false;
        raycastScript.playingVideo = true;
        animator.SetTrigger("show");
        PlaySound();
        animateRays = true;

        // Invoke looks ClosePopup up by name, so renaming the method breaks the auto-close.
        Invoke("ClosePopup", 4f);
    }

    public void PlaySound() {
        if (audioSrc)
            audioSrc.PlayOneShot(openClip);
    }

    public void ClosePopup()
    {
        // During tutorial steps 5 or 6, tutorial step 10 is shown only when no lock animation
        // follows.
        if (UserData.tutorialStepReady == 5 || UserData.tutorialStepReady == 6)
        {
            if (!animationUnlocked)
            {
                Tutorial.instance.ShowStep10();
            }
        }

        animator.SetTrigger("hide");
        animateRays = false;
        panScript.getPan = true;
        pinchScript.enabled = true;
        raycastScript.playingVideo = false;

        if (animationUnlocked)
        {
            Debug.Log("i am here");

            bool lockFound = false;

            // Only objects tagged "lock" are searched, and each one needs a
            // LockAnimationController or this loop throws.
            GameObject[] locks = GameObject.FindGameObjectsWithTag("lock");

            for (int i = 0; i < locks.Length; i++)
            {
                LockAnimationController _lockAnimationController = locks[i].GetComponent<LockAnimationController>();
                if (_lockAnimationController.stationNo == unlockedStationNo)
                {
                    // Moves the map's goNextStation flag onto the lock and clears it on the map
                    // before zooming in.
                    _lockAnimationController.goNextStation = FindObjectOfType<PathMapLogic>().goNextStation;
                    FindObjectOfType<PathMapLogic>().goNextStation = false;
                    CameraMooving._instance.ZoomInToPos(locks[i].transform.position, true, _lockAnimationController);

                    if (UserData.tutorialStepReady == 5 || UserData.tutorialStepReady == 6)
                    {
                        // During tutorial steps 5 or 6 the lock is flagged to run its tutorial
                        // after the zoom.
                        _lockAnimationController.needTutorial = true;
                    }

                    lockFound = true;

                    break;
                }
            }

            // With no lock for this station, falls back to the same stats-bar and camera path as
            // the non-animation case.
            if (!lockFound)
            {

                if (StatsBar.instance)
                {
                    StatsBar.instance.ShowStatsBar();
                    StatsBar.instance.canShow = false;
                }

                FindObjectOfType<PathMapLogic>().AnimateCameraAfterWinPopup();
            }
            

        } else
        {           

            if (StatsBar.instance)
            {
                StatsBar.instance.ShowStatsBar();
                StatsBar.instance.canShow = false;
            }

            FindObjectOfType<PathMapLogic>().AnimateCameraAfterWinPopup();
        }

    }

    /// <summary>
    /// Pausing cancels every pending Invoke on this component, including the scheduled ClosePopup.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            CancelInvoke();
        }
    }
}
