/*
 * A Unity list item for one media entry in a downloads screen. It fills its labels and thumbnail
 * either from online catalog data or from a stored LocalDownload record, then switches its fade,
 * lock, buttons, spinner and progress bar among locked, downloading, failed, no-internet, reset
 * and ready-to-play layouts. SetElementData_Online asks DownloadsSingleton for the video's status
 * and, at status 2, points videoUrl at the stored local file. ChengeDownloadStatus turns a numeric
 * cause into a layout; the error and no-internet layouts fall back to reset after three seconds
 * through Invoke, and CancelInvoke at its start drops any pending timed call. Thumbnail loading
 * raises the CachedImages busy flag shared by every element, and holdsBusy lets OnDestroy lower it
 * when a load is cut short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DownloadsElement : MonoBehaviour 
{
    /// <summary>
    /// One of these two overlays becomes loadingHolder, chosen by TextsHolder FrenchVersion.
    /// </summary>
    [SerializeField]
    private GameObject loadingHolderSolreVex;
    [SerializeField]
    private GameObject loadingHolderPelvodex;
    public RawImage image;
    public GameObject fadeImage;
    public Text cartoonName;
    public Text episodeName;
    public Text cartoonLengh;
    /// <summary>
    /// Overlay hidden once a thumbnail is shown; PlayVideo passes no texture while it is still
    /// active. Several methods repeat Awake's choice when it is still null.
    /// </summary>
    [SerializeField]
    private GameObject loadingHolder;
    public GameObject playButton_Big;
    public GameObject playButton_Small;
    public GameObject downloadingButton;
    public GameObject status;
    public GameObject deleteButton;
    public GameObject lockObject;
    public GameObject iconImage;

    public Sprite downloadSprite;
    public Sprite downloadingSprite;
    public Sprite downloadedSprite;
    public Sprite downloadingFaild;
    public Sprite downloadingNoInternet;
    public Sprite download_icon;
    public Sprite downloading_icon;
    public Sprite song_icon;

    public GameObject downloadedBar_holder;
    public RectTransform downloadedBar;
    public Text downloadedStatus;

    bool imageLoaded;
    bool imageShouldBeLoaded;
    /// <summary>
    /// True only while this element's SimpleDownloadImage has set CachedImages busy.
    /// </summary>
    bool holdsBusy;

    string videoName;
    string serieName;
    string videoUrl;
    string alternative_videoUrl;
    string description;
    string lengh;
    string aName;
    string fullName;

    /// <summary>
    /// PlayVideo plays only when this is 1; SetElementData forces 1, while the online path copies
    /// the caller's value.
    /// </summary>
    int accessible;

    LocalDownload downloadTask;
    public int id;
    bool show;

    string spriteUrl;
    string type;

    /// <summary>
    /// Set once the video is stored locally; while true, DownloadMedia starts no new task.
    /// </summary>
    bool downloadDone;
    DG.Tweening.Sequence downloading_anim;
    /// <summary>
    /// Set only by SetElementData and handed to the video player.
    /// </summary>
    bool isOnDrive;

    void Awake()
    {
        // Picks the loading overlay by language edition before any data arrives.
        if(TextsHolder._instance.FrenchVersion)
            loadingHolder = loadingHolderSolreVex;
        else
            loadingHolder = loadingHolderPelvodex;
        
        // Right-to-left editions switch all three labels to Assistant fonts.
        if(TextsHolder._instance.RTL)
        {
            SetFont(cartoonName);
            SetFont(episodeName);
            SetFont(cartoonLengh);
        }
    }

    /// <summary>
    /// Maps each SourceSansPro weight to an Assistant font by font name. Semibold and Bold both get
    /// Assistant-Bold, and any other font falls back to Assistant-Regular.
    /// </summary>
    void SetFont(Text textComponent)
    {
        if(textComponent.font.name == "SourceSansPro-Light")
            textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
        else if(textComponent.font.name == "SourceSansPro-Regular")
            textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
        else if(textComponent.font.name == "SourceSansPro-Semibold")
            textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
        else if(textComponent.font.name == "SourceSansPro-Bold")
            textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
        else
            textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
    }

    /// <summary>
    /// Fills the element from catalog data, then checks DownloadsSingleton. Status 2 marks it
    /// downloaded, shows the availability bar and swaps videoUrl for the local file path. Status 1
    /// only shows the downloading sprite. The thumbnail loads last, in a coroutine.
    /// </summary>
    public void SetElementData_Online(int _id, string _spriteUrl, string _name, string _serie, string _time, string _videoUrl, string _alternative_videoUrl,
                                        string _description, bool _isSeries, string _fullName, int _accessible, bool _recommended, 
                                        bool _show, string _aName, string _type,
                                        string _download_sd, string download_hd, string download_full_hd)
    {
        if(TextsHolder._instance.RTL)
        {
            _name = FlipText.FlipString(_name);
            _serie = FlipText.FlipString(_serie);

            if(!string.IsNullOrEmpty(_fullName))
            {
                if(_fullName.Contains("|"))
                {
                    // For "A|B" the result is FlipString(B) + "| " + FlipString(A), so the halves
                    // swap order for right-to-left reading. Only the first two pieces are kept, so
                    // text after a second "|" is dropped.
                    string[] fullNameSplit = _fullName.Split('|');
                    _fullName = FlipText.FlipString(fullNameSplit[1]) + "| " + FlipText.FlipString(fullNameSplit[0]);
                }
            }
        }

        // Trimming runs after flipping, so the 19 and 24 character limits apply to the flipped
        // text.
        _name = TextTrim.TrimString(_name, 19, TextsHolder._instance.RTL, cartoonName);
        _serie = TextTrim.TrimString(_serie, 24, TextsHolder._instance.RTL, episodeName);         

        id = _id;
        accessible = _accessible;

        show = _show;
        // Locked items still get texts and a thumbnail below; only their controls are replaced by
        // the lock.
        if (!show)
        {
            SetLockedElement();
        }
        
        type = _type;

        cartoonName.text = _name;
        episodeName.text = _serie;
        cartoonLengh.text = _time;

        videoName = _name;
        serieName = _serie;
        aName = _aName;

        // A stored "device" value of "sd" selects the alternative URL. Any other value, including
        // the empty default for a missing key, keeps the main URL.
        if(PlayerPrefs.GetString("device") == "sd")
            videoUrl = _alternative_videoUrl;
        else
            videoUrl = _videoUrl;

        alternative_videoUrl = _alternative_videoUrl;
        description = _description;
        lengh = _time;
        fullName = _fullName;

        if(type == "audio")
        {
            playButton_Big.GetComponent<Image>().sprite = song_icon;
            playButton_Small.GetComponent<Image>().sprite = song_icon;
        } 
        
        if (DownloadsSingleton._instance)
        {
            if (DownloadsSingleton._instance.VideoStatus(id) == 2)
            {
                SetReadyForPlay_Downloads();

                // Every record is scanned. If several share this id, the last one decides both the
                // bar and the URL.
                for(int i = 0; i < DownloadsSingleton._instance.localDownloads.downloads.Count; i++)
                {
                    if(id == DownloadsSingleton._instance.localDownloads.downloads[i].fileId)
                    {                        
                        SetDownloadBar(DownloadsSingleton._instance.GetAvailabilityPercent(DownloadsSingleton._instance.localDownloads.downloads[i]), DownloadsSingleton._instance.GetAvailabilityStringForTask(DownloadsSingleton._instance.localDownloads.downloads[i]));
                        videoUrl = DownloadsSingleton._instance.localDownloads.downloads[i].localVideoUrl;
                    }
                }

                downloadDone = true;
            }
            else if (DownloadsSingleton._instance.VideoStatus(id) == 1)
            {
                downloadingButton.GetComponent<Image>().sprite = downloadingSprite;
            }
        }

        spriteUrl = _spriteUrl;
        StartCoroutine(SimpleDownloadImage(spriteUrl, false, false, false));
    }

    public string ReturnQuality(string sd, string hd, string fullHd, string defaultQ)
    {
        return "";
    }

    /// <summary>
    /// Loads a thumbnail from the disk cache file named from the URL under
    /// persistentDataPath/CachedImages, or else from the network. A network copy is handed to
    /// CachedImages to save. A null or empty URL goes straight to clearing busy.
    /// </summary>
    IEnumerator SimpleDownloadImage(string spriteUrl, bool saveToHolder, bool useSeriesLogic, bool useVideosLogic)
    {
        string filePath;

        if(!string.IsNullOrEmpty(spriteUrl))
        {
            // The busy flag is shared across elements. holdsBusy records that this element raised
            // it, so OnDestroy can lower it if the coroutine never finishes.
            CachedImages.Instance.busy = true;
            holdsBusy = true;
            var httpIndex = Utils.RequestUtils.GetFilenameFromUrl(spriteUrl);
            filePath = Application.persistentDataPath + "/CachedImages/" + httpIndex;

            if(System.IO.File.Exists(filePath))
            {
                // A 4x4 placeholder is set first; LoadImageIntoTexture resizes it to the image's
                // real size.
                image.texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
                WWW www = new WWW("file:///" + filePath);
                yield return www;
                yield return new WaitForSeconds(0.1f);

                Debug.Log("file:///" + filePath);
                www.LoadImageIntoTexture(((Texture2D)image.texture));
                // The image is decoded a second time into a fresh texture, which replaces the
                // first one on the RawImage.
                Texture2D ready2dTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);
                www.LoadImageIntoTexture(ready2dTexture);
                image.texture = ready2dTexture;

                if(loadingHolder == null)
                {
                    if(TextsHolder._instance.FrenchVersion)
                        loadingHolder = loadingHolderSolreVex;
                    else
                        loadingHolder = loadingHolderPelvodex;
                }
                loadingHolder.SetActive(false);
                DestroyImmediate(www.texture);
                // Dispose frees the request once its image has been copied into the textures.
                www.Dispose();
            }
            else
            {
                image.texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
                WWW www = new WWW(spriteUrl);
                yield return www;

                // On a network error the placeholder and loading overlay stay, and a connection
                // check runs; busy is still cleared below.
                if (www.error == null)
                {
                    www.LoadImageIntoTexture((Texture2D)image.texture);   
                    if(loadingHolder == null)
                    {
                        if(TextsHolder._instance.FrenchVersion)
                            loadingHolder = loadingHolderSolreVex;
                        else
                            loadingHolder = loadingHolderPelvodex;
                    }
                    loadingHolder.SetActive(false);
                    // The downloaded texture goes to CachedImages, keyed by its URL.
                    CachedImages.Instance.SaveTextureToFile((Texture2D)image.texture, spriteUrl);
                    DestroyImmediate(www.texture);
                    www.Dispose();
                }
                else
                {
                    Debug.Log("[VideoElement] www error" + www.error);
                    CheckConnection.instance.CheckInternetConnection();
                }
            }
        }

        // Reached on every path that runs to the end, including the empty-URL case.
        CachedImages.Instance.busy = false;
        holdsBusy = false;
    }

    /// <summary>
    /// Runs when a download finishes. At status 2 it refreshes videoUrl to the local file, shows
    /// the downloaded sprite and stops the spinner, then switches to the play layout after three
    /// seconds.
    /// </summary>
    public void DelayForPlay()
    {
        if (DownloadsSingleton._instance)
        {
            if(DownloadsSingleton._instance.VideoStatus(id) == 2)
            {
                for(int i = 0; i < DownloadsSingleton._instance.localDownloads.downloads.Count; i++)
                {
                    if(id == DownloadsSingleton._instance.localDownloads.downloads[i].fileId)
                    {
                        videoUrl = DownloadsSingleton._instance.localDownloads.downloads[i].localVideoUrl;
                    }
                }
            }
        }

        downloadingButton.GetComponent<Image>().sprite = downloadedSprite;
        iconImage.SetActive(false);
        iconImage.transform.DOPause();        

        // Called by name. A new status within the three seconds cancels it through CancelInvoke in
        // ChengeDownloadStatus.
        Invoke("SetReadyForPlay_Downloads", 3f);
    }

    /// <summary>
    /// Cause 0 means finished, 1 resets the item to downloadable, 2 means no internet and 3 means
    /// error. Any other value only cancels pending timed calls.
    /// </summary>
    public void ChengeDownloadStatus(int downloadCause)
    {
        // Cancels every pending Invoke on this element: the delayed reset, the delayed play layout
        // and any WaitForImage poll.
        CancelInvoke();

        if(downloadCause == 0)
        {
            downloadDone = true;
            DelayForPlay();
            return;
        }
        else if(downloadCause == 1)
        {
            downloadDone = false;
            downloadingButton.GetComponent<Image>().sprite = downloadSprite;
            SetDownloads_Reset();
            return;
        }   
        else if(downloadCause == 2)
        {
            downloadDone = false;
            SetDownloads_NoInternet();
            return;
        } 
        else if(downloadCause == 3)
        {
            downloadDone = false;
            SetDownloads_Error();
            return;
        } 
    }

    /// <summary>
    /// Fills the element from a stored download record. Accessibility is forced to 1, isOnDrive is
    /// set, and the names are not trimmed. A given texture shows at once; otherwise WaitForImage
    /// polls for one.
    /// </summary>
    public void SetElementData(int _id, string _name, string _serie, string _time, Texture2D _img, string _mediaURL, string _description, 
                                LocalDownload _downloadTask, string _fullName, string _type, bool _show)
    {
        if(TextsHolder._instance.RTL)
        {
            _name = FlipText.FlipString(_name);
            _serie = FlipText.FlipString(_serie);

            if(!string.IsNullOrEmpty(_fullName))
            {
                if(_fullName.Contains("|"))
                {
                    string[] fullNameSplit = _fullName.Split('|');
                    _fullName = FlipText.FlipString(fullNameSplit[1]) + "| " + FlipText.FlipString(fullNameSplit[0]);
                }
            }
        }

        id = _id;
        accessible = 1;

        show = _show;
        if (!show)
        {
            SetLockedElement();
        }

        type = _type;

        videoName = _name;
        serieName = _serie;
        videoUrl = _mediaURL;
        description = _description;
        lengh = _time;

        cartoonName.text = _name;
        episodeName.text = _serie;
        cartoonLengh.text = _time;

        fullName = _fullName;
        downloadTask = _downloadTask;
        isOnDrive = true;

        if(type == "audio")
        {
            playButton_Big.GetComponent<Image>().sprite = song_icon;
            playButton_Small.GetComponent<Image>().sprite = song_icon;
        } 
             
        // With a texture in hand the overlay can hide now; with none, the overlay stays until
        // WaitForImage finds one.
        if(_img != null)
        {
            image.texture = _img;
            image.color = Color.white;

            if(loadingHolder == null)
            {
                if(TextsHolder._instance.FrenchVersion)
                    loadingHolder = loadingHolderSolreVex;
                else
                    loadingHolder = loadingHolderPelvodex;
            }
            if(loadingHolder == null)
            {
                if(TextsHolder._instance.FrenchVersion)
                    loadingHolder = loadingHolderSolreVex;
                else
                    loadingHolder = loadingHolderPelvodex;
            }
            loadingHolder.SetActive(false); 
        }
        else
            Invoke("WaitForImage", 1f);
    }

    /// <summary>
    /// Asks DownloadsSingleton for the task's texture once a second. It keeps retrying until a
    /// texture comes back or a CancelInvoke stops it.
    /// </summary>
    void WaitForImage()
    {
        Texture txt = DownloadsSingleton._instance.GetSpriteForTask(downloadTask);

        if(txt != null)
        {
            image.texture = txt;
            image.color = Color.white;
            loadingHolder.SetActive(false);
        }
        else
            Invoke("WaitForImage", 1f);
    }

    /// <summary>
    /// Sets the bar's anchored x to that share of its own width: a 200-wide bar at 40 percent sits
    /// at x = 80. The holder is only shown for a percentage above 0; at 0 just the text changes.
    /// </summary>
    public void SetDownloadBar(int _percentage, string _text)
    {
        if(!downloadedBar_holder.activeSelf && _percentage > 0)
            ShowDownload_Bar();

        downloadedStatus.text = _text;
        float xPerc = downloadedBar.rect.width * ((float)_percentage / 100);
        downloadedBar.anchoredPosition = new Vector2(xPerc, 0);
    }

    /// <summary>
    /// Inaccessible items open the not-available pop-up and locked ones the subscribe pop-up.
    /// Otherwise the player is built with videoUrl passed as both URLs.
    /// </summary>
    [ContextMenu("PLAY")]
    public void PlayVideo()
    {
        if(accessible == 1)
        {
            if (show)
            {
                DownloadsScene_Logic.instance.isPlaying = true;

                if(loadingHolder == null)
                {
                    if(TextsHolder._instance.FrenchVersion)
                        loadingHolder = loadingHolderSolreVex;
                    else
                        loadingHolder = loadingHolderPelvodex;
                }
                // The thumbnail is passed only after the loading overlay has hidden, which means a
                // load succeeded; otherwise null is passed.
                VideoPlayer.instance.BuildVideoPlayer(id, videoUrl, videoUrl, description, videoName, fullName, lengh, loadingHolder.activeSelf ? null : image.texture, isOnDrive);
            }
            else
            {
                Subscribe_PopUp.instance.Open_SubscribePopUp();
            }
        }
        else  
            AlertsSingleton._instance.NotAvailable_PopUp_Show(true);
    }

    public void DeleteMedia()
    {
        AlertsSingleton._instance.DeleteMedia_PopUp_Show(id);
    }

    /// <summary>
    /// Needs downloads enabled (UserData.downloadsActive equal to 1) and an unlocked item, and does
    /// nothing once downloadDone is set.
    /// </summary>
    public void DownloadMedia()
    {
        if (UserData.downloadsActive == 1)
        {
            if (show)
            {      
                if (!downloadDone)
                {
                    // If AddDownloadTask refuses the id, the tap becomes a stop: StopDownloading
                    // runs and the bar is not shown.
                    if (!DownloadsSingleton._instance.AddDownloadTask(id))
                    {    
                        DownloadsSingleton._instance.StopDownloading(id);
                        return;
                    }

                    ShowDownload_Bar();

                    AlertsSingleton._instance.ShowDownloadingNow();
                }  
            }
            else
            {
                Subscribe_PopUp.instance.Open_SubscribePopUp();
            }
        }     
        else
            AlertsSingleton._instance.DownloadsActive_PopUp_Show(true);
    }

    /// <summary>
    /// Shows the progress layout and starts an endless linear spin of the icon, minus 360 degrees
    /// per second. Incremental loops make each turn continue from the last angle.
    /// </summary>
    public void ShowDownload_Bar()
    {
        Debug.Log("show download bar");
        downloadingButton.GetComponent<Image>().sprite = downloadingSprite;
        downloadedBar_holder.SetActive(true);

        playButton_Small.SetActive(false);

        iconImage.SetActive(true);
        iconImage.GetComponent<Image>().sprite = downloading_icon;

        // The state methods below stop this tween with DOPause and set the rotation back to zero.
        iconImage.transform.DOLocalRotate(new Vector3(0, 0, -360), 1f, DG.Tweening.RotateMode.FastBeyond360).SetEase(DG.Tweening.Ease.Linear).SetLoops(-1, DG.Tweening.LoopType.Incremental);
    }

    public void ShowDownloading()
    {
        AlertsSingleton._instance.ShowDownloadingNow();
    }

    /// <summary>
    /// Hides every control and the bar, then shows the fade and the lock. UnlockElement later
    /// restores the download layout.
    /// </summary>
    void SetLockedElement()
    {
        fadeImage.SetActive(true);

        playButton_Big.SetActive(false);
        playButton_Small.SetActive(false);
        status.SetActive(false);
        downloadingButton.SetActive(false);
        deleteButton.SetActive(false);

        downloadedBar_holder.SetActive(false);
        iconImage.SetActive(false);
        lockObject.SetActive(true);
    }

    /// <summary>
    /// Same as SetReadyForPlay_Downloads except that the delete button shows and the status object
    /// hides.
    /// </summary>
    public void SetReadyForPlay_Offline()
    {
        fadeImage.SetActive(false);

        playButton_Big.SetActive(true);
        playButton_Small.SetActive(false);
        status.SetActive(false);
        downloadingButton.SetActive(false);
        deleteButton.SetActive(true);

        downloadedBar_holder.SetActive(true);
        iconImage.SetActive(false);
        iconImage.transform.DOPause();
        iconImage.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }    

    public void SetReadyForPlay_Downloads()
    {
        fadeImage.SetActive(false);

        playButton_Big.SetActive(true);
        playButton_Small.SetActive(false);
        status.SetActive(true);
        downloadingButton.SetActive(false);
        deleteButton.SetActive(false);

        downloadedBar_holder.SetActive(true);
        iconImage.SetActive(false);
        iconImage.transform.DOPause();
        iconImage.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Shows the failure sprite without a bar, then returns to the reset layout after three
    /// seconds.
    /// </summary>
    public void SetDownloads_Error()
    {
        fadeImage.SetActive(true);

        playButton_Big.SetActive(false);
        playButton_Small.SetActive(true);
        status.SetActive(false);
        downloadingButton.SetActive(true);
        deleteButton.SetActive(false);

        downloadingButton.GetComponent<Image>().sprite = downloadingFaild;
        iconImage.SetActive(false);
        iconImage.transform.DOPause();
        iconImage.transform.localRotation = Quaternion.Euler(Vector3.zero);

        downloadedBar_holder.SetActive(false);

        Invoke("SetDownloads_Reset", 3f);
    }

    /// <summary>
    /// Same flow as SetDownloads_Error, with the no-internet sprite.
    /// </summary>
    public void SetDownloads_NoInternet()
    {
        fadeImage.SetActive(true);

        playButton_Big.SetActive(false);
        playButton_Small.SetActive(true);
        status.SetActive(false);
        downloadingButton.SetActive(true);
        deleteButton.SetActive(false);

        downloadingButton.GetComponent<Image>().sprite = downloadingNoInternet;
        iconImage.SetActive(false);
        iconImage.transform.DOPause();
        iconImage.transform.localRotation = Quaternion.Euler(Vector3.zero);

        downloadedBar_holder.SetActive(false);

        Invoke("SetDownloads_Reset", 3f);
    }

    /// <summary>
    /// Base downloadable layout with a still download icon and no bar. The error and no-internet
    /// timers end here too.
    /// </summary>
    public void SetDownloads_Reset()
    {
        fadeImage.SetActive(true);

        playButton_Big.SetActive(false);
        playButton_Small.SetActive(true);
        status.SetActive(false);
        downloadingButton.SetActive(true);
        deleteButton.SetActive(false);

        downloadingButton.GetComponent<Image>().sprite = downloadSprite;
        iconImage.SetActive(true);
        iconImage.GetComponent<Image>().sprite = download_icon;

        iconImage.transform.DOPause();
        iconImage.transform.localRotation = Quaternion.Euler(Vector3.zero);

        downloadedBar_holder.SetActive(false);
    }

    /// <summary>
    /// Setting show makes PlayVideo and DownloadMedia act instead of opening the subscribe pop-up.
    /// </summary>
    public void UnlockElement()
    {
        show = true;
        SetDownloads_Reset();
    }

    void OnDestroy()
    {
        // A thumbnail load cut short by the destroy gives the shared busy flag back.
        if (holdsBusy)
        {
            CachedImages.Instance.busy = false;
        }

        // Frees the texture the RawImage is showing when the element goes away.
        DestroyImmediate(image.texture);
    }

}
