/*
 * Shows an unlock popup with two spinning layers while map input is locked, can zoom the camera to
 * a fixed point and close itself five seconds later, and on closing passes the stored
 * goNextStation flag to PathMapLogic before starting its post-win camera move.
 */
using UnityEngine;

public class UnlockAnimationPopup : MonoBehaviour {
	public static UnlockAnimationPopup instance;
	private Animator animator;

	public RectTransform rays;
	public RectTransform stars;
	public float speed = 10f;

	private bool animateRays;

	public Lean.Touch.LeanSideCamera2D panScript;
	public Lean.Touch.LeanTouch pinchScript;
	public TouchRaycast raycastScript;

	public CameraMooving moveCamScript;

	private bool goNextStation;

	void Awake () {
		instance = this;
		//Animator component
		animator = GetComponent<Animator> ();
	}

	void OnDestroy () {
		instance = null;
	}

	void Update () {
		// Both layers turn about Z in opposite directions at speed degrees per second, scaled by
		// deltaTime; e.g. speed 10 gives one full turn every 36 seconds.
		if (animateRays) {
			rays.Rotate (new Vector3 (0f, 0f, 1f) * Time.deltaTime * speed);
			stars.Rotate (new Vector3 (0f, 0f, -1f) * Time.deltaTime * speed);
		}
	}

	public void ShowPopup (bool goNextLevel) {
		goNextStation = goNextLevel;
		//Lock worldt scrolling and zoom in and out Pinch scipt and lock touch screen clicks
		panScript.getPan = false;
		pinchScript.enabled = false;
		raycastScript.playingVideo = true;

		animator.SetTrigger ("show");
		animateRays = true;
	}

	public void ShowUnlockedAnimation () {
		moveCamScript.ZoomInToPos (new Vector3 (42.62f, 6.47f, 0), true);
		// Invoke finds the method by name, so renaming ClosePopup breaks the delayed close.
		Invoke ("ClosePopup", 5f);
	}

	public void ClosePopup () {
		if (StatsBar.instance) {
			StatsBar.instance.ShowStatsBar ();
			StatsBar.instance.canShow = false;
		}
		Debug.Log ("Closing unlock animation popup");
		animator.SetTrigger ("hide");
		animateRays = false;

		//Enable back things
		panScript.getPan = true;
		pinchScript.enabled = true;
		raycastScript.playingVideo = false;

		FindObjectOfType<PathMapLogic> ().goNextStation = goNextStation;
		FindObjectOfType<PathMapLogic>().AnimateCameraAfterWinPopup();
	}
}
