/*
 * Holds the casting panel's UI references and exposes a static instance that Awake sets, so other
 * code can reach the panel. ChangeScreen writes fixed heights and vertical positions into six
 * layout rectangles and keeps their horizontal values. PlayPause forwards to the video player's
 * instance unless PathMap is the active scene, and a helper formats millisecond times as minutes
 * and seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CastingUIController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; if several of these components wake, the last one assigned is the one
	/// other code sees.
	/// </summary>
	public static CastingUIController instance;
	private GameObject playOnTvButton;

	[HideInInspector]
	public MediaPlayerFullScreenCtrlUI fullscreenCtrl;
	[HideInInspector]
	public SeekBarCtrlUI videoSliderCtrl;

	public Text curTimeText;
	public Text allTimeText;
	public RawImage videoTumbnail;
	public Image playBt;
	public Text episode_text;
	public Text series_text;
	public Text description_text;
	public bool isCasting;

	void Awake(){
		instance = this;
	}

    public RectTransform castListHolder;
    public RectTransform outlineBlock;
    public RectTransform videoBlock;
    public RectTransform scrollBlock;
    public RectTransform scrollBar;
    public RectTransform viewport;

    public void ChangeScreen()
    {
        castListHolder.anchoredPosition = new Vector2(castListHolder.anchoredPosition.x, -427f);
        outlineBlock.sizeDelta = new Vector2(outlineBlock.sizeDelta.x, 1058f);
        outlineBlock.anchoredPosition = new Vector3(outlineBlock.anchoredPosition.x, -70f);
        videoBlock.sizeDelta = new Vector2(videoBlock.sizeDelta.x, 1310f);
        videoBlock.anchoredPosition = new Vector3(videoBlock.anchoredPosition.x, -75);
        scrollBlock.sizeDelta = new Vector2(scrollBlock.sizeDelta.x, 183.43f);
        scrollBlock.anchoredPosition = new Vector3(scrollBlock.anchoredPosition.x, -1218.3f);
    }

    public void Start () {
	}

	void OnDestroy(){
	}

	// Update is called once per frame
	void Update () {
		if(!isCasting) return;

		if(SceneManager.GetActiveScene().name != "PathMap"){
			return;
		}else if(SceneManager.GetActiveScene().name != "PathMap"){
			return;
		}
	}

	/// <summary>
	/// Truncates rather than rounds: 125900 ms gives 125.9 s, so 2 minutes and 5 seconds, returned
	/// as "02:05". The "00" format pads to two digits but doesn't cap them, so 100 minutes prints
	/// as "100".
	/// </summary>
	string getFormatTime(float milisecValue){
		float sec = milisecValue / 1000f;
		string min = (Mathf.Floor(sec / 60)).ToString("00");
		string secc = (Mathf.Floor(sec % 60)).ToString("00");

		return min + ":" + secc;
	}

	public void PlayPause(){
		if(SceneManager.GetActiveScene().name != "PathMap"){
			VideoPlayer.instance.PlayPause();
		}
	}	
}
