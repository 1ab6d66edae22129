/*
 * Runs the playback screen for one video at a time. BuildVideoPlayer fills in the titles,
 * thumbnail and cast panel, SetBodySize waits for layout and then calls PlayMovie with the first
 * non-empty link, and CloseVideoPlayer takes the screen down and reports the watch time to the
 * server and to UserReports. The shared index counts videos played in a row; once OnVideoStart
 * finds it at or above MaxMoveToSee, which is fetched in Awake, playback pauses and a prompt
 * closes the player unless YesImStillWatching is pressed within eight seconds. The videoEnd flag
 * links OnEnd to CloseOnEnd, which closes the player about five seconds after the end unless a
 * control call clears the flag.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VideoPlayer : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no player is alive.
    /// </summary>
    public static VideoPlayer instance;

    public MeshRenderer videoTexture;
    public Texture2D texture;
    public GameObject loadingHolder;
    public GameObject loadingHolderLudi;

    /// <summary>
    /// Set by OnEnd and never cleared in this class.
    /// </summary>
    public bool m_bFinish = false;
    public bool paused;
    public Text curTimeText;
    public Text allTimeText;
    public Image playButtonIcon;
    public Sprite pauseSprite;
    public Sprite playSprite;

    public GameObject showControlsButton;
    public GameObject movieControls;
    public GameObject thumbnail;
    public RawImage thumbnail_img;
    public GameObject videoPlayer;
    public GameObject videoHolder;


    public GameObject scrollVertical;

    public ScrollRect scroll;
    public RectTransform scrollBar;
    public RectTransform viewport;
    public RectTransform body;
    public RectTransform descriptionCon;
    public Text description;
    public Text videoName;
    public Text episodeName;
    public Text lengh;
    public Slider progressBar;


    /// <summary>
    /// Keeps the alternative link passed to BuildVideoPlayer for the current video.
    /// </summary>
    private string backup_link;
    /// <summary>
    /// Holds the screen sleep timeout that PlayMovie finds on entry, so CloseVideoPlayer can put it
    /// back after playback forces NeverSleep.
    /// </summary>
    protected int deviceSleepTimeout;
    protected int videoId;
    /// <summary>
    /// Set together with isRecommended by SetReports; SendReports reads both when the player
    /// closes.
    /// </summary>
    protected bool isPromoted;
    public bool isRecommended;

    /// <summary>
    /// When true, CloseVideoPlayer clears it and shows the connection popup once.
    /// </summary>
    public bool needRestoreConnection;

    /// <summary>
    /// True from OnEnd until a control call clears it; CloseOnEnd keeps waiting only while it stays
    /// true.
    /// </summary>
    public bool videoEnd;

    public Image topCorner;
    public GameObject noCast_backImage;
    public GameObject cast_button;

    public Transform videoLodaer;
    public Transform videoLodaerLuda;
    public Transform videoLodaerSolrevex;

    /// <summary>
    /// Count of videos played in a row; it is compared with MaxMoveToSee and reset to 0 by
    /// YesImStillWatching and FillBar.
    /// </summary>
    public int index;
    /// <summary>
    /// Filled from the server's kids_limit by getChildCount. Until that reply arrives, or when it
    /// fails, the scene's value holds.
    /// </summary>
    public int MaxMoveToSee;


    public LanguageData languageData;
    public LanguageDataSingleton languageDataSingleton;
    public DownloadsScene_Logic tamp;

    private Language language
    {
        get { return languageData._language; }
    }

    public virtual void Awake()
    {
        // The static handle is replaced by whichever player wakes last.
        instance = this;
        languageDataSingleton = FindObjectOfType<LanguageDataSingleton>();
        
        // The kids limit is fetched in the background, so a video started before the reply arrives
        // is checked against the scene's MaxMoveToSee.
        StartCoroutine(getChildCount());

        // Only the three title and description texts get their fonts swapped for right-to-left
        // layouts.
        if (TextsHolder._instance.RTL)
        {
            SetFont(description);
            SetFont(videoName);
            SetFont(episodeName);
        }
    }

    /// <summary>
    /// Maps each source font name to an RTL font by name: Semibold and Bold both become
    /// Assistant-Bold, and any name not listed falls back to Assistant-Regular.
    /// </summary>
    private void SetFont(Text textComponent)
    {
        switch (textComponent.font.name)
        {
            case "SourceSansPro-Light":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
                break;
            case "SourceSansPro-Regular":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;
            case "SourceSansPro-Semibold":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                break;
            case "SourceSansPro-Bold":
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                break;
            default:
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;
        }
    }
    
    public virtual void OnDestroy()
    {
        instance = null;
    }

    protected virtual void OnEnable()
    {
    }

    void OnDisable()
    {
    }


    /// <summary>
    /// Starts the watch timer that CloseVideoPlayer reads, and hides the loader. With no loader
    /// assigned it returns early, so the MaxMoveToSee check runs only when a loader exists.
    /// </summary>
    void OnVideoStart()
    {
        TimerSingle.Instance.StartTimer();
        HideCtrls();
        if (videoLodaer == null)
        {
            return;
        }
        videoLodaer.gameObject.SetActive(false);
        
        // Example: with MaxMoveToSee 3 and index 3, the video pauses 0.2 s after it starts and the
        // prompt appears.
        if (index >= MaxMoveToSee)
        {
            StartCoroutine(Stop());
            
        }
    }

    /// <summary>
    /// The short wait lets playback actually begin before the prompt is shown and PlayPause toggles
    /// it to paused.
    /// </summary>
    IEnumerator Stop()
    {
        yield return new WaitForSeconds(0.2f);
            StartCoroutine(AreYouStillWatching());
            PlayPause();
    }

    void OnVideoError()
    {
        Debug.Log("errorCode:");
        Debug.Log("errorCodeExtra:");
    }

    /// <summary>
    /// Posts method=list with the parent id and the two server headers, then reads kids_limit from
    /// the JSON reply into MaxMoveToSee.
    /// </summary>
    public virtual IEnumerator getChildCount()
    {
        var form = new WWWForm();
        form.AddField("method", "list");
        form.AddField("parent_id", UserData.userId);
        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] body = form.data;

        WWW www =
            new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, body,
                headers);
        yield return www;

        // A failed or empty reply keeps the limit the player already has.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoPlayer] getChildCount error");
            yield break;
        }

        var resultDataClass = JsonUtility.FromJson<GetChildMax>(www.text);
        MaxMoveToSee = resultDataClass.kids_limit;
        Debug.Log(resultDataClass.kids_limit.ToString() + " come on work");
    }

    public void SetReports(bool _isRecommended, bool _isPromoted)
    {
        isPromoted = _isPromoted;
        isRecommended = _isRecommended;
    }

    /// <summary>
    /// Source address used only by SaveAndDownload.
    /// </summary>
    string url = "https://player.vimeo.com/external/000000000.sd.mp4?s=YOUR_SIGNATURE&profile_id=165";
    /// <summary>
    /// Relative to Application.persistentDataPath; the file is written with no extension, and
    /// RenameVideo adds ".mp4".
    /// </summary>
    string saveTo = "/VideoTest";

    /// <summary>
    /// Resets the progress and time display, sets up the cast button from the "chromecast"
    /// preference, shows the thumbnail and texts, then hands the links to SetBodySize, which starts
    /// playback after a short layout wait.
    /// </summary>
    public virtual void BuildVideoPlayer(int _videoId, string _videoUrl, string _alternative_videoUrl,
        string _description, string _videoName, string _episodeName, string _lengh, Texture _sprite,
        bool isOnDrive = false)
    {
        // Pausing the CanvasGroup tweens first stops a fade-out still running from
        // CloseVideoPlayer from fighting the fade-in below.
        videoPlayer.GetComponent<CanvasGroup>().DOPause();

        movieControls.GetComponent<CanvasGroup>().alpha = 1;

        videoHolder.SetActive(true);
        videoPlayer.SetActive(true);
        progressBar.value = 0;
        curTimeText.text = "00:00";
        allTimeText.text = "00:00";
        backup_link = _alternative_videoUrl;

        // Only the exact value "off" hides the cast controls; any other value, including a missing
        // key, shows them.
        if (PlayerPrefs.GetString("chromecast") == "off")
        {
            topCorner.enabled = false;
            noCast_backImage.SetActive(true);
            cast_button.SetActive(false);
        }
        else
        {
            topCorner.enabled = true;
            noCast_backImage.SetActive(false);
            cast_button.SetActive(true);
        }
        
        if (_sprite != null)
        {
            Debug.Log(_sprite);
            thumbnail.SetActive(true);
            Debug.Log(thumbnail_img.name);
            thumbnail_img.texture = _sprite;
            loadingHolder.SetActive(false);
            if (loadingHolderLudi != null && TextsHolder._instance.FrenchVersion)
            {
                loadingHolderLudi.SetActive(false);
            }

            // Crops the thumbnail to a centred 16:9 window. For a 2:1 image, uvwidth = 1.778 / 2 =
            // 0.889 and uvfracture = (1 - 0.889) / 2 = 0.056, so about 5.6% is cut from each side;
            // a 16:9 image gives the full rect (0, 0, 1, 1).
            float previewaspect = 16.0f / 9.0f;
            float imageaspect = 1.0f * _sprite.width / _sprite.height;
            float uvwidth = previewaspect / imageaspect;
            float uvfracture = (1.0f - uvwidth) * 0.5f;

            thumbnail_img.uvRect = new Rect(uvfracture, 0, uvwidth, 1);
            if (CastingUIController.instance != null)
            {
                CastingUIController.instance.videoTumbnail.texture = _sprite;
                CastingUIController.instance.videoTumbnail.uvRect = new Rect(uvfracture, 0, uvwidth, 1);
            }

            
            
        }

        videoId = _videoId;
        videoPlayer.GetComponent<CanvasGroup>().DOFade(1, 0.5f);


        description.GetComponent<DescriptionAlignment>().SetText(_description);
        videoName.text = _episodeName;
        episodeName.text = _videoName;

        lengh.text = _lengh;


        


        // The cast panel mirrors the same texts; the RTL branch also moves its scrollbar to the
        // left edge and right-aligns the texts.
        if (CastingUIController.instance != null)
        {
            if (TextsHolder._instance.RTL)
            {
                CastingUIController.instance.episode_text.text = _episodeName;
                CastingUIController.instance.series_text.text = _videoName;
                CastingUIController.instance.series_text.alignment = TextAnchor.UpperRight;
                CastingUIController.instance.episode_text.alignment = TextAnchor.UpperRight;
                CastingUIController.instance.description_text.alignment = TextAnchor.UpperRight;


                CastingUIController.instance.scrollBlock.GetComponent<ScrollRect>().verticalScrollbarVisibility =
                    ScrollRect.ScrollbarVisibility.AutoHide;

                CastingUIController.instance.viewport.offsetMin = new Vector2(22, 0);
                CastingUIController.instance.viewport.offsetMax = new Vector2(0, 0);

                CastingUIController.instance.scrollBar.anchorMin = new Vector2(0, 0);
                CastingUIController.instance.scrollBar.anchorMax = new Vector2(0, 1);

                CastingUIController.instance.scrollBar.pivot = new Vector2(0, 1);
                CastingUIController.instance.scrollBar.anchoredPosition = new Vector2(0, 0f);

                CastingUIController.instance.description_text.GetComponent<RectTransform>().offsetMin =
                    new Vector2(6, 0);
                CastingUIController.instance.description_text.GetComponent<RectTransform>().offsetMax =
                    new Vector2(0, 0);
            }
            else
            {
                CastingUIController.instance.episode_text.text = _episodeName;
                CastingUIController.instance.series_text.text = _videoName;
                CastingUIController.instance.series_text.alignment = TextAnchor.UpperLeft;
                CastingUIController.instance.episode_text.alignment = TextAnchor.UpperLeft;
                CastingUIController.instance.description_text.alignment = TextAnchor.UpperLeft;
            }

            // Forcing a canvas update before SetText lets DescriptionAlignment measure the panel
            // at its new layout.
            Canvas.ForceUpdateCanvases();
            CastingUIController.instance.description_text.GetComponent<DescriptionAlignment>()
                .SetText(_description);
        }

        StartCoroutine(SetBodySize(_videoUrl, _alternative_videoUrl, _description));



        // Videos stored on the drive skip the connection watch that CloseVideoPlayer later turns
        // off.
        if (!isOnDrive)
        {
            CheckConnection.instance.CheckConnectionWhileWatchingVideo(true);
        }
    }

    /// <summary>
    /// On screens with an aspect of 1.5 or more the body is set 1055 units tall. Waiting for end of
    /// frame plus 0.1 s lets layout settle before the scrollVertical state is read.
    /// </summary>
    public virtual IEnumerator SetBodySize(string _videoUrl1, string _videoUrl2, string text)
    {
        if (Camera.main.aspect >= 1.5f)
        {
            body.sizeDelta = new Vector2(body.rect.width, 1055);
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.100f);

        if (!scrollVertical.activeSelf)
        {
            scroll.vertical = false;
        }
        else
        {
            scroll.vertical = true;
        }


        // The main link wins; the alternative is used only when the main one is empty, and nothing
        // plays when both are empty.
        if (_videoUrl1 != string.Empty)
        {
            PlayMovie(_videoUrl1);
        }
        else if (_videoUrl2 != string.Empty)
        {
            PlayMovie(_videoUrl2);
        }
    }


    /// <summary>
    /// Restores the sleep timeout saved by PlayMovie and cancels every pending Invoke, including
    /// CheckIfLoaded. It then fades the player out and only deactivates it when the fade completes,
    /// then sends the watched time.
    /// </summary>
    public virtual void CloseVideoPlayer()
    {
        thumbnail.SetActive(true);
        videoEnd = false;
        paused = false;
        CheckConnection.instance.CheckConnectionWhileWatchingVideo(false);

        if (StatsBar.instance)
        {
            StatsBar.instance.ShowStatsBar();
        }

        Screen.sleepTimeout = deviceSleepTimeout;

        CancelInvoke();

        videoPlayer.GetComponent<CanvasGroup>().DOPause();
        StopVideo();
        // While looping is on, the loading holders are left hidden.
        if (!loopIsActive)
        {
            loadingHolder.SetActive(true);
            if (loadingHolderLudi != null && TextsHolder._instance.FrenchVersion)
            {
                loadingHolderLudi.SetActive(true);
            }
        }
        videoHolder.SetActive(false);

        videoPlayer.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
        {
            videoPlayer.SetActive(false);
            progressBar.value = 0;
            videoTexture.material.mainTexture = texture;
        });

        // The seconds are truncated by the int casts, so 12.9 s is reported as 12.
        float timeWatched = TimerSingle.Instance.GetTimeAndStopTimer();

        StartCoroutine(SendWatchedVideo((int) timeWatched));
        SendReports((int) timeWatched);

        if (needRestoreConnection)
        {
            needRestoreConnection = false;
            AlertsSingleton._instance.connectionEstablished_button.SetActive(false);
            // needRestoreConnection was cleared on the line above, so the popup is always called
            // with false.
            AlertsSingleton._instance.ConnectionEstablished_PopUp_Show(needRestoreConnection);
        }
    }

    /// <summary>
    /// The recommended and promoted checks are independent, so one close can send both reports.
    /// Only SongScene and VideoScene send anything.
    /// </summary>
    void SendReports(int time)
    {
        if (SceneManager.GetActiveScene().name == "SongScene")
        {
            if (isRecommended)
            {
                UserReports.instance.SendClick_Recommended_Songs(videoId.ToString(), time);
            }
        }
        else if (SceneManager.GetActiveScene().name == "VideoScene")
        {
            if (isRecommended)
            {
                UserReports.instance.SendClick_Recommended_Shows(videoId.ToString(), time);
            }
        }

        if (SceneManager.GetActiveScene().name == "SongScene")
        {
            if (isPromoted)
            {
                UserReports.instance.SendClick_Promoted_Songs(videoId.ToString(), time);
            }
        }
        else if (SceneManager.GetActiveScene().name == "VideoScene")
        {
            if (isPromoted)
            {
                UserReports.instance.SendClick_Promoted_Shows(videoId.ToString(), time);
            }
        }
    }

    /// <summary>
    /// Posts the child id, video id and whole seconds watched, with type=song added only in
    /// SongScene or AlbumScene. A network failure triggers a connection check, and a "user blocked"
    /// reply shows the block message.
    /// </summary>
    IEnumerator SendWatchedVideo(int time)
    {
        var form = new WWWForm();
        form.AddField("id_child", ChildData.childId);
        form.AddField("id", videoId);
        form.AddField("time", time);

        Debug.Log("TIME IS:  " + time.ToString());

        if (SceneManager.GetActiveScene().name == "SongScene" ||
            SceneManager.GetActiveScene().name == "AlbumScene")
        {
            form.AddField("type", "song");
        }

        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] body = form.data;

        WWW www =
            new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendWatchedVideo, body,
                headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("SendWatchedVideo error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            var resultDataClass = JsonUtility.FromJson<SolrevexAuth>(www.text);
            if (!resultDataClass.success)
            {
                if (resultDataClass.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(
                        TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }

                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
            }
        }
    }

    #region VIDEO_HANDLER

    /// <summary>
    /// Cleared by the series DoNextLevel while it switches videos, so repeated next presses are
    /// ignored until the new video is started.
    /// </summary>
    protected bool canBePress = true;

    public virtual void DisableHidingCtrls()
    {
        videoEnd = false;
    }

    /// <summary>
    /// Clearing videoEnd here means any control action during the end countdown stops CloseOnEnd
    /// from closing the player.
    /// </summary>
    public virtual void HideCtrls()
    {
        videoEnd = false;
        StartCoroutine(HideControls());
    }

    IEnumerator HideControls()
    {
        yield return new WaitForSeconds(3f);
    }

    /// <summary>
    /// Shows the loader only when no DownloadsScene_Logic exists, using the Luda loader for French
    /// and the Solrevex loader otherwise. It then keeps the screen awake and schedules
    /// CheckIfLoaded after 10 s; CloseVideoPlayer's CancelInvoke removes that call.
    /// </summary>
    public virtual void PlayMovie(string videoLink)
    {
        tamp = FindObjectOfType<DownloadsScene_Logic>();
        if (videoLodaer != null && tamp == null)
        {
            if (languageDataSingleton.language != Language.french)
            {
                videoLodaer.gameObject.SetActive(true);
                videoLodaerSolrevex.gameObject.SetActive(true);
                videoLodaerLuda.gameObject.SetActive(false);
            }
            else
            {
                videoLodaer.gameObject.SetActive(true);
                videoLodaerLuda.gameObject.SetActive(true);
                videoLodaerSolrevex.gameObject.SetActive(false);
            }
        }

        deviceSleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        playButtonIcon.sprite = pauseSprite;

        movieControls.SetActive(true);
        showControlsButton.SetActive(true);

        HideCtrls();
        Invoke("CheckIfLoaded", 10);
    }

    void CheckIfLoaded()
    {
    }

    protected virtual void CantLoadVideo()
    {
    }

    public virtual void PlayPause()
    {
        HideCtrls();
    }

    public virtual void PauseMovie()
    {
        HideCtrls();
    }

    public virtual void StopVideo()
    {
    }

    /// <summary>
    /// When true, OnEnd does not schedule CloseOnEnd and CloseVideoPlayer leaves the loading
    /// holders hidden.
    /// </summary>
    [HeaderAttribute("loopElamnet")] protected bool loopIsActive = false;
    public GameObject loopActiveSprite;
    public GameObject loopNotActiveSprite;

    /// <summary>
    /// After turning looping off, loopActiveSprite is shown; after turning it on,
    /// loopNotActiveSprite is shown.
    /// </summary>
    public virtual void SetLoopActive()
    {
        loopIsActive = !loopIsActive;

        if (!loopIsActive)
        {
            loopNotActiveSprite.SetActive(false);
            loopActiveSprite.SetActive(true);
        }

        if (loopIsActive)
        {
            loopActiveSprite.SetActive(false);
            loopNotActiveSprite.SetActive(true);
        }
    }

    #endregion 

    public virtual void PreVideo()
    {
        
    }
    
    
    /// <summary>
    /// The parameter is incremented before it is used, so a call with 2 plays videosToDownload[3].
    /// The player is closed and 0.1 s passes before the next entry starts.
    /// </summary>
    protected virtual IEnumerator DoNextLevel(SeriesSceneLogic seriesSceneLogic, int index)
    {
        canBePress = false; 
        
        index++;
        StopVideo();
        CloseVideoPlayer();
        yield return new WaitForSeconds(0.1f);
      
       seriesSceneLogic.videosToDownload[index].PlayVideo();
       canBePress = true;
        yield return new WaitForSeconds(0.2f);
        if (index >= 1 && AraYouStillWatchingScreen != null)
        {
            index = 0;
        }
      
    }
    
    protected virtual IEnumerator Next()
    {
        yield return null;
    }

    [ContextMenu("next")]
    public virtual void NextVideo()
    {
        StopVideo();
        CloseVideoPlayer();
      StartCoroutine(Next());
    }

    public GameObject AraYouStillWatchingScreen;

    /// <summary>
    /// Setting yes lets the running FillBar end without closing the player.
    /// </summary>
    public virtual void YesImStillWatching()
    {
        index = 0;
        PlayPause();
        AraYouStillWatchingScreen.SetActive(false);
        yes = true;
    }

    /// <summary>
    /// Read by FillBar once its eight seconds run out; AreYouStillWatching sets it to false when
    /// the prompt opens.
    /// </summary>
    protected bool yes;
    public float timer = 0f;
    public Image bar;

    /// <summary>
    /// Fills the bar over eight seconds using frame time; at 4 s fillAmount is 0.5. It then resets
    /// timer and index and closes the player unless yes was set meanwhile.
    /// </summary>
    public virtual IEnumerator FillBar()
    {
        while (timer < 8)
        {
            timer += Time.deltaTime;
            bar.fillAmount = timer / 8;

            yield return null;
        }

        timer = 0f;
        index = 0;

        if (yes == true)
        {
            yield break;
        }
        else
        {
            AraYouStillWatchingScreen.SetActive(false);
            CloseVideoPlayer();
            
        }
    }

    /// <summary>
    /// Shows the prompt and starts the countdown only when index has reached MaxMoveToSee and a
    /// prompt screen is assigned.
    /// </summary>
    protected virtual IEnumerator AreYouStillWatching()
    {
        
       if (index >= MaxMoveToSee)
       {
           if (AraYouStillWatchingScreen != null)
           {
               AraYouStillWatchingScreen.SetActive(true);
               StartCoroutine(FillBar());
               yes = false;
           }

           yield return new WaitUntil(() => { return true; });
       } 
    }


    /// <summary>
    /// Resets the progress display and shows the play icon; unless looping is on, the automatic
    /// close is started.
    /// </summary>
    public virtual void OnEnd()
    {
        videoEnd = true;
        m_bFinish = true;

        progressBar.value = 0;
        curTimeText.text = "00:00";
        playButtonIcon.sprite = playSprite;
        if (!loopIsActive)
        {
            StartCoroutine(CloseOnEnd());
        }
    }

    /// <summary>
    /// Checks every 0.25 s. The player closes on the 21st check (5.25 s) if videoEnd is still true;
    /// if videoEnd goes false earlier, the loop exits without closing.
    /// </summary>
    protected IEnumerator CloseOnEnd()
    {
        float timeTillClose = 0f;
        do
        {
            yield return new WaitForSeconds(0.25f);
            timeTillClose += 0.25f;
            if (timeTillClose > 5f)
            {
                CloseVideoPlayer();
                break;
            }
        } while (videoEnd);
    }


    /// <summary>
    /// Fades the controls out if they are visible or in if they are hidden. DOPause first halts any
    /// fade in progress so the two do not overlap.
    /// </summary>
    public void ShowControls()
    {
        videoEnd = false;
        CanvasGroup closeButton = movieControls.GetComponent<CanvasGroup>();
        closeButton.DOPause();
        if (movieControls.activeSelf)
        {
            closeButton.DOFade(0, 0.5f).OnComplete(() => { movieControls.SetActive(false); });
        }
        else
        {
            movieControls.SetActive(true);
            closeButton.DOFade(1, 0.5f);
        }

        HideCtrls();
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Converts milliseconds to mm:ss, so 125000 gives "02:05". Minutes are not wrapped, so 100
    /// minutes show as "100".
    /// </summary>
    string getFormatTime(float milisecValue)
    {
        float second = milisecValue / 1000;

        string minute_string = Mathf.Floor(second / 60).ToString("00");
        string second_string = Mathf.Floor(second % 60).ToString("00");

        return minute_string + ":" + second_string;
    }


    public void TestSaveAndRename()
    {
        StartCoroutine(SaveAndDownload());
    }

    /// <summary>
    /// Downloads the whole file into memory and writes it to persistentDataPath plus saveTo;
    /// RenameVideo expects this file to exist first.
    /// </summary>
    IEnumerator SaveAndDownload()
    {
        Debug.Log("downloading started");
        var www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("[TestVideo] www error" + www.error);
        }
        else
        {
            var bytes = www.bytes;
            var path = Application.persistentDataPath + saveTo;

            Debug.Log("Saved to: " + path);

            File.WriteAllBytes(path, bytes);

            Debug.Log("saved");
        }
    }

    /// <summary>
    /// File.Move throws if the source is missing or a file with the ".mp4" name already exists.
    /// </summary>
    public void RenameVideo()
    {
        File.Move(Application.persistentDataPath + saveTo,
            Application.persistentDataPath + saveTo + ".mp4");

        Debug.Log("Renamed at: " + Application.persistentDataPath + saveTo + ".mp4");
    }
}
