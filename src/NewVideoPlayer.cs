/*
 * Plays a video through an AVPro Video MediaPlayer and drives the player UI around it.
 * BuildVideoPlayer is the entry point. It starts SetVideo through PlayVideo, shows and fades in
 * the player, fills the text fields, and crops the thumbnail to 16:9. SetVideo opens the URL on
 * the main player and on the first MediaPlayerUI's thumbnail player, and when a thumbnail is given
 * it waits for playback before hiding the loading holders. HandleEvent, registered in Awake,
 * handles player events: starting each MediaPlayerUI on the first frame, hiding the thumbnail on
 * start, and advancing AvVideoPlayer when playback finishes.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using RenderHeads.Media.AVProVideo;
using RenderHeads.Media.AVProVideo.Demos;

public class NewVideoPlayer : MonoBehaviour
{
    public string pathForTesting;

    public GameObject loadingHolder;
    public GameObject loadingHolderAltavia;

    public Text curTimeText;
    public Text allTimeText;

    public GameObject thumbnail;
    public RawImage thumbnail_img;
    public RawImage thumbnailFull_img;

    public GameObject videoPlayer;
    public GameObject videoHolder;
    public Text description;
    public Text videoName;
    public Text episodeName;
    public Text lengh;

    public Slider progressBar;

    string backup_link;
    int deviceSleepTimeout;
    int videoId;
    bool isPromoted, isRecommended;
    public Transform videoLodaer;
    private Language language { get { return languageData._language; } }
    public LanguageData languageData;
    public LanguageDataSingleton languageDataSingleton;

    /// <summary>
    /// Set only if empty, so the first instance to wake stays reachable here and later ones do not
    /// replace it.
    /// </summary>
    public static NewVideoPlayer instance;

    public MediaPlayer mediaPlayer;
    [SerializeField]
    private RenderHeads.Media.AVProVideo.Demos.MediaPlayerUI[] mediaPlayerUI;

    /// <summary>
    /// Invoked from HandleEvent after this class's own start and end handling.
    /// </summary>
    public System.Action onVideoStart;
    public System.Action onVideoEnd;

    private string url = "https://player.vimeo.com/external/197248629.sd.mp4?s=YOUR_SIGNATURE&profile_id=165";
    private string saveTo = "/VideoTest";

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }


        mediaPlayerUI = FindObjectsOfType<RenderHeads.Media.AVProVideo.Demos.MediaPlayerUI>();
        mediaPlayer.Events.AddListener(HandleEvent);

    }


    /// <summary>
    /// Logs every event, and logs an error code on Error. Each event type reaches at most one of
    /// the branches below.
    /// </summary>
    void HandleEvent(MediaPlayer mp, MediaPlayerEvent.EventType eventType, ErrorCode code)
    {
        Debug.Log("MediaPlayer " + mp.name + " generated event: " + eventType.ToString());
        if (eventType == MediaPlayerEvent.EventType.Error)
            Debug.LogError("Error: " + code.ToString());


        if (eventType == MediaPlayerEvent.EventType.FirstFrameReady)
        {
            foreach (MediaPlayerUI item in mediaPlayerUI)
            {
                item.OnVideoStart();
            }
        }

        if (eventType == MediaPlayerEvent.EventType.Started)
        {
            OnVideoStart();
            onVideoStart?.Invoke();
        }

        if (eventType == MediaPlayerEvent.EventType.FinishedPlaying)
        {
            // An AvVideoPlayer must be found in the scene when playback finishes.
            FindObjectOfType<AvVideoPlayer>().NextVideo();
            onVideoEnd?.Invoke();
        }


    }


    /// <summary>
    /// Starts the timer and hides both thumbnails. videoLodaer is optional and is skipped when
    /// unassigned.
    /// </summary>
    private void OnVideoStart()
    {
        TimerSingle.Instance.StartTimer();
        thumbnail.SetActive(false);
        thumbnailFull_img.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        if (videoLodaer == null) return;
        videoLodaer.gameObject.SetActive(false);
    }

    [ContextMenu("OpenVideoPlayer")]
    public void OpenVideoPlayer()
    {

        // BuildVideoPlayer calls this after PlayVideo, and by then SetVideo has already run up to
        // its first yield and called OpenMedia.
        mediaPlayer.Stop();

        StartCoroutine(FadeInPlayer());

    }

    /// <summary>
    /// Raises alpha by 0.2 every 0.05 seconds, so from 0 it reaches full opacity in about five
    /// steps, roughly a quarter of a second. If alpha is already at 1 the loop is skipped.
    /// </summary>
    public IEnumerator FadeInPlayer()
    {
        thumbnail.SetActive(true);
        thumbnailFull_img.gameObject.GetComponent<CanvasGroup>().alpha = 1;
        CanvasGroup videoPlayerCanvas = videoPlayer.GetComponent<CanvasGroup>();
        videoPlayerCanvas.interactable = true;
        videoPlayerCanvas.blocksRaycasts = true;

        while (videoPlayerCanvas.alpha < 1)
        {
            yield return new WaitForSeconds(0.05f);
            videoPlayerCanvas.alpha += 0.2f;
        }
    }

    /// <summary>
    /// The thumbnail, loading-holder and text assignments here run synchronously, while SetVideo
    /// may still be waiting for playback.
    /// </summary>
    public void BuildVideoPlayer(int _videoId, string _videoUrl, string _alternative_videoUrl, string _description, string _videoName, string _episodeName, string _lengh, Texture _sprite, bool isOnDrive = false)
    {
        if (StatsBar.instance)
            StatsBar.instance.HideStatsBar();

        PlayVideo(_videoId, _videoUrl, _alternative_videoUrl, _description, _videoName, _episodeName, _lengh, _sprite, isOnDrive);

        videoHolder.SetActive(true);
        videoPlayer.SetActive(true);
        OpenVideoPlayer();

        progressBar.value = 0f;

        backup_link = _alternative_videoUrl;

        if (_sprite != null)
        {
            Debug.Log(_sprite);
            Debug.Log(thumbnail_img.name);
            thumbnail.SetActive(true);
            thumbnailFull_img.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            thumbnail_img.texture = _sprite;
            thumbnailFull_img.texture = _sprite;
            if (loadingHolder != null)
            {
                loadingHolder.SetActive(false);
            }

            if (loadingHolderAltavia != null && TextsHolder._instance.FrenchVersion)
            {
                loadingHolderAltavia.SetActive(false);
            }


            // Crops the thumbnail horizontally to 16:9. Example: a 1920x960 texture gives
            // cur_ratio 2, k about 0.889 and x about 0.056, so the central 88.9 percent is shown.
            // A 16:9 texture gives k 1 and x 0.
            float ratio = 16f / 9f;
            float cur_ratio = (1f * _sprite.width / _sprite.height);
            float k = ratio / cur_ratio;
            float x = (1f - k) / 2;
            thumbnail_img.uvRect = new Rect(x, 0, k, 1);

            if (CastingUIController.instance != null)
            {
                CastingUIController.instance.videoTumbnail.texture = _sprite;
                CastingUIController.instance.videoTumbnail.uvRect = new Rect(x, 0, k, 1);
            }

            thumbnail_img.texture = _sprite;
            thumbnailFull_img.texture = _sprite;
        }

        this.videoId = _videoId;
        description.text = _description;
        // videoName receives _episodeName and episodeName receives _videoName, which matches
        // SetVideo.
        videoName.text = _episodeName;
        episodeName.text = _videoName;
        lengh.text = _lengh;

        description.GetComponent<DescriptionAlignment>().SetText(_description);
        // The connection check is skipped for videos played from the drive.
        if (!isOnDrive)
            CheckConnection.instance.CheckConnectionWhileWatchingVideo(true);

        if (VideoSceneLogic.instance != null)
            VideoSceneLogic.instance.backNavigationCanvas.SetActive(false);
    }

    public void PlayVideo(int _videoId, string _videoUrl, string _alternative_videoUrl, string _description, string _videoName, string _episodeName, string _lengh, Texture _sprite, bool isOnDrive = false)
    {
        StartCoroutine(SetVideo(_videoId, _videoUrl, _alternative_videoUrl, _description, _videoName, _episodeName, _lengh, _sprite, isOnDrive));
    }

    /// <summary>
    /// When _sprite is null there is no wait and the loading holders are not hidden here. If
    /// playback never reaches IsPlaying, the lines after the wait do not run.
    /// </summary>
    public IEnumerator SetVideo(int _videoId,
        string _videoUrl,
        string _alternative_videoUrl,
        string _description,
        string _videoName,
        string _episodeName,
        string _lengh,
        Texture _sprite,
        bool isOnDrive = false)
    {


        if (StatsBar.instance)
            StatsBar.instance.HideStatsBar();

        // The second argument opens the media with autoplay on both the main player and the
        // thumbnail player.
        mediaPlayer.OpenMedia(new MediaPath(_videoUrl, MediaPathType.AbsolutePathOrURL), true);

        mediaPlayerUI[0]._thumbnailMediaPlayer.OpenMedia(new MediaPath(_videoUrl, MediaPathType.AbsolutePathOrURL), true);

        if (_sprite != null)
        {
            thumbnail.SetActive(true);
            thumbnail_img.texture = _sprite;
            thumbnailFull_img.texture = _sprite;


            yield return new WaitUntil(() => mediaPlayer.Control.IsPlaying());
            if (loadingHolder != null)
            {
                loadingHolder.SetActive(false);
            }

            if (loadingHolderAltavia != null && TextsHolder._instance.FrenchVersion)
            {
                loadingHolderAltavia.SetActive(false);
            }
        }
        videoName.text = _episodeName;
        episodeName.text = _videoName;
        lengh.text = _lengh;


        if (!isOnDrive)
        {
            // Creates a CheckConnection when none is registered, so the call below has a target.
            if (CheckConnection.instance == null)
            {
                CheckConnection.instance = new CheckConnection();
            }

            CheckConnection.instance.CheckConnectionWhileWatchingVideo(true);
        }
    }
}
