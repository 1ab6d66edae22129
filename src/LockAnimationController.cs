/*
 * Runs a lock's Animator. OpenLock turns off camera panning and touch input and sets the
 * raycaster's playingVideo flag. It then plays Open and hides the lock's children 2.8 seconds
 * later. ActivateLockAnimation restores that input 4 seconds later, shows the stats bar and asks
 * the path map to animate the camera, optionally toward the next station. OpenLockSilently and
 * ResetLock set the open state and the animation without touching input.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider2D))]
public class LockAnimationController : MonoBehaviour {

    public int stationNo = 2;
    public AnimationStateController animControl;
    public Animator lockAnimator;
    public bool goNextStation;

    public bool opened;
    public bool needTutorial;

    public bool test;

    void Awake(){
        GetComponent<BoxCollider2D> ().size = new Vector2 (20, 20);
    }

    void OnEnable(){
        // Brings the Animator in line with opened each time the object is enabled. test holds the
        // value read back.
        lockAnimator.SetBool ("isOpen", opened);
        test = lockAnimator.GetBool ("isOpen");
    }

    public void OpenLock(){
        opened = true;
        Lean.Touch.LeanSideCamera2D fingerScr = FindObjectOfType<Lean.Touch.LeanSideCamera2D> ();
        if (fingerScr)
            fingerScr.getPan = false;
        Lean.Touch.LeanTouch touchScr = FindObjectOfType<Lean.Touch.LeanTouch> ();
        if (touchScr)
            touchScr.enabled = false;
        TouchRaycast rayCastScr = FindObjectOfType<TouchRaycast> ();
        if (rayCastScr)
            rayCastScr.playingVideo = true;
        lockAnimator.SetTrigger ("Open");
        Invoke ("EndOfAnim", 2.8f);
    }

    public void EndOfAnim(){
        // Deactivates only the direct children, so the lock object itself and its components stay
        // active.
        for (int i = 0; i < transform.childCount; i++) {
            transform.GetChild (i).gameObject.SetActive (false);
        }
    }

    public void OpenLockSilently(){
        opened = true;
        lockAnimator.SetTrigger ("Hide");
        lockAnimator.SetBool ("isOpen", true);
        lockAnimator.SetBool ("doAnim" ,true);
        animControl.ActivateAnimation (true);
    }

    public void ResetLock(){
        opened = false;
        lockAnimator.SetTrigger ("Reset");
        lockAnimator.SetBool ("isOpen", false);
        animControl.ActivateAnimation (false);
    }

    public void ActivateLockAnimation(){
        animControl.ActivateAnimation (true);
        Invoke("GoBackToStation", 4f);
    }

    void GoBackToStation(){

        if (StatsBar.instance) {
            StatsBar.instance.ShowStatsBar ();
            StatsBar.instance.canShow = false;
        }

        Lean.Touch.LeanSideCamera2D fingerScr = FindObjectOfType<Lean.Touch.LeanSideCamera2D> ();
        if (fingerScr)
            fingerScr.getPan = true;

        Lean.Touch.LeanTouch touchScr = FindObjectOfType<Lean.Touch.LeanTouch> ();
        if (touchScr)
            touchScr.enabled = true;

        TouchRaycast rayCastScr = FindObjectOfType<TouchRaycast> ();
        if (rayCastScr)
            rayCastScr.playingVideo = false;

        PathMapLogic pathMapScr = FindObjectOfType<PathMapLogic> ();

        if (pathMapScr) {
            // The flag is copied before the camera call so the path map can read it. It is cleared
            // at the end so it applies to this one return only.
            pathMapScr.goNextStation = goNextStation;
            pathMapScr.AnimateCameraAfterWinPopup ();
        }

        if (needTutorial) {
            // needTutorial requires a Tutorial instance in the scene.
            Tutorial.instance.ShowStep10 ();
        }
        goNextStation = false;
    }

}
