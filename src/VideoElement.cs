/*
 * Drives one entry in a scrolling video list. SetElementData fills the labels, lock icon, chosen
 * stream URL and download icon, then enables Update after a 0.2 second delay. Each frame, Update
 * checks the parent ScrollRect and the element's horizontal position: it loads the thumbnail near
 * the origin, frees it farther away, and does nothing while the list scrolls fast. Thumbnail
 * downloads are serialized through the shared CachedImages busy flag, and holdsBusy records when
 * this element owns it. PlayVideo and DownloadMedia check accessible and show before passing
 * control to the player, subscription popup or download singleton.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class VideoElement : MonoBehaviour
{
    public RawImage image;
    public Text cartoonName;
    public Text episodeName;
    public Text cartoonLengh;
    public GameObject loadingHolder;
    public GameObject downloadButton;
    public Sprite downloadSprite;
    public Sprite downloadingSprite;
    public Sprite downloadedSprite;
    public Sprite playSprite;
    public Sprite lockedSprite;
    public Image playImage;

    private string videoName;
    private string serieName;
    private string videoUrl;
    private string alternative_videoUrl;
    private string description;
    private string lengh;
    private string aName;
    private string fullName;
    /// <summary>
    /// A value of 1 means the content is available; any other value makes PlayVideo and
    /// DownloadMedia show the not-available popup.
    /// </summary>
    private int accessible;
    public int id;
    private bool downloadDone;
    private bool imageLoaded;
    /// <summary>
    /// Set by Update while the element sits near the horizontal origin; SimpleDownloadImage returns
    /// at once if it is false when the coroutine first runs.
    /// </summary>
    private bool imageShouldBeLoaded;
    /// <summary>
    /// True only while this element holds CachedImages.Instance.busy, so OnDisable releases the
    /// flag only when this element set it.
    /// </summary>
    private bool holdsBusy;
    private string spriteUrl;
    private bool isSeries;
    private RectTransform rectTrans;
    private bool recommended;
    private bool show;

    /// <summary>
    /// Holds the enumerator of the latest thumbnail download; Update and StopLoading only attempt a
    /// stop once it is non-null.
    /// </summary>
    public IEnumerator downloadCoroutine;
    
    private ScrollRect parentScroll;
    private bool canStartUpdate = false;

    public GameObject clock;
    
    public int index;
    public bool isLock = false;
    public bool recommendedContent = false;
    public NewVideoPlayer videoPlayer;

    /// <summary>
    /// While true, Update does nothing, so no thumbnail loads until RemoveFake or StartLoading
    /// clears it.
    /// </summary>
    public bool isFake = true;

    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        // For right-to-left languages the three labels get the matching Assistant fonts before any
        // text is assigned.
        if (TextsHolder._instance.RTL)
        {
            SetFont(cartoonName);
            SetFont(episodeName);
            SetFont(cartoonLengh);
        }
        videoPlayer = FindObjectOfType<NewVideoPlayer>();
    }


    

    private void OnEnable()
    {
        downloadButton.SetActive(false);
    }

    /// <summary>
    /// Maps the current font by name; Semibold and Bold both map to Assistant-Bold, and any
    /// unlisted name falls back to Assistant-Regular.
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

    public void SetElementData(int _id,string _spriteUrl, string _name, string _serie, string _time, string _videoUrl,string _alternative_videoUrl, string _description,
        bool _isSeries, string _fullName,int _accessible,bool _recommended,bool _show,string _aName, ScrollRect _scrollrect, string _download_sd,
        int index = 0)
    {
        if (TextsHolder._instance.RTL)
        {
            _name = FlipText.FlipString(_name);
            _serie = FlipText.FlipString(_serie);

            // Only the first two '|'-separated parts are kept and swapped, e.g. "A|B" becomes
            // FlipString("B") + "| " + FlipString("A").
            if (!string.IsNullOrEmpty(_fullName) && _fullName.Contains("|"))
            {
                string[] splitName = _fullName.Split('|');
                _fullName = FlipText.FlipString(splitName[1]) + "| " + FlipText.FlipString(splitName[0]);
            }
        }

        // Trimming happens after flipping, limiting the title to 19 and the series label to 24
        // characters.
        _name = TextTrim.TrimString(_name, 19, TextsHolder._instance.RTL, cartoonName);
        _serie = TextTrim.TrimString(_serie, 24, TextsHolder._instance.RTL, episodeName);

        id = _id;
        accessible = _accessible;
        this.show = _show;
        this.index = index;
        if (this.show)
        {
            playImage.sprite = playSprite;
        }
        else
        {
            playImage.sprite = lockedSprite;
        }

        cartoonName.text = _name;
        episodeName.text = _serie;
        cartoonLengh.text = _time;

        videoName = _name;
        serieName = _serie;
        aName = _aName;

        // When the stored device setting is "sd", the alternative URL becomes the main one; the
        // alternative is still kept separately for the player.
        if (PlayerPrefs.GetString("device") == "sd")
        {
            videoUrl = _alternative_videoUrl;
        }
        else
        {
            videoUrl = _videoUrl;
        }
            

        this.alternative_videoUrl = _alternative_videoUrl;
        description = _description;
        lengh = _time;

        clock.SetActive(true);

        fullName = _fullName;
        recommended = _recommended;

        if (PlayerPrefs.GetString("ram") == "few")
        {
            downloadButton.SetActive(false);
        }
            

        if (DownloadsSingleton._instance)
        {
            // Status 2 sets downloadDone so DownloadMedia will not queue the video again; status 1
            // changes only the icon.
            if (DownloadsSingleton._instance.VideoStatus(id) == 2)
            {
                downloadButton.GetComponent<Image>().sprite = downloadedSprite;

                downloadDone = true;
            }
            else if (DownloadsSingleton._instance.VideoStatus(id) == 1)
            {
                downloadButton.GetComponent<Image>().sprite = downloadingSprite;
            }
        }

        isSeries = _isSeries;
        this.spriteUrl = _spriteUrl;
        // Update stays idle until LetUpdate runs 0.2 seconds later; parentScroll is assigned
        // before that delay ends, so Update can read it.
        Invoke("LetUpdate", 0.2f);

        parentScroll = _scrollrect;
    }

    private void LetUpdate()
    {
        canStartUpdate = true;
    }

    public string ReturnQuality(string sd, string hd, string fullHd, string defaultQ)
    {
        return "";
    } 

    private IEnumerator SimpleDownloadImage(string spriteUrl, bool saveToHolder, bool useSeriesLogic, bool useVideosLogic)
    {
        if(!imageShouldBeLoaded)
            yield break;
        
        // An empty URL skips the request but still falls through to mark the image as loaded.
        if (!string.IsNullOrEmpty(spriteUrl))
        {
            CachedImages.Instance.busy = true;
            holdsBusy = true;
            string fileName = Utils.RequestUtils.GetFilenameFromUrl(spriteUrl);
            string path = Application.persistentDataPath + "/CachedImages/" + fileName;

            // The 4x4 RGB565 texture is a placeholder that LoadImageIntoTexture resizes to the
            // downloaded image.
            image.texture = new Texture2D(4, 4, TextureFormat.RGB565, false);
            
            WWW www = new WWW(spriteUrl);
            yield return www;

            if (www.error == null)
            {
                www.LoadImageIntoTexture(image.texture as Texture2D);

                loadingHolder.SetActive(false);

                // The decoded texture is saved to the image cache under the file name taken from
                // the URL.
                CachedImages.Instance.SaveTextureToFile(image.texture as Texture2D, fileName);
                
                Object.DestroyImmediate(www.texture);
                www.Dispose();
            }
            else
            {
                Debug.Log("[VideoElement] www error" + www.error);
                CheckConnection.instance.CheckInternetConnection();
            }
        }
        
        CachedImages.Instance.busy = false;
        holdsBusy = false;

        // Set even after an error or an empty URL, so Update will not retry until UnloadImage
        // clears it.
        imageLoaded = true;
        imageShouldBeLoaded = false;
    }

    /// <summary>
    /// Series elements always pass fixed flags; other elements pass true for both scene-dependent
    /// flags unless the active scene is DownloadScene.
    /// </summary>
    private void LoadImage()
    {
        if(imageLoaded)
            return;
        
        if (isSeries)
        {
            downloadCoroutine = SimpleDownloadImage(spriteUrl, false, true, false);
            StartCoroutine(downloadCoroutine);
            return;
        }

        bool downloadScene = SceneManager.GetActiveScene().name == "DownloadScene" ? false : true;
        
        downloadCoroutine = SimpleDownloadImage(spriteUrl, downloadScene,false,downloadScene );
        StartCoroutine(downloadCoroutine);
    }

    /// <summary>
    /// Destroys the thumbnail texture and shows the loading placeholder again, so a later LoadImage
    /// starts fresh.
    /// </summary>
    private void UnloadImage()
    {
        if(!imageLoaded)
            return;
        
        Object.Destroy(image.texture);

        imageLoaded = false;
        loadingHolder.SetActive(true);
    }

    /// <summary>
    /// Plays only when accessible is 1 and show is true; a locked element opens the subscription
    /// popup and an inaccessible one shows the not-available popup.
    /// </summary>
    public void PlayVideo()
    {
        if (accessible == 1)
        {
            if (show)
            {
                VideoPlayer.instance.SetReports(recommended, true);

                // VideoScene and SeriesScene report a video view; every other scene reports a song
                // view.
                if (SceneManager.GetActiveScene().name == "VideoScene" ||
                    SceneManager.GetActiveScene().name == "SeriesScene")
                {
                    AnalyticsSingleton._instance.SendVideoWatched(aName);
                }
                else
                {
                    AnalyticsSingleton._instance.SendSongWatched(aName);
                }

                //if opened by album and series screen pass the series name on content name player
                if (SceneManager.GetActiveScene().name == "AlbumScene" || SceneManager.GetActiveScene().name == "SeriesScene")
                {
                    // In AlbumScene and SeriesScene the player title is the series name, elsewhere
                    // the video name; the thumbnail is passed only once the placeholder is hidden.
                    VideoPlayer.instance.BuildVideoPlayer(id, videoUrl, alternative_videoUrl, description, serieName,
                    fullName, lengh, loadingHolder.activeSelf ? null : image.texture, false);
                }
                else
                {
                    VideoPlayer.instance.BuildVideoPlayer(id, videoUrl, alternative_videoUrl, description, videoName,
                    fullName, lengh, loadingHolder.activeSelf ? null : image.texture, false);
                }
            }
            else
            {
                Subscribe_PopUp.instance.Open_SubscribePopUp();
            }
        }
        else
        {
            AlertsSingleton._instance.NotAvailable_PopUp_Show(true);
        }
        
        //seting series logic
        var seriesSceneLogic = FindObjectOfType<SeriesSceneLogic>();
        
        if ((Object) seriesSceneLogic != null)
        {
            Debug.Log("my index is :" + index.ToString());
            seriesSceneLogic.curVideoIndex = index;
        }
        
        //set videoSceneLogic
        var videoSceneLogic = FindObjectOfType<VideoSceneLogic>();
        
        if ((Object) videoSceneLogic != null)
        {
            Debug.Log("videoSceneLogic" + videoSceneLogic.curVideoIndex.ToString() + index.ToString());
            videoSceneLogic.curVideoIndex = index;
            videoSceneLogic.IsRecommendedContent = recommendedContent;
            // Indexes 0 and 1 disable the previous button; any higher index enables it.
            if (index == 0 || index == 1)
            {
                videoSceneLogic.DisablePreButton();
            }
            else
            {
                videoSceneLogic.EnablePreButton();
            }
        }
    }

    /// <summary>
    /// Checks in order whether downloads are enabled, the content is accessible, it is unlocked and
    /// not yet downloaded; only then is a task queued.
    /// </summary>
    public void DownloadMedia()
    {
        if (UserData.downloadsActive == 1)
        {
            if (accessible == 1)
            {
                if (show)
                {
                    if (!downloadDone)
                    {
                        DownloadsSingleton._instance.AddDownloadTask(id);

                        downloadButton.GetComponent<Image>().sprite = downloadingSprite;

                        AlertsSingleton._instance.ShowDownloadingNow();
                    }
                }
                else
                {
                    Subscribe_PopUp.instance.Open_SubscribePopUp();
                }
            }
            else
            {
                AlertsSingleton._instance.NotAvailable_PopUp_Show(true);
            }
        }
        else
        {
            AlertsSingleton._instance.DownloadsActive_PopUp_Show(true);
        }
    }

    public void HideDownloadButton()
    {
        downloadButton.SetActive(false);
    }

    /// <summary>
    /// Sets show so PlayVideo and DownloadMedia proceed instead of opening the subscription popup.
    /// </summary>
    public void UnlockElement()
    {
        show = true;
        playImage.sprite = playSprite;
        isLock = true;
    }

    /// <summary>
    /// 0 means success and locks the downloaded icon; any other value restores the download icon
    /// and clears downloadDone so the user can try again.
    /// </summary>
    public void ChengeDownloadStatus(int isSuccess)
    {
        if (isSuccess == 0)
        {
            downloadDone = true;

            downloadButton.GetComponent<Image>().sprite = downloadedSprite;
        }
        else
        {
            downloadDone = false;

            downloadButton.GetComponent<Image>().sprite = downloadSprite;
        }
    }

    //fake
    public void RemoveFake()
    {
        isFake = false;
    }

    /// <summary>
    /// Fast scrolling (500 or more on either velocity axis) suspends loading entirely. Otherwise an
    /// element within 12 units of the horizontal origin loads and one farther out unloads, e.g. x =
    /// 8 loads and x = 20 unloads.
    /// </summary>
    private void Update()
    {
        if(isFake)
            return;

        if(!canStartUpdate)
            return;
        
        if(string.IsNullOrEmpty(spriteUrl))
            return;
        
        if (Mathf.Abs(parentScroll.velocity.x) >= 500f || Mathf.Abs(parentScroll.velocity.y) >= 500f)
        {
            imageShouldBeLoaded = false;
            
            if(downloadCoroutine != null)
                StopCoroutine("SimpleDownloadImage");

            return;
        }

        if (Mathf.Abs(rectTrans.position.x) < 12f)
        {
            imageShouldBeLoaded = true;
            
            // Waits while another element holds the shared busy flag, so only one thumbnail
            // downloads at a time.
            if(imageLoaded || CachedImages.Instance.busy)
                return;
            
            LoadImage();
        }
        else
        {
            imageShouldBeLoaded = false;
            
            if(downloadCoroutine != null)
                StopCoroutine("SimpleDownloadImage");
            
            if(!imageLoaded)
                return;
            
            UnloadImage();
        }
    }

    public void StartLoading()
    {
        isFake = false;
    }

    /// <summary>
    /// Puts the element back into the idle state and cancels any pending load request.
    /// </summary>
    public void StopLoading()
    {
        isFake = true;

        imageShouldBeLoaded = false;
        
        if(downloadCoroutine != null)
            StopCoroutine("SimpleDownloadImage");
    }

    /// <summary>
    /// Releases the shared busy flag only if this element took it, so another element's download
    /// keeps its claim.
    /// </summary>
    private void OnDisable()
    {
        if (holdsBusy)
        {
            CachedImages.Instance.busy = false;
            holdsBusy = false;
        }

        // The texture is destroyed only while the placeholder still shows, i.e. before a download
        // has finished replacing it.
        if (loadingHolder.activeInHierarchy)
            Object.DestroyImmediate(image.texture, true);
    }
}
