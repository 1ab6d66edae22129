/*
 * Drives one promoted video tile. SetElementData fills the labels, picks the play or lock icon and
 * starts a coroutine that loads the thumbnail from a cache file or downloads and caches it. When
 * right-to-left text is on, Awake swaps the fonts and SetElementData runs the labels through
 * FlipText first. PlayVideo later hands the stored URLs, names and loaded texture to the video
 * player, or opens the subscribe or not-available popup instead.
 */
using System;
using Utils;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class PromotedElement : MonoBehaviour
{
    public RawImage image;
    public GameObject loadingHolder;
    public Text cartoonName;
    public Text episodeName;
    public Text cartoonLengh;
    public Sprite playSprite;
    public Sprite lockedSprite;
    public Image playImage;
    string videoName;
    string serieName;
    string videoUrl;
    string alternative_videoUrl;
    string description;
    string lengh;
    string aName;
    string fullName;
    /// <summary>
    /// Playback goes ahead only when this is exactly 1; any other value shows the not-available
    /// popup.
    /// </summary>
    int accessible;
    public int id;
    bool downloadDone;
    /// <summary>
    /// False shows the lock sprite and sends taps to the subscribe popup. UnlockElement sets it to
    /// true without touching accessible.
    /// </summary>
    bool show;
    public GameObject clock;
    private void Awake()
    {
        // The RTL flag is read once here, so a later change to it does not swap the fonts on this
        // tile.
        if(TextsHolder._instance.RTL==true){
            SetFont(cartoonName);
            SetFont(episodeName);
            SetFont(cartoonLengh);
        }
    }
    void SetFont(Text textComponent)
    {
        // Maps each Source Sans Pro weight to an Assistant font. Semibold and Bold both map to
        // Assistant-Bold, and any unlisted font falls back to Assistant-Regular.
        switch (textComponent.font.name)
        {
            case ("SourceSansPro-Light"):
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
                break;
            case ("SourceSansPro-Regular"):
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;
            case ("SourceSansPro-Semibold"):
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                break;
            case ("SourceSansPro-Bold"):
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                break;
            default:
                textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                break;
        }
    }

    public void SetElementData( int _id,string _spriteUrl, string _name, string _serie, string _time, string _videoUrl, string _alternative_videoUrl, string _description,string _fullName,int _accessible,bool _show ,string _aName, string _download_sd)
    {
        if (TextsHolder._instance.RTL == true)
        {
            _name = FlipText.FlipString(_name);
            _serie = FlipText.FlipString(_serie);
            if (!string.IsNullOrEmpty(_fullName))
            {
                // Only the first two pipe-separated parts are kept, flipped and swapped in order.
                // For example, "A|B" becomes flip(B) + "| " + flip(A), and anything after a second
                // pipe is dropped.
                if (_fullName.Contains("|"))
                {
                    string[] s = _fullName.Split('|');
                    string s1 = FlipText.FlipString(s[1]);
                    string s0 = FlipText.FlipString(s[0]);
                    _fullName = s1 + "| " + s0;
                }
            }
        }
        id = _id;
        accessible = _accessible;
        show = _show;
        if (show)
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
        // A saved device preference of "sd" makes the alternative URL the main one. The
        // alternative is stored either way and is also passed to the player.
        if(PlayerPrefs.GetString("device") == "sd")
        {
            videoUrl = _alternative_videoUrl;
        }
        else
        {
            videoUrl = _videoUrl;
        }
        alternative_videoUrl = _alternative_videoUrl;
        description = _description;
        lengh = _time;
        clock.SetActive(true);
        fullName = _fullName;
        // Each call starts another download coroutine; the loading holder stays visible until one
        // of them reaches SetSprite.
        StartCoroutine(DownloadImage(_spriteUrl));
    }

    public void UnlockElement()
    {
        show = true;
        playImage.sprite = playSprite;
    }

    public string ReturnQuality(string sd, string hd, string fullHd, string defaultQ)
    {
    return "";
    }


    private void SetSprite(Texture2D thumbnailSprite)
    {
        image.texture = thumbnailSprite;
        image.color = Color.white;
        loadingHolder.SetActive(false);
    }

    /// <summary>
    /// An empty URL does nothing and leaves the loading holder up. The cache file name is the URL's
    /// file name with a "promoted_" prefix, the same prefix used when a download is saved.
    /// </summary>
    IEnumerator DownloadImage(string spriteUrl)
    {
        if (spriteUrl != string.Empty)
        {

            string fileName = RequestUtils.GetFilenameFromUrl(spriteUrl);
            string path = Application.persistentDataPath + "/CachedImages/promoted_" + fileName;
            Texture2D tex;
            if (File.Exists(path))
            {
                // The 4x4 size is only a starting point; loading the image resizes the texture to
                // the picture's own size.
                tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
                WWW www = new WWW("file:///" + path);
                yield return www;
                www.LoadImageIntoTexture(tex);
                SetSprite(tex);
                DestroyImmediate(www.texture);
                www.Dispose();
            }
            else
            {
                tex = new Texture2D(4, 4, TextureFormat.DXT1, false);

                WWW www = new WWW(spriteUrl);
                yield return www;

                if (www.error == null)
                {
                    www.LoadImageIntoTexture(tex);
                    CachedImages.Instance.SaveTextureToFile(tex, "promoted_" + fileName);
                    SetSprite(tex);
                    DestroyImmediate(www.texture);
                    www.Dispose();
                }
                else
                {
                    // After a failed download the thumbnail stays unloaded and the connection
                    // check runs.
                    Debug.Log("[PromotedElement] www error" + www.error);
                    CheckConnection.instance.CheckInternetConnection();
                }
            }
        }
    }

    public void PlayVideo()
    {
        if (accessible == 1)
        {
            if (show)
            {
                VideoPlayer.instance.SetReports(false, true);
                // The video and series scenes report a video view; any other scene reports a song
                // view.
                if (SceneManager.GetActiveScene().name == "VideoScene" || SceneManager.GetActiveScene().name == "SeriesScene")
                {
                    AnalyticsSingleton._instance.SendVideoWatched(aName);
                }
                else
                {
                    AnalyticsSingleton._instance.SendSongWatched(aName);
                }
                // The thumbnail is passed only once it has loaded; while the loading holder is
                // still active, the player gets null.
                VideoPlayer.instance.BuildVideoPlayer(id, videoUrl, alternative_videoUrl, description, videoName,fullName, lengh,(loadingHolder.activeSelf == true ? null : image.texture), false);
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

    private void OnDisable()
    {
        if (loadingHolder.activeInHierarchy)
        {
            DestroyImmediate(image.texture, true);
        }
    }
}
