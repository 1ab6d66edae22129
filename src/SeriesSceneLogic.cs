/*
 * Drives the page for one series, identified by the static idSeries that OnEnable and both
 * requests read. Start shows placeholder rows, then runs two requests in parallel. One fetches the
 * series' categories and videos and replaces the placeholders with real rows; the other fetches
 * the banner text, colours and images. Each request reads a cached copy of its last saved
 * response, replaces it with the fresh response when the call succeeds, and saves that response.
 * Spawned video elements are kept in videosToDownload, so download status and unlocking can be
 * routed to them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SeriesSceneLogic : MonoBehaviour
{
    /// <summary>
    /// Set on enable and cleared on destroy, so other code reaches the live page through it.
    /// </summary>
    public static SeriesSceneLogic instance;

    public Image banner_img;
    public GameObject loadingHolder;

    public Image bg;
    public Image scrolBar;
    public Image tiled_bg;
    public Text title;
    public Text description;
    public RectTransform scrollContent;
    public RectTransform endSpace;

    public GameObject scrollCategory;
    public GameObject videoElement;
    public GameObject rtl_videoElement;
    public Camera cam;

    public static int idSeries;

    public int curVideoIndex;
    /// <summary>
    /// Neighbour indexes derived from curVideoIndex with no clamping; callers must range-check them
    /// against videosToDownload.
    /// </summary>
    public int nextVideoIndex { get { return curVideoIndex + 1; } }
    public int preVideoIndex { get { return curVideoIndex - 1; } }
    public List<VideoElement> videosToDownload;


    /// <summary>
    /// Resets the video list and reports the visit: AlbumScene reports a songs visit, and any other
    /// scene reports a shows visit.
    /// </summary>
    void OnEnable()
    {
      
        instance = this;

        videosToDownload = new List<VideoElement>();

        if (SceneManager.GetActiveScene().name == "AlbumScene")
        {
            UserReports.instance.SendEntering_Serie_Songs(idSeries.ToString());
        }
        else
        {
            UserReports.instance.SendEntering_Serie_Shows(idSeries.ToString());
        }
    }


    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Swaps a known font for the RTL font of similar weight, matched by font name. Semibold and
    /// Bold both map to Bold, and any unknown name gets Regular.
    /// </summary>
    void SetFont(Text textComponent)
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

    void Start()
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.HideLoadingInTime(1);
        }
        SpawnTempData();
        StartCoroutine(GetMediaSeriesData());
        StartCoroutine(GetBannerData());
    }

    /// <summary>
    /// Placeholder rows shown until real data arrives; SpawnScrolls destroys them.
    /// </summary>
    GameObject[] temp_scrolls;
    void SpawnTempData()
    {
        // Five rows of five elements each, all with their download buttons hidden.
        int row = 5;
        temp_scrolls = new GameObject[row];
        for (int i = 0; i < row; i++)
        {
            GameObject newScroll = Instantiate(scrollCategory, scrollContent) as GameObject;
            newScroll.transform.localScale = Vector3.one;
            newScroll.transform.localPosition = Vector3.zero;
            temp_scrolls[i] = newScroll;
            ScrollElement _scrollElement = newScroll.GetComponent<ScrollElement>();
            if (TextsHolder._instance.RTL)
            {
                _scrollElement.SetRTL();
            }

            for (int j = 0; j < row; j++)
            {
                GameObject vid;
                if (!TextsHolder._instance.RTL)
                {
                    vid = Instantiate(videoElement, _scrollElement.content) as GameObject;
                }
                else
                {
                    vid = Instantiate(rtl_videoElement, _scrollElement.content) as GameObject;
                }

                vid.transform.localScale = Vector3.one;
                vid.transform.localPosition = Vector3.zero;
                vid.GetComponent<VideoElement>().HideDownloadButton();
            }
        }
    }

    /// <summary>
    /// In AlbumScene the request asks for audio and uses a separate cache name, so the audio and
    /// video listings of one series do not overwrite each other. The cache is read before the
    /// response is checked, so a failed request still shows the last saved listing.
    /// </summary>
    IEnumerator GetMediaSeriesData()
    {
        string fileName = "MediaDataSeries" + idSeries.ToString();
        WWWForm form = new WWWForm();
        form.AddField("method", "serie");
        form.AddField("id_serie", idSeries);
        form.AddField("id_parent", UserData.userId);
        if (SceneManager.GetActiveScene().name == "AlbumScene")
        {
            form.AddField("type", "audio");
            fileName = "MediaDataSeries" + idSeries.ToString() + "audio";
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getMediaSeries, rawData, headers);
        yield return www;

        Debug.Log("MediaSeriesData: " + www.text);
        MediaData mediaJson = JsonUtility.FromJson<MediaData>(CachedVideoDesc.Instance.LoadCachedDesc(fileName));

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoSceneLogic] GetMediaSeriesData error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else if (!string.IsNullOrEmpty(www.text))
        {
            mediaJson = JsonUtility.FromJson<MediaData>(www.text);
            CachedVideoDesc.Instance.SaveCachedDesc(fileName, www.text);
        }

        if (mediaJson != null)
        {
            if (!mediaJson.success)
            {
                // A "user blocked" message opens the block alert; any other failure is only
                // logged.
                if (mediaJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                SpawnMediaSeriesContent(mediaJson);
            }
        }
    }
    /// <summary>
    /// Follows the same fetch-and-cache pattern as GetMediaSeriesData, caching under "BannerData"
    /// plus the series id and sending the child id instead of the parent id.
    /// </summary>
    IEnumerator GetBannerData()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "get");
        form.AddField("id_serie", idSeries);
        form.AddField("id_child", ChildData.childId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getBannerData, rawData, headers);
        yield return www;

        Debug.Log("BannerData: " + www.text);
        CharacterData characterJson = JsonUtility.FromJson<CharacterData>(CachedVideoDesc.Instance.LoadCachedDesc("BannerData" + idSeries.ToString()));

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoSceneLogic] GetBannerData error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else if (!string.IsNullOrEmpty(www.text))
        {
            characterJson = JsonUtility.FromJson<CharacterData>(www.text);
            CachedVideoDesc.Instance.SaveCachedDesc("BannerData" + idSeries.ToString(), www.text);
        }

        if (characterJson != null)
        {
            if (!characterJson.success)
            {
                if (characterJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                SetSeriesBanner(characterJson);
            }
        }
    }

    void SetSeriesBanner(CharacterData characterJson)
    {
        if (TextsHolder._instance.RTL)
        {
            SetFont(title);
            SetFont(description);
        }

        // The hide flag blanks the title and description, but the colours and images are still
        // applied.
        if (!characterJson.hide)
        {
            title.text = characterJson.serie.title;
            description.text = characterJson.serie.description;
        }
        else
        {
            title.text = string.Empty;
            description.text = string.Empty;
        }

        title.color = ColorConverter(characterJson.serie.title_color);
        description.color = ColorConverter(characterJson.serie.description_color);
        cam.backgroundColor = ColorConverter(characterJson.serie.color);
        bg.color = ColorConverter(characterJson.serie.color);
        scrolBar.color = ColorConverter(characterJson.serie.color);

        // Banner and background tile download in parallel; only the banner hides loadingHolder
        // when it arrives.
        StartCoroutine(DownloadBanner(characterJson.serie.page_image, banner_img));
        StartCoroutine(DownloadTile(characterJson.serie.background_image, false, tiled_bg));
    }

    /// <summary>
    /// Parses a colour written as three decimal numbers joined by '-', giving full alpha. For
    /// "255-128-0", dashes at 3 and 7 fill indexHolder and the digit counts 3, 3 and 1 give the
    /// substring lengths, producing (255, 128, 0). "--", empty and null give white. Each part must
    /// be 0 to 255 or byte.Parse throws, and more than two dashes throw an index error.
    /// </summary>
    Color32 ColorConverter(string colorString)
    {
        byte b_blue = 0;
        byte c_green = 0;


        if (colorString != "--" && colorString != string.Empty && colorString != null)
        {
            int[] indexHolder = new int[2] {  0, 0 };
            int[] numCountHolder = new int[3] { 0, 0, 0 };
            int cur = 0;
            for (int i = 0; i < colorString.Length; i++)
            {
                if (colorString[i] == '-')
                {
                    indexHolder[cur] = i;
                    cur = cur + 1;
                }
                else
                {
                    numCountHolder[cur] = numCountHolder[cur] + 1;
                }
            }

            byte a_red = byte.Parse(colorString.Substring(0, numCountHolder[0]));
            c_green = byte.Parse(colorString.Substring(indexHolder[0] + 1, numCountHolder[1]));
            b_blue = byte.Parse(colorString.Substring(indexHolder[1] + 1, numCountHolder[2]));

            return new Color32(a_red, c_green, b_blue, 255);
        }
        else
        {
            return Color.white;
        }
    }

    /// <summary>
    /// An empty URL hides the image. Spaces are escaped as %20 before the request. On success the
    /// sprite fades from transparent to white over half a second using DOTween, and on failure a
    /// connectivity check runs. isSimple switches the image to Simple with preserved aspect,
    /// whatever the download result.
    /// </summary>
    IEnumerator DownloadTile(string spriteUrl, bool isSimple, Image img)
    {
        if (spriteUrl != string.Empty)
        {
            spriteUrl = spriteUrl.Replace(" ", "%20");
            WWW imageFromServer = new WWW(spriteUrl);

            yield return imageFromServer;
            if (imageFromServer.error == null)
            {
                img.sprite = Sprite.Create(imageFromServer.texture, new Rect(0, 0, imageFromServer.texture.width, imageFromServer.texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                img.color = new Color(0, 0, 0, 0);
                img.DOColor(Color.white, 0.5f);
            }
            else
            {
                CheckConnection.instance.CheckInternetConnection();
            }

            if (isSimple)
            {
                img.type = Image.Type.Simple;
                img.preserveAspect = true;
            }
        }
        else
        {
            img.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Like DownloadTile, but it also treats a null URL as missing and hides loadingHolder once the
    /// banner appears; after a failure loadingHolder stays visible.
    /// </summary>
    IEnumerator DownloadBanner(string spriteUrl, Image img)
    {
        if (spriteUrl != null && spriteUrl != string.Empty)
        {
            spriteUrl = spriteUrl.Replace(" ", "%20");
            WWW imageFromServer = new WWW(spriteUrl);

            yield return imageFromServer;
            if (imageFromServer.error == null)
            {
                img.sprite = Sprite.Create(imageFromServer.texture, new Rect(0, 0, imageFromServer.texture.width, imageFromServer.texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                img.color = new Color(0, 0, 0, 0);
                img.DOColor(Color.white, 0.5f);
                loadingHolder.SetActive(false);
            }
            else
            {
                CheckConnection.instance.CheckInternetConnection();
            }
        }
        else
        {
            img.gameObject.SetActive(false);
        }
    }

    void SpawnMediaSeriesContent(MediaData mediaJson)
    {
        SpawnScrolls(mediaJson);
        // Moves endSpace after the new rows so the padding stays at the bottom of the scroll.
        endSpace.SetAsLastSibling();
    }

    /// <summary>
    /// Destroys the placeholders, then adds one row per category; in RTL mode each row gets the RTL
    /// layout, the RTL font and a reversed title.
    /// </summary>
    void SpawnScrolls(MediaData mediaJson)
    {
        if (temp_scrolls != null)
        {
            for (int i = 0; i < temp_scrolls.Length; i++)
            {
                Destroy(temp_scrolls[i]);
            }
        }

        for (int i = 0; i < mediaJson.categories.Length; i++)
        {
            GameObject newScroll = Instantiate(scrollCategory, scrollContent) as GameObject;
            newScroll.transform.localScale = Vector3.one;
            newScroll.transform.localPosition = Vector3.zero;
            ScrollElement _scrollElement = newScroll.GetComponent<ScrollElement>();
            if (TextsHolder._instance.RTL)
            {
                _scrollElement.SetRTL();
                SetFont(_scrollElement.title);
                _scrollElement.title.text = FlipText.FlipString(mediaJson.categories[i].name);
            }
            else
            {
                _scrollElement.title.text = mediaJson.categories[i].name;
            }
            _scrollElement.title.color = ColorConverter(mediaJson.categories[i].title_color);


            SpawnVideos(mediaJson, i, _scrollElement.content);
        }
    }

    void SpawnVideos(MediaData mediaJson, int index, Transform content)
    {
        for (int i = 0; i < mediaJson.categories[index].videos.Length; i++)
        {
            GameObject vid;
            if (!TextsHolder._instance.RTL)
            {
                vid = Instantiate(videoElement, content) as GameObject;
            }
            else
            {
                vid = Instantiate(rtl_videoElement, content) as GameObject;

                // Moving each new element to the front reverses the sibling order: videos A, B, C
                // end up as C, B, A.
                vid.transform.SetAsFirstSibling();
            }


            vid.transform.localScale = Vector3.one;
            vid.transform.localPosition = Vector3.zero;
            MediaData.VideoElements element = mediaJson.categories[index].videos[i];
            // A downloadable value of 0 hides the download button; any other value leaves it
            // shown.
            if (element.downloadable == 0)
            {
                vid.GetComponent<VideoElement>().HideDownloadButton();
            }
            vid.GetComponent<VideoElement>().RemoveFake();
            vid.GetComponent<VideoElement>().SetElementData(element.id, element.thumbnail, element.name, element.serie,
                element.length, element.stream_main_link, element.stream_alternative_link, element.description, true,
                element.fullName, element.accessible, false, //USE THIS FOR LOCK
                element.show, element.a_name, content.GetComponentInParent<ScrollRect>(), element.download_sd);
            // videosToDownload accumulates across all categories, so after each category the loop
            // below renumbers every element from 0 upward in spawn order.
            videosToDownload.Add(vid.GetComponent<VideoElement>());
        }

        for (int i = 0; i < videosToDownload.Count; i++)
        {
            videosToDownload[i].index = i;
        }
    } 

    /// <summary>
    /// Uses the fade transition when a loading overlay exists and otherwise loads the scene
    /// directly.
    /// </summary>
    public void ChangeScene(string scene)
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.FadeAndLoad(null, new Color(0.87058823529f, 0.43529411764f, 0.17647058823f), scene);
        }
        else
        {
            SceneManager.LoadScene(scene);
        }
    }

    /// <summary>
    /// Forwards the status to the first element with a matching id; an unknown id does nothing.
    /// </summary>
    public void CheckDownloadStatus(int _id, int _isSuccess)
    {
        for (int i = 0; i < videosToDownload.Count; i++)
        {
            if (videosToDownload[i].id == _id)
            {
                videosToDownload[i].ChengeDownloadStatus(_isSuccess);
                break;
            }
        }
    }

    /// <summary>
    /// Editor context-menu entry that unlocks every spawned element.
    /// </summary>
    [ContextMenu("UNLOCK ALL")]
    public void UnlockVideos()
    {
        for (int i = 0; i < videosToDownload.Count; i++)
        {
            videosToDownload[i].UnlockElement();
        }
    }
}
