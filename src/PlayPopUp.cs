/*
 * Shows the start screen for one map station, coloured by subject and filled with content name,
 * rank, level, child name and avatar, then hands the station details to StationTask.
 * BuildPlayPopUp must run first: it saves every argument into private fields that PlayLevel,
 * ReceiveStars and SendStars read later, and it locks map input. The canPress flag lets only one
 * of PlayLevel or ClosePopup act per opening. ReceiveStars and SendStars report a chosen star
 * count instead of a played result.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayPopUp : MonoBehaviour {
    public static PlayPopUp instance;

    public Lean.Touch.LeanSideCamera2D panScript;
    public Lean.Touch.LeanTouch pinchScript;
    public TouchRaycast raycastScript;

    private Animator animator;
    public GameObject playGame_Bt;
    public GameObject playVideo_Bt;
    public Image backImage;
    public Image header;
    public Image buttonBack;
    public Image close;
    public Color englishColor;
    public Color mathColor;
    public Color lifeColor;
    public Image avatar;
    public Text contentName;
    public Text section;
    public Text childName;
    public Text rank;
    public Text leveltext;
    public CanvasGroup canGroup;

    private int levelNo;
    private bool keyStation;

    private bool isVideo;
    private int gameId;
    private string topic;
    private int stationId;
    private int subjectId;

    public RectTransform level_title, level_circle;

    public bool canPress;

    public AudioSource audioSrc;
    public AudioClip openClip;

    public RectTransform holder;

    void Awake () {
        instance = this;

        //Animator component
        animator = GetComponent<Animator> ();

        // Screens with a width-to-height ratio from 2.0 to 2.2, for example 2160x1080 at exactly
        // 2.0, get the popup content scaled to 90%.
        if (Camera.main.aspect >= 2.0f && Camera.main.aspect <= 2.2f) {
            holder.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
        }
    }

    void OnDestroy () {
        instance = null;
    }

    /// <summary>
    /// Runs on every enable, so the layout follows the current text direction: left-to-right puts
    /// the title left of the level circle and aligns it toward the circle, right-to-left swaps the
    /// sides and the alignment.
    /// </summary>
    void OnEnable () {
        if (!TextsHolder._instance.RTL) {
            level_title.anchoredPosition = new Vector2 (-158.25f, 0f);
            level_circle.anchoredPosition = new Vector2 (88.25f, 0f);

            level_title.GetComponent<Text> ().alignment = TextAnchor.MiddleRight;

        } else {
            level_title.anchoredPosition = new Vector2 (120f, 0f);
            level_circle.anchoredPosition = new Vector2 (-130f, 0f);
            level_title.GetComponent<Text> ().alignment = TextAnchor.MiddleLeft;
        }
    }

    public void BuildPlayPopUp (bool _isVideo, int _gameId, string _topic, string _contentName, string _rank, int _levelNo, int _stationId, int _subjectId, bool _keyStation) {
        if (StatsBar.instance) {
            StatsBar.instance.canShow = false;
            StatsBar.instance.HideStatsBar ();
        }

        if (UserData.tutorialStepReady == 4) {
            Tutorial.instance.HideStep9 ();
        }

        // Re-arms the single-use guard checked by PlayLevel and ClosePopup; nothing else sets it
        // back to true.
        canPress = true;

        keyStation = _keyStation;

        isVideo = _isVideo;
        gameId = _gameId;
        levelNo = _levelNo;
        topic = _topic;
        stationId = _stationId;
        subjectId = _subjectId;

        playVideo_Bt.SetActive (_isVideo);
        playGame_Bt.SetActive (!_isVideo);

        // A topic matching no case leaves the colours and section text from the previous opening
        // on screen. In right-to-left mode the label comes from a fixed string passed through
        // FlipText, otherwise the topic is upper-cased, e.g. "math" becomes "MATH".
        switch (_topic) {
            case "english":
                backImage.color = new Color (englishColor.r, englishColor.g, englishColor.b, 0.6901961f);
                header.color = englishColor;
                buttonBack.color = englishColor;
                close.color = mathColor;
                if (TextsHolder._instance.RTL) {
                    section.text = FlipText.FlipString ("אנגלית");
                } else {
                    section.text = _topic.ToUpper ();
                }
                break;
            case "math":
                backImage.color = new Color (mathColor.r, mathColor.g, mathColor.b, 0.6901961f);
                header.color = mathColor;
                buttonBack.color = mathColor;
                close.color = englishColor;
                if (TextsHolder._instance.RTL) {
                    section.text = FlipText.FlipString ("חשבון");
                } else {
                    section.text = _topic.ToUpper ();
                }
                break;
            case "facts of life":
                backImage.color = new Color (lifeColor.r, lifeColor.g, lifeColor.b, 0.6901961f);
                header.color = lifeColor;
                buttonBack.color = lifeColor;
                close.color = englishColor;

                if (TextsHolder._instance.RTL) {
                    section.text = FlipText.FlipString ("מדע ועובדות חיים");
                } else {
                    section.text = _topic.ToUpper ();
                }
                break;
        }

        if (TextsHolder._instance.RTL) {
            _contentName = FlipText.FlipString (_contentName);
        }
        contentName.text = _contentName;

        if (TextsHolder._instance.RTL) {
            _rank = FlipText.FlipString (_rank);
        }
        rank.text = _rank;
        leveltext.text = _levelNo.ToString ();
        childName.text = ChildData.childName;

        avatar.sprite = Resources.Load<Sprite> ("Avatars/Avatar" + ChildData.avatarId);

        //Lock worldt scrolling, zoom in and out Pinch scipt, lock touch screen clicks
        panScript.getPan = false;
        pinchScript.enabled = false;
        raycastScript.playingVideo = true;

        animator.SetTrigger ("show");

        PlaySound ();
    }

    public void PlaySound () {
        if (audioSrc) {
            audioSrc.PlayOneShot (openClip);
        }
    }

    public void PlayLevel () {
        // A second tap, or a tap after ClosePopup, is ignored because the flag was consumed; only
        // the next BuildPlayPopUp re-arms it.
        if (!canPress) {
            return;
        }

        canPress = false;

        // Sends the values saved by the most recent BuildPlayPopUp call.
        StationTask._instance.ReceiveTask (isVideo, gameId, levelNo, topic, stationId, subjectId, keyStation);
    }

    public void ClosePopup () {
        // Shares the guard with PlayLevel, so closing after a play was started does nothing.
        if (!canPress) {
            return;
        }

        canPress = false;

        animator.SetTrigger ("hide");

        //Enable back things
        panScript.getPan = true;
        pinchScript.enabled = true;
        raycastScript.playingVideo = false;

        if (StatsBar.instance) {
            StatsBar.instance.ShowStatsBar ();
            StatsBar.instance.canShow = true;
        }
    }

    private int debugStars;

    /// <summary>
    /// Keeps the count for SendStars and opens the station through StationTask's debug entry with
    /// the saved details.
    /// </summary>
    public void ReceiveStars (int amountOfStars) {
        debugStars = amountOfStars;
        StationTask._instance.ReceiveTaskDebug (isVideo, gameId, levelNo, topic, stationId, subjectId);
    }

    public void SendStars () {
        ClosePopup ();
        // Star counts map to fixed scores: 1 to 31, 2 to 61, 3 to 100; any other count reports
        // nothing. ClosePopup runs first and may return early if canPress was already used, but
        // the report still goes out.
        switch (debugStars) {
            default: break;
            case 1:
                StationTask._instance.TaskFinishedDebug (100f, isVideo, 31, debugStars, keyStation);
                break;
            case 2:
                StationTask._instance.TaskFinishedDebug (100f, isVideo, 61, debugStars, keyStation);
                break;
            case 3:
                StationTask._instance.TaskFinishedDebug (100f, isVideo, 100, debugStars, keyStation);
                break;
        }
    }
}
