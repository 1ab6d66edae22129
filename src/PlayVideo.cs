/*
 * Drives a full-screen video session on an AVPro MediaPlayer. PlayMovie opens the URL, hides the
 * surrounding UI, keeps the screen awake and stores a one-time backup URL; MediaPlayer events then
 * route to OnVideoStart, OnVideoError or OnEnd. Play, pause, seek and volume changes come from UI
 * handlers wired onto slider EventTriggers in OnEnable, while Update redraws the seek slider, time
 * text, buffered and progress segments and the hover tip from the player's current time each
 * frame. A shared TimerSingle counts watched time, and CheckForClose compares it with the video
 * length to either close or show a localized warning, which is reflowed line by line for
 * right-to-left text. CloseMovie restores the screen state PlayMovie changed and posts the watched
 * time to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using RenderHeads.Media.AVProVideo;
using RenderHeads.Media.AVProVideo.Demos.UI;
using DG.Tweening;

using System.Linq;
using UnityEngine.EventSystems;
using Lean.Touch;
using UnityEngine.SceneManagement;


public class PlayVideo : MonoBehaviour
{ 

    /// <summary>
    /// Set in Awake, so the most recently awakened PlayVideo is the one other scripts reach through
    /// it.
    /// </summary>
    public static PlayVideo instance;

    /// <summary>
    /// ChangeVolume cycles this through 1, 0.3 and 0.6 and then back to 1, so the first tap drops
    /// to 0.3. Exact float comparison works because only these literals are ever assigned.
    /// </summary>
    private float videoVolume = 1f;

    public Canvas mainCanvas;

    public GameObject videoObject;
    public GameObject movieControls;
    public GameObject loadingHolder;

    public GameObject showControlsButton;

    public LeanSideCamera2D panScript;
    public TouchRaycast raycastScript;

    public Image playButtonIcon;
    public Sprite pauseSprite;
    public Sprite playSprite;

    public Text curTimeText;
    public Text allTimeText;
    public Slider videoSlider;

    public MeshRenderer videoTexture;
    public Texture2D texture;

    public GameObject[] uiObjects;

    public GameObject warningPopup;
    public Text warningtext;

    public MediaPlayer scrMedia;
    public UnityEngine.Video.VideoPlayer VideoPlayer;

    public RectTransform videoPlayerRectTransform;

    /// <summary>
    /// Set by PlayMovie and used once by OnVideoError, which clears it before reopening.
    /// </summary>
    private string backupVideoLink;

    /// <summary>
    /// Set true by OnEnd and cleared when PlayPause resumes.
    /// </summary>
    public bool m_bFinish;

    /// <summary>
    /// Public copy of the pause state, set by PlayPause and PauseMovie and reset by CloseMovie.
    /// PlayPause chooses its branch from VideoInPause, not from this field.
    /// </summary>
    public bool paused;

    public Image volume_icon;
    public Sprite volumeHigh;
    public Sprite volumeMedium;
    public Sprite volumeLow;

    private Vector3 camTempPosition;
    /// <summary>
    /// Screen.sleepTimeout as it was before PlayMovie forced NeverSleep. CloseMovie restores it.
    /// </summary>
    private int deviceSleepTimeout;
    /// <summary>
    /// Video id from PlayMovie, sent as the id field of the watched-time report.
    /// </summary>
    private int videoId;

    /// <summary>
    /// Stored by PlayMovie for LoadVideoThumbnail, so LoadThumbnail relies on PlayMovie having run
    /// first.
    /// </summary>
    private string thumbnailUrl;

    public GameObject videoPlayer;

    public Slider _sliderVolume;

    /// <summary>
    /// Set from the volume slider. ChangeAudioVolume also adjusts it within 0..1.
    /// </summary>
    public float _audioVolume;
    public float _audioFade;

    #region HelperScript_Code

    /// <summary>
    /// Decides which branch PlayPause takes: false pauses and true resumes. ContinueMovie forces it
    /// to true before calling PlayPause, so that call always resumes.
    /// </summary>
    bool VideoInPause = false;

    [SerializeField] private MediaPlayer _thumbnailMediaPlayer;

    // This example requires some UI objects to provide feedback to the user on the playback state
    // The following links those UI objects by inspector
    [SerializeField] private HorizontalSegmentsPrimitive _segmentsSeek;
    [SerializeField] private HorizontalSegmentsPrimitive _segmentsBuffered;
    [SerializeField] private HorizontalSegmentsPrimitive _segmentsProgress;
    [SerializeField] private RectTransform _timelineTip;
    [SerializeField] private RectTransform _canvasTransform;

    /// <summary>
    /// True while the pointer is over the seek slider or a drag is in progress. Update shows and
    /// moves the timeline tip only while it is set.
    /// </summary>
    bool _isHoveringOverTimeline;

    #endregion

    /// <summary>
    /// Appended after each rebuilt line of right-to-left warning text in FlipWarningtext.
    /// </summary>
    protected char LineEnding = '\n';

    void Awake() {
        instance = this;
        loadingHolder.SetActive(false);
        // Camera aspect is width divided by height. Only screens between 2 and 2.2, such as 2340
        // by 1080 at about 2.17, get the warning popup scaled to 85 percent.
        if (Camera.main.aspect >= 2 && Camera.main.aspect <= 2.2f)
            warningPopup.GetComponent<RectTransform>().localScale = new Vector3(0.85f, 0.85f, 0.85f);
    }


    public void Set_fVolume(float val)
    { 

    }

    void OnEnable() {
        // Routes MediaPlayer events through HandleEvent, then wires pointer events on the volume
        // and seek sliders.
        scrMedia.GetComponent<MediaPlayer>().Events.AddListener(HandleEvent);
        CreateVolumeSliderEvents();
        CreateTimelineDragEvents();
    }

    void OnTimeSliderBeginDrag()
    {
        // Pauses first so playback does not run on while the user scrubs, then seeks to the
        // slider's current value.
        if (scrMedia && scrMedia.Control != null) {
            scrMedia.Pause();
            OnTimeSliderDrag();
        }
    }
    void OnTimeSliderDrag()
    {
        if (scrMedia && scrMedia.Control != null) {
            TimeRange range = GetTimelineRange();
            // Maps the 0..1 slider value into the seekable range. With startTime 0, duration
            // 120000 ms and value 0.25, the seek goes to 30000 ms.
            double timeMilliseconds = range.startTime + (videoSlider.value * range.duration);
            scrMedia.Control.Seek(timeMilliseconds);

            // Also marks the timeline as hovered, so Update keeps the tip showing while dragging.
            _isHoveringOverTimeline = true;
        }
    }
    void OnTimeSliderEndDrag() {
        if (scrMedia && scrMedia.Control != null) {
            // Resumes on release whether or not the video was playing before the press.
            // VideoInPause and the timer are left unchanged.
            scrMedia.Play();
        }
    }



    public void CreateTimelineDragEvents() {
        // Reuses an existing EventTrigger on the slider or adds one, then appends five entries.
        // Press pauses and seeks, drag seeks, release plays, and enter and exit toggle the hover
        // flag.
        EventTrigger trigger = videoSlider.gameObject.GetComponent<EventTrigger>();
        if (trigger == null) {
            trigger = videoSlider.gameObject.AddComponent<EventTrigger>();
        }
        if (trigger != null) {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { OnTimeSliderBeginDrag(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.Drag;
            entry.callback.AddListener((data) => { OnTimeSliderDrag(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerUp;
            entry.callback.AddListener((data) => { OnTimeSliderEndDrag(); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            // The event data is cast to PointerEventData because the hover handler reads the
            // current raycast target.
            entry.callback.AddListener((data) => { OnTimelineBeginHover((PointerEventData)data); });
            trigger.triggers.Add(entry);

            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerExit;
            entry.callback.AddListener((data) => { OnTimelineEndHover((PointerEventData)data); });
            trigger.triggers.Add(entry);
        }
    }


    void HandleEvent(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode code) {
        Debug.Log("MediaPlayer " + mp.name + " generated event: " + eventType.ToString());

        // Event types other than the three below are only logged.
        switch (eventType) {
            case MediaPlayerEvent.EventType.Error: {
                    // Tries the backup URL first. The error code is only logged and plays no part
                    // in choosing the action.
                    OnVideoError();
                    Debug.LogError("Error: " + code.ToString());
            }
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                // Runs once the first frame is ready. OnVideoStart hides the loading indicator and
                // starts the watched-time timer.
                OnVideoStart();
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                // A finished video closes through OnEnd, the same CloseMovie path as a manual
                // close except that m_bFinish is set.
                OnEnd();
                break;
        }
    }

    // UI Ref
    private void CreateVolumeSliderEvents() {
        // Nothing is wired when no volume slider is assigned. Otherwise both press and drag copy
        // the slider value straight into the player volume.
        if (_sliderVolume != null) {
            EventTrigger trigger = _sliderVolume.gameObject.GetComponent<EventTrigger>();
            if (trigger == null) {
                trigger = _sliderVolume.gameObject.AddComponent<EventTrigger>();
            }
            if (trigger != null) {
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.Drag;
                entry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(entry);
            }
        }
    }


    // and the handlers called appropriately
    void OnVolumeSliderDrag() {
        // The slider's 0..1 value is used as the volume directly, so 0.4 sets AudioVolume to 0.4.
        _audioVolume = _sliderVolume.value;
        ApplyAudioVolume();
    }

    void ApplyAudioVolume() {
        if (scrMedia) {
            scrMedia.AudioVolume = _audioVolume;
        }
    }

    public void ChangeAudioVolume(float delta)
    {
        if (scrMedia && scrMedia.Control != null)
        {
            // Clamped so repeated steps stay in 0..1: 0.9 plus 0.2 gives 1, and 0.1 minus 0.3
            // gives 0. Only the field changes here; this method does not set the player's
            // AudioVolume.
            _audioVolume = Mathf.Clamp01(_audioVolume + delta);
            UpdateVolumeSlider();
        }
    }

    private void UpdateVolumeSlider() {
    }

    public IEnumerator FadeOutPlayer() {
        // Waits one frame, then makes the player canvas ignore input. Alpha is left as it is.
        yield return null;

        var videoPlayerCanvas = videoPlayer.GetComponent<CanvasGroup>();
        videoPlayerCanvas.interactable = false;
        videoPlayerCanvas.blocksRaycasts = false;
    }

    public IEnumerator FadeInPlayer() {

        if (videoPlayer != null) {
            videoPlayer.SetActive(true);
        }

        var videoPlayerCanvas = videoPlayer.GetComponent<CanvasGroup>();
        videoPlayerCanvas.interactable = true;
        videoPlayerCanvas.blocksRaycasts = true;
        // Steps alpha by 0.2 every 0.05 seconds, so from 0 it reaches about 1 after five steps,
        // roughly a quarter of a second. Starting above 0.99 skips the loop.
        while (videoPlayerCanvas.alpha <= .99) {
            yield return new WaitForSeconds(.05f);
            videoPlayerCanvas.alpha += 0.2f;
        }
    }

    /// <summary>
    /// These take the UnityEngine.Video.VideoPlayer callback signatures and forward to the same
    /// start and end paths as the AVPro events.
    /// </summary>
    void VideoPlayerOnerrorReceived(UnityEngine.Video.VideoPlayer source, string message)
    {
        Debug.Log("Player error! " + message);
    }

    void VideoPlayerOnloopPointReached(UnityEngine.Video.VideoPlayer source)
    {
        OnEnd();
    }

    void VideoPlayerOnstarted(UnityEngine.Video.VideoPlayer source)
    {
        OnVideoStart();
    }

    void OnDisable() {
    }

    public void GoTestVideScene() {
        // Uses the shared loading screen's fade when one exists, otherwise loads the scene
        // directly.
        if (GenericLoading._instance)
            GenericLoading._instance.FadeAndLoad(null, new Color(222f / 255f, 111f / 255f, 45f / 255f), "TestVideo");
        else
            SceneManager.LoadScene("TestVideo");
    }

    void ShowUIObjects(bool show) {
        // Every entry in uiObjects must be assigned. PlayMovie hides them and CloseMovie shows
        // them again.
        for (int i = 0; i < uiObjects.Length; i++)
            uiObjects[i].SetActive(show);
    }

    void OnVideoError() {

        Debug.Log("errorCodeExtra: ");

        // Reopens playback once from the backup URL that PlayMovie stored. Autoplay is on, so no
        // separate Play call is needed.
        if (string.IsNullOrEmpty(backupVideoLink)) {
            // With no backup left, either because none was given or because it was already used,
            // control falls to CantLoadVideo.
            CantLoadVideo();
            return;
        }
        string link = backupVideoLink;
        // Because the link is cleared before reopening, an error from the backup URL ends up at
        // CantLoadVideo and does not reopen the same URL again.
        backupVideoLink = null;
        scrMedia.OpenMedia(new MediaPath(link, MediaPathType.AbsolutePathOrURL), true);

    }

    void OnVideoStart() {
        Debug.Log("You called me my dear god?");
        
        // Watched time starts counting at the first frame, not when PlayMovie was called.
        TimerSingle.Instance.StartTimer();

        // Tweens the player canvas to full opacity over half a second, the reverse of the fade-out
        // in CloseMovie.
        videoPlayer.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
        // Controls shown by PlayMovie hide themselves three seconds after the picture appears.
        HideCtrls();
        loadingHolder.SetActive(false);
    }

    public void DisableHidingCtrls() {
        // Stops every coroutine on this component, not only the hide timer, including a running
        // FadeInPlayer or thumbnail download.
        StopAllCoroutines();
    }

    public void HideCtrls() {
        // Stopping the previous timer first means each call restarts the full three seconds
        // instead of stacking hides.
        if (hideCtrlsRoutine != null)
            StopCoroutine(hideCtrlsRoutine);
        hideCtrlsRoutine = StartCoroutine(HideControls());
    }

    private Coroutine hideCtrlsRoutine;

    IEnumerator HideControls() {
        yield return new WaitForSeconds(3f);
        movieControls.SetActive(false);
    }

    public void StartCasting() {
        movieControls.SetActive(false);
    }

    public void StopCasting() {
        videoObject.GetComponent<Camera>().enabled = true;
    }

    public void PlayMovie(string videoURL, string backupURL, int idOfVideo, string videoTitle, string videoDescription, string thumbnailURL) {

        // The loading indicator stays until OnVideoStart or CloseMovie hides it.
        loadingHolder.SetActive(true);


        // The true argument opens with autoplay, so no separate Play call follows. The backup URL
        // is stored further down for OnVideoError.
        scrMedia.OpenMedia(new MediaPath(videoURL, MediaPathType.AbsolutePathOrURL), true);
      

        videoId = idOfVideo;

        mainCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // The current sleep timeout is saved before it is replaced, so CloseMovie can put it back.
        deviceSleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (CastingUIController.instance != null) {

            // For right-to-left text the title is flipped and the texts are right-aligned. The
            // scroll bar is also moved to the left edge, with the viewport and description offset
            // to make room for it. Left-to-right only sets the text and alignment and leaves the
            // layout as it is.
            if (TextsHolder._instance.RTL == true) {
                CastingUIController.instance.episode_text.text = FlipText.FlipString(videoTitle);
                CastingUIController.instance.series_text.text = "";
                CastingUIController.instance.series_text.alignment = TextAnchor.UpperRight;
                CastingUIController.instance.episode_text.alignment = TextAnchor.UpperRight;
                CastingUIController.instance.description_text.alignment = TextAnchor.UpperRight;

                CastingUIController.instance.scrollBlock.GetComponent<ScrollRect>().verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
                CastingUIController.instance.viewport.offsetMin = new Vector2(22, 0);
                CastingUIController.instance.viewport.offsetMax = new Vector2(0, 0);

                CastingUIController.instance.scrollBar.anchorMin = new Vector2(0, 0);
                CastingUIController.instance.scrollBar.anchorMax = new Vector2(0, 1);
                CastingUIController.instance.scrollBar.pivot = new Vector2(0, 1);
                CastingUIController.instance.scrollBar.anchoredPosition = new Vector2(0, 0);

                CastingUIController.instance.description_text.GetComponent<RectTransform>().offsetMin = new Vector2(6, 0);
                CastingUIController.instance.description_text.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            }
            else {
                CastingUIController.instance.episode_text.text = videoTitle;
                CastingUIController.instance.series_text.text = "";
                CastingUIController.instance.series_text.alignment = TextAnchor.UpperLeft;
                CastingUIController.instance.episode_text.alignment = TextAnchor.UpperLeft;
                CastingUIController.instance.description_text.alignment = TextAnchor.UpperLeft;
            }
            // Forces a layout pass so the description is set against current sizes.
            Canvas.ForceUpdateCanvases();
            CastingUIController.instance.description_text.GetComponent<DescriptionAlignment>().SetText(videoDescription);
            // Clears the previous thumbnail. LoadThumbnail fills it later from the URL stored
            // below.
            CastingUIController.instance.videoTumbnail.texture = null;
        }

        thumbnailUrl = thumbnailURL;


        Debug.Log("trying to play: " + videoURL);

        camTempPosition = transform.position;
        // Moves this camera object to a fixed position. CloseMovie later sets its x and y to 3 and
        // 0.
        transform.position = new Vector3(-100, 0, -10);

        videoTexture.material.mainTexture = texture;

        ShowUIObjects(false);

        // Shows the pause icon because playback starts at once. The time texts and slider start at
        // zero until Update fills them.
        playButtonIcon.sprite = pauseSprite;


        curTimeText.text = "00:00";
        allTimeText.text = "00:00";
        videoSlider.value = 0;

        videoObject.SetActive(true);

        StatsBar.instance.volumeControl.gameObject.SetActive(false);

        movieControls.SetActive(true);

        showControlsButton.SetActive(true);

        // Panning stays off for the whole session, and CloseMovie turns it back on.
        panScript.enabled = false;

        backupVideoLink = backupURL;

        // CheckIfLoaded runs 15 seconds later unless CloseMovie's CancelInvoke stops it first.
        Invoke("CheckIfLoaded", 15f);

        // Turned off again by CloseMovie.
        CheckConnection.instance.CheckConnectionWhileWatchingVideo(true);
    }

    public void LoadThumbnail()
    {
        StartCoroutine(LoadVideoThumbnail());
    }

    IEnumerator LoadVideoThumbnail()
    {
        Debug.Log("thumbnail loaded");
        // The 4 by 4 texture is a placeholder, and LoadImageIntoTexture resizes it to the
        // downloaded image.
        Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        WWW www = new WWW(thumbnailUrl);
        yield return www;
        www.LoadImageIntoTexture(tex);



        // The texture is applied only when the casting UI exists.
        if (CastingUIController.instance != null)
        {
            CastingUIController.instance.videoTumbnail.texture = tex;
        }
    }

    void CheckIfLoaded() {
    }

    void CantLoadVideo() {
    }

    public void CheckForClose() {
        // Ignores a repeat close while the warning is already showing.
        if (warningPopup.activeInHierarchy)
            return;

        // Stops playback and shows the warning, with the score in its text, when the time watched
        // so far earns fewer than one star. Otherwise the movie closes at once. The duration is
        // scaled by 1000 before the comparison, so a duration of 90 becomes 90000.
        if (VideoScoreLogic._instance.GetStars((float)scrMedia.Info.GetDuration() * 1000f, TimerSingle.Instance.GetCurTime()) < 1) {
            scrMedia.Stop();
            // The text is filled before the popup is activated, so it opens with the score already
            // in place.
            FlipWarningtext();
            warningPopup.SetActive(true);
        }
        else {
            CloseMovie();
        }
    }

    void FlipWarningtext() {
        if (TextsHolder._instance.RTL == true) {
            // For right-to-left text the Latin font is swapped for the Assistant face of matching
            // weight, loaded from Resources. Semibold maps to Bold, and any other font maps to
            // Regular.
            switch (warningtext.font.name) {
                case "SourceSansPro-Light":
                    warningtext.font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
                    break;
                case "SourceSansPro-Regular":
                    warningtext.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                    break;
                case "SourceSansPro-Semibold":
                    warningtext.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                    break;
                case "SourceSansPro-Bold":
                    warningtext.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                    break;
                default:
                    warningtext.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                    break;
            }
            var s = TextsHolder._instance.GetTextForKey("crowns_subtitle", false);
            // Replaces the ## placeholder in the localized subtitle with the score for the time
            // watched.
            s = s.Replace("##", VideoScoreLogic._instance.GetScore((float)scrMedia.Info.GetDuration(), TimerSingle.Instance.GetCurTime()).ToString());
            warningtext.text = s;
        }
        else {
            var s = TextsHolder._instance.GetTextForKey("crowns_subtitle", false);
            s = s.Replace("##", VideoScoreLogic._instance.GetScore((float)scrMedia.Info.GetDuration(), TimerSingle.Instance.GetCurTime()).ToString());
            warningtext.text = s;
            // Left-to-right text needs no reflow, so it stops here. The rest of the method runs
            // only for right-to-left text.
            return;
        }


        // Layout is refreshed so the text generator below measures against the current rect.
        Canvas.ForceUpdateCanvases();



        if (TextsHolder._instance.RTL == true) {
            string textValue = warningtext.text;
            // Empty text is left as it is.
            if (string.IsNullOrEmpty(textValue)) {
                return;
            }
            // Lays the text out at the text rect's size so that its line breaks can be read back
            // as start indices.
            warningtext.cachedTextGenerator.Populate(textValue, warningtext.GetGenerationSettings(warningtext.GetComponent<RectTransform>().rect.size));
            // Goes on only when the line list is a List<UILineInfo>.
            if (warningtext.cachedTextGenerator.lines as List<UILineInfo> != null) {
                string newText = "";
                // Cuts out each laid-out line, flips it on its own and rejoins the lines, so the
                // visual breaks stay where the layout put them. For example, lines starting at 0,
                // 12 and 25 in a 30-character text give slices 0..11, 12..24 and a final 25..29.
                for (int i = 0; i < (warningtext.cachedTextGenerator.lines as List<UILineInfo>).Count; i++) {
                    if (i < (warningtext.cachedTextGenerator.lines as List<UILineInfo>).Count - 1) {
                        int start = (warningtext.cachedTextGenerator.lines as List<UILineInfo>)[i].startCharIdx;
                        // The gap between this line's start and the next line's. With lines
                        // starting at 0 and 12, the first slice is 12 characters.
                        int length = (warningtext.cachedTextGenerator.lines as List<UILineInfo>)[i + 1].startCharIdx - (warningtext.cachedTextGenerator.lines as List<UILineInfo>)[i].startCharIdx;

                        String str = textValue.Substring(start, length);
                        str = FlipText.FlipString(str);

                        // After flipping, a trailing space or newline ends up at the front. One or
                        // two such characters are dropped from the front.
                        if (str.Length > 0 && (str[0] == ' ' || str[0] == '\n')) {
                            if (str.Length > 1 && (str[1] == ' ' || str[1] == '\n')) {
                                str = str.Substring(2);
                            }
                            else {
                                str = str.Substring(1);
                            }
                        }

                        newText = newText + str;
                        // Adds a line break only when the slice does not already end in one, so
                        // existing newlines are not doubled.
                        if (newText.Length > 0 && newText[newText.Length - 1] != '\n' && newText[newText.Length - 1] != '\r')
                            newText = newText + LineEnding;
                    }
                    else {
                        // The last line has no following start index, so it takes the rest of the
                        // text.
                        var strFirst = textValue.Substring((warningtext.cachedTextGenerator.lines as List<UILineInfo>)[i].startCharIdx);
                        strFirst = FlipText.FlipString(strFirst);

                        // Trims a leading space or newline in the same way as for the other lines.
                        if (strFirst.Length > 0 && (strFirst[0] == ' ' || strFirst[0] == '\n')) {
                            if (strFirst.Length > 1 && (strFirst[1] == ' ' || strFirst[1] == '\n')) {
                                strFirst = strFirst.Substring(2);
                            }
                            else {
                                strFirst = strFirst.Substring(1);
                            }

                        }

                        newText = newText + strFirst;
                    }
                }

                warningtext.text = newText;
            }
        }
    }

    public void ContinueMovie() {
        // Hides the warning and forces VideoInPause to true, so PlayPause takes its resume branch
        // and restarts both the stopped media and the timer.
        warningPopup.SetActive(false);
        VideoInPause = true;
        PlayPause();
    }

    public void CloseMovie() {

        CheckConnection.instance.CheckConnectionWhileWatchingVideo(false);

        mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        // Cancels the CheckIfLoaded call that PlayMovie scheduled.
        CancelInvoke();

        Screen.sleepTimeout = deviceSleepTimeout;

        // Puts the camera back at x 3, keeping its z, and zooms out to the pan script's maximum
        // size.
        transform.position = new Vector3(3, 0, transform.position.z);
        GetComponent<Camera>().orthographicSize = panScript.Maximum;

        ShowUIObjects(true);

        // Reports the task with the duration scaled by 1000 and 0 as the second value, whether the
        // video finished or was closed early.
        StationTask._instance.TaskFinished((float)scrMedia.Info.GetDuration()*1000f, 0f);

        warningPopup.SetActive(false);

        // Watched time is read, and the timer stopped, before the media stops. The value is logged
        // and also sent to the server below.
        float watchedTime = TimerSingle.Instance.GetTimeAndStopTimer();
        Debug.Log(watchedTime + " watchedTime");
        scrMedia.Stop();
        videoObject.SetActive(false);

        StatsBar.instance.volumeControl.gameObject.SetActive(true);

        movieControls.SetActive(false);

        showControlsButton.SetActive(false);
        panScript.enabled = true;

        raycastScript.playingVideo = false;

        paused = false;
        // This stops every coroutine on the component, so the statistics coroutine must start
        // after it. Starting it earlier would cancel the report.
        DisableHidingCtrls();
        loadingHolder.SetActive(false);

        StartCoroutine(SendWatchedVideoStatistics(watchedTime));

        // Fades the player canvas out over half a second. OnVideoStart fades it back in.
        videoPlayer.GetComponent<CanvasGroup>().DOFade(0, 0.5f);

    }

    public void PlayPause() {

        // Toggles on VideoInPause. Pausing shows the play icon (also on the casting UI when
        // present) and pauses both media and timer. Resuming does the reverse, hides the warning
        // and clears m_bFinish. Either way the auto-hide timer restarts.
        if (!VideoInPause) {
            playButtonIcon.sprite = playSprite;
            if (CastingUIController.instance != null)
                CastingUIController.instance.playBt.sprite = playSprite;
            paused = true;

            VideoInPause = true;
            scrMedia.Pause();

            TimerSingle.Instance.PauseTimer();
        }

        else {
            warningPopup.SetActive(false);
            playButtonIcon.sprite = pauseSprite;
            if (CastingUIController.instance != null)
                CastingUIController.instance.playBt.sprite = pauseSprite;
            paused = false;
            scrMedia.Play();
            VideoInPause = false;
            m_bFinish = false;

            TimerSingle.Instance.ContinueTimer();
        }
        HideCtrls();
    }

    public void PauseMovie() {

        // Pauses only when VideoInPause is false, and leaves that flag unchanged, so PlayPause
        // still treats the video as playing.
        if (!VideoInPause) {
            playButtonIcon.sprite = playSprite;
            if (CastingUIController.instance != null)
                CastingUIController.instance.playBt.sprite = playSprite;
            paused = true;
            scrMedia.Pause();

            TimerSingle.Instance.PauseTimer();
        }
        HideCtrls();
    }

    private void OnEnd() {
        Debug.Log("video ended");
        // Records a natural end before the shared close path runs.
        m_bFinish = true;
        CloseMovie();
    }

    public void ChangeVolume() {
        // Each tap moves one step: 1 to 0.3 (low icon), 0.3 to 0.6 (medium), 0.6 back to 1 (high).
        // The result is then applied to the player.
        if (videoVolume == 1) {
            videoVolume = 0.3f;
            volume_icon.sprite = volumeLow;
        }
        else if (videoVolume == 0.3f) {
            videoVolume = 0.6f;
            volume_icon.sprite = volumeMedium;
        }
        else if (videoVolume == 0.6f) {
            videoVolume = 1f;
            volume_icon.sprite = volumeHigh;
        }
        if (scrMedia)
            scrMedia.AudioVolume = videoVolume;
    }

    public void ShowControls() {
        if (hideCtrlsRoutine != null)
            StopCoroutine(hideCtrlsRoutine);
        // Tapping while the controls are visible hides them at once. Tapping while they are hidden
        // shows them and starts the three-second hide.
        if (movieControls.activeSelf) {
            movieControls.SetActive(false);
        }
        else {
            movieControls.SetActive(true);
            HideCtrls();
        }
    }

    #region HelperScript

    public TimeRange GetTimelineRange() {
        // Without media info this returns a default-constructed TimeRange. Update guards its
        // divisions with duration checks, so the slider then shows 0.
        if (scrMedia.Info != null) {
            return Helper.GetTimelineRange(scrMedia.Info.GetDuration(), scrMedia.Control.GetSeekableTimes());
        }

        return new TimeRange();
    }

    void OnTimelineBeginHover(UnityEngine.EventSystems.PointerEventData eventData) {
        // Hover counts only when the pointer ray actually hits an object.
        if (eventData.pointerCurrentRaycast.gameObject != null) {
            _isHoveringOverTimeline = true;
        }
    }

    void OnTimelineEndHover(UnityEngine.EventSystems.PointerEventData eventData) {
        _isHoveringOverTimeline = false;
    }

    /// <summary>
    /// Redraws the timeline every frame from the range returned by GetTimelineRange. Positions are
    /// the current or buffered time minus range.startTime, divided by range.duration.
    /// </summary>
    void Update() {
        // Get timeline range
        TimeRange range = GetTimelineRange();

        // Handle thumbnail update based on user dragging on timeline
        if (_timelineTip != null) {
            if (_isHoveringOverTimeline) {
                // Map position of cursor to canvas
                Vector2 mousePos;
                // A null camera is what RectTransformUtility expects for a screen-space overlay
                // canvas.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasTransform, Input.mousePosition, null, out mousePos);

                // Move tip to that position
                _segmentsSeek.gameObject.SetActive(true);
                _timelineTip.gameObject.SetActive(true);
                Vector3 refPos = _canvasTransform.TransformPoint(mousePos);
                // Only the tip's x follows the pointer; its y stays as it was.
                _timelineTip.position = new Vector2(refPos.x, _timelineTip.position.y);

                if (UserInteraction.IsUserInputThisFrame()) {
                    // Move thumbnail video to time
                    Bounds timelineBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(videoSlider.GetComponent<RectTransform>());
                    // Turns the pointer's x, relative to the slider bounds, into a 0..1 fraction.
                    // Halfway across a 60000 ms range seeks the thumbnail player to 30000 ms.
                    float percent = Mathf.Clamp01((mousePos.x - timelineBounds.min.x) / timelineBounds.size.x);
                    double seekTimeMilliseconds = percent * range.Duration;

                    if (_thumbnailMediaPlayer != null && _thumbnailMediaPlayer.Control != null) {
                        _thumbnailMediaPlayer.Control.SeekFast(seekTimeMilliseconds);
                    }

                    // Update the timeline tip
                    Text tipText = _timelineTip.GetComponentInChildren<Text>();
                    if (tipText != null) {
                        // Adjust to put into local timeline range
                        seekTimeMilliseconds -= range.startTime;
                        // Clamped to 0..Duration so the label never shows a negative time or one
                        // past the end.
                        seekTimeMilliseconds = System.Math.Max(seekTimeMilliseconds, 0.0);
                        seekTimeMilliseconds = System.Math.Min(seekTimeMilliseconds, range.Duration);

                        // Update label
                        tipText.text = Helper.GetTimeString(seekTimeMilliseconds);
                    }

                    // Update segment highlight
                    if (_segmentsSeek != null) {
                        // Holds two fractions of the range: where playback is now and where the
                        // pointer is, for example 0.2 and 0.5.
                        float[] segments = new float[2];
                        if (range.Duration > 0) {
                            var currentTimePercent = (scrMedia.Control.GetCurrentTime() - range.startTime) / (range.duration);
                            segments[1] = percent;
                            segments[0] = (float)currentTimePercent;
                        }
                        _segmentsSeek.Segments = segments;
                    }
                }
            }
            else {
                _timelineTip.gameObject.SetActive(false);
                _segmentsSeek.gameObject.SetActive(false);
            }
        }

        // Highlight buffered segments on the timeline
        if (_segmentsBuffered) {
            TimeRanges timeRanges = scrMedia.Control.GetBufferedTimes();
            // Write out time ranges
            float[] segments = null;
            // Each buffered range becomes a start and end pair clamped to 0..1. With startTime 0
            // and duration 100000, a range from 20000 to 50000 gives 0.2 and 0.5. With no ranges
            // or a zero duration the array stays null.
            if (timeRanges.Count > 0 && range.duration > 0.0) {
                segments = new float[timeRanges.Count * 2];
                for (int i = 0; i < timeRanges.Count; ++i) {
                    segments[(i * 2) + 0] = Mathf.Max(0f, (float)((timeRanges[i].StartTime - range.startTime) / range.duration));
                    segments[(i * 2) + 1] = Mathf.Min(1f, (float)((timeRanges[i].EndTime - range.startTime) / range.duration));
                }
            }
            _segmentsBuffered.Segments = segments;
        }

        // Highlight played segment
        if (_segmentsProgress) {
            TimeRanges timeRanges = scrMedia.Control.GetBufferedTimes();
            // Only 1 range for now
            float[] segments = null;
            // Builds a single segment from the earliest buffered time to the current time. With
            // nothing buffered it stays null.
            if (timeRanges.Count > 0 && range.Duration > 0.0) {
                segments = new float[2];
                double minTime = (timeRanges.MinTime - range.startTime) / range.duration;
                double maxTime = (scrMedia.Control.GetCurrentTime() - range.startTime) / range.duration;
                segments[0] = Mathf.Max(0f, (float)minTime);
                segments[1] = Mathf.Min(1f, (float)maxTime);
            }
            _segmentsProgress.Segments = segments;
        }

        // Update position of seek bar

        if (videoSlider) {
            // The slider follows the current time every frame, including during drags, where Seek
            // has already moved that time.
            double normTime = 0.0;
            if (range.duration > 0.0) {
                normTime = (scrMedia.Control.GetCurrentTime() - range.startTime) / range.duration;
            }
            videoSlider.value = Mathf.Clamp01((float)normTime);
        }

        if (curTimeText != null) {
            // Overwrites the 00:00 set by PlayMovie with a current / total label.
            string current = Helper.GetTimeString(scrMedia.Control.GetCurrentTime() - range.startTime);
            string duration = Helper.GetTimeString(range.duration);
            curTimeText.text = string.Format("{0} / {1}", current, duration);
        }
    }
    #endregion

    /// <summary>
    /// Formats milliseconds as minutes and seconds. For example, 125000 is 125 seconds, which gives
    /// 02 and 05, shown as 02:05. Minutes are not capped at 59.
    /// </summary>
    private string getFormatTime(double milisecValue) {
        var totalSeconds = milisecValue / 1000;
        string minutes = Math.Floor(totalSeconds / 60).ToString("00");
        string seconds = Math.Floor(totalSeconds % 60).ToString("00");

        return minutes + ":" + seconds;
    }

    IEnumerator SendWatchedVideoStatistics(float watchedTime)
    {

        // Posts the child id, a fixed type, the video id and the watched time as form fields.
        WWWForm form = new WWWForm();

        form.AddField("id_child", ChildData.childId);
        form.AddField("type", "path");
        form.AddField("id", videoId);
        form.AddField("time", watchedTime.ToString());  
      

        Dictionary<string, string> headers = form.headers;

        // Adds two header pairs from ServerData to the form's header dictionary. Dictionary.Add
        // throws if either key is already present.
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] data = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendWatchedVideo, data, headers);
        yield return www;
        Debug.Log(www.text);
        if (string.IsNullOrEmpty(www.text)) {
            Debug.Log("[SendWatchedVideoStatistics] error");            
        }

        else {
            Debug.Log("[SendWatchedVideoStatistics] www text:" + www.text);
            if (www.error != null) {
                Debug.Log("[SendWatchedVideoStatistics] error");
            }

            else {
                VerifySuccess verifySuccess = JsonUtility.FromJson<VerifySuccess>(www.text);
                if (!verifySuccess.success) {


                    if (verifySuccess.message == "user blocked") {
                        AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                    }

                    Debug.Log("[SendWatchedVideoStatistics] not success");
                }
                else {



                    Debug.Log("[SendWatchedVideoStatistics] success");

                }
            }
        }





    }




}
