/*
 * Builds the browsing screen for videos or songs. Start fills four areas with placeholder items:
 * the promoted top carousel, the series row, the recommended row and a column of category rows.
 * Four coroutines then each POST to the server, fall back to a cached JSON copy, and swap the
 * placeholders for real elements. The active scene name picks audio or video requests and cache
 * file names. Static fields carry scroll offsets across scene loads, a pending deep-link id is
 * played by whichever spawn step first meets it, and Update hides category items far from an
 * anchor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class VideoSceneLogic : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy, so it points at the live screen only while this
    /// object exists.
    /// </summary>
    public static VideoSceneLogic instance;

    public RectTransform topContent;
    public RectTransform seriesContent;
    public RectTransform recommendedContent;
    public RectTransform scrollContent;
    public RectTransform endSpace;
    public GameObject scrollCategory;
    public GameObject seriesElement;
    public GameObject popularElement;
    public GameObject rtl_popularElement;
    public GameObject videoElement;
    public GameObject rtl_videoElement;

    public TopVideoScroll topVideoScroll;
    public ScrollElement recommendedScroll;

    /// <summary>
    /// Running counter shared by all category rows and never reset. It is incremented before use,
    /// so the first media video gets index 1, the second gets 2, and so on across rows.
    /// </summary>
    int x;
    public GameObject ancor;
    /// <summary>
    /// Distance in world units from ancor within which Update keeps a category item visible.
    /// </summary>
    public int dis = 20;
    /// <summary>
    /// Seconds since the pointer was last held down; Update culls items only while this is under 1.
    /// </summary>
    float timer;
    bool inActoin;
    /// <summary>
    /// Every spawned video element, from both the recommended and category rows, so
    /// CheckDownloadStatus and UnlockVideos can reach them by scanning.
    /// </summary>
    List<VideoElement> videosToDownload;
    List<PromotedElement> promotedToDownload;
    /// <summary>
    /// Placeholder objects from SpawnTempData, each destroyed by the spawn method that brings the
    /// real data for its area.
    /// </summary>
    GameObject[] temp_scrolls;
    GameObject[] temp_series;
    GameObject[] temp_promoted;
    GameObject[] recommendedElements;
    int videoId;
    bool isDeepLink = false;

    /// <summary>
    /// Content transforms of the category rows, in the same order as the server's categories;
    /// SaveScrollsPos reads their offsets.
    /// </summary>
    public RectTransform[] media_scrolls;
    /// <summary>
    /// These statics outlive the scene, so returning to it restores the rows. ChangeScene clears
    /// the flag so a deliberate navigation starts unscrolled.
    /// </summary>
    public static bool isSavedScrollPos;
    public static float series_scroll_pos;
    public static float recomended_scroll_pos;
    public static float[] media_scroll_pos;

    /// <summary>
    /// Only category-row videos, in spawn order. Because x is incremented before being stored, the
    /// element at list position p has index p + 1.
    /// </summary>
    public List<VideoElement> VideoElements = new List<VideoElement>();
    /// <summary>
    /// Recommended elements in JSON order; the element at position i has index i, even in RTL where
    /// they are drawn reversed.
    /// </summary>
    public List<VideoElement> recomended = new List<VideoElement>();
    /// <summary>
    /// Not assigned here. It is read by the next/previous properties, by DisablePreButton and by
    /// the video player subclass to choose what plays next.
    /// </summary>
    public int curVideoIndex;

    public bool IsRecommendedContent;

    public GameObject backNavigationCanvas;

    /// <summary>
    /// Plain offset with no clamping, so callers must keep it inside the list they index.
    /// </summary>
    public int nextVideoIndex
    {
        get
        {
            return curVideoIndex + 1;
        }
    }

    public int preVideoIndex
    {
        get
        {
            return curVideoIndex - 1;
        }
    }

    void OnEnable()
    {
        instance = this;
        videosToDownload = new List<VideoElement>();
        promotedToDownload = new List<PromotedElement>();

        // In right-to-left layouts the recommended row is flipped, and the series content is
        // pinned to its parent's right edge. Items then grow leftward from the right.
        if (TextsHolder._instance.RTL)
        {
            recommendedScroll.SetRTL();
          
            seriesContent.pivot = new Vector2(1, .5f);
            seriesContent.anchorMin = new Vector2(1, .5f);
            seriesContent.anchorMax = new Vector2(1, .5f);
            seriesContent.anchoredPosition = Vector3.zero;
        }
        // Reports entry to the songs section when the active scene is "SongScene", and to the
        // shows section for any other scene.
        if (SceneManager.GetActiveScene().name == "SongScene")
            UserReports.instance.SendEntering_Songs();
        else
            UserReports.instance.SendEntering_Shows();
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Records the current horizontal offsets of the recommended row, the series row and every
    /// category row. The spawn methods reapply them after the next load. The category array is
    /// resized to the current row count.
    /// </summary>
    public void SaveScrollsPos()
    {
        isSavedScrollPos = true;
        recomended_scroll_pos = recommendedContent.anchoredPosition.x;
        series_scroll_pos = seriesContent.anchoredPosition.x;
        media_scroll_pos = new float[media_scrolls.Length];
        for (int i = 0; i < media_scrolls.Length; i++)
        {
            media_scroll_pos[i] = media_scrolls[i].anchoredPosition.x;
        }
    }

    /// <summary>
    /// Swaps a Source Sans Pro font for the matching RTL font loaded from Resources. Semibold and
    /// Bold both map to Assistant-Bold, and any unrecognised font name gets Assistant-Regular.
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

    /// <summary>
    /// Only stores the id. The first spawn loop that meets an element with this id plays it and
    /// clears the flag, so at most one element is started. Which one depends on which request
    /// returns first.
    /// </summary>
    public void DeepLinkToVod(int _videoId)
    {
        Debug.Log("Deep linked : " + _videoId);
        videoId = _videoId;
        isDeepLink = true;
    }

    /// <summary>
    /// Placeholders must exist before the coroutines start, because each spawn method destroys its
    /// area's placeholders. The four requests run concurrently and may finish in any order.
    /// </summary>
    void Start()
    {
        if (GenericLoading._instance)
            GenericLoading._instance.HideLoadingInTime(1f);
        SpawnTempData();
        StartCoroutine(GetRecomendedData());
        StartCoroutine(GetMediaData());
        StartCoroutine(GetSeriesData());
        StartCoroutine(GetTopData());
        if (StatsBar.instance)
            StatsBar.instance.ShowStatsBar();
    }

    /// <summary>
    /// Reruns only the recommended request. SpawnRecomended then replaces the existing recommended
    /// elements.
    /// </summary>
    public void GetNewRecommended()
    {
        StartCoroutine(GetRecomendedData());
    }

    /// <summary>
    /// Fills every area with 5 dummy items so the screen has shape before data arrives. That makes
    /// 5 promoted cards, 5 series tiles and 5 category rows holding 5 videos each, 25 in all.
    /// </summary>
    void SpawnTempData()
    {
        int count = 5;
        topVideoScroll.menuElements = new RectTransform[count];
        temp_promoted = new GameObject[count];
        temp_series = new GameObject[count];
        temp_scrolls = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            GameObject temp;
            if (!TextsHolder._instance.RTL)
                temp = Instantiate(popularElement, topContent);
            else
                temp = Instantiate(rtl_popularElement, topContent);
            // Same 0.94 scale as SpawnTopContent, so the carousel spacing does not jump when real
            // cards replace these.
            temp.transform.localScale = new Vector3(0.94f, 0.94f, 0.94f);
            temp.transform.localPosition = Vector3.zero;
            temp_promoted[i] = temp;
            topVideoScroll.menuElements[i] = temp.GetComponent<RectTransform>();
        }
        // The carousel's menuElements must be filled before CalculateDistance, which is called
        // again once real cards exist.
        topVideoScroll.CalculateDistance();
        for (int i = 0; i < count; i++)
        {
            GameObject temp = Instantiate(seriesElement, seriesContent);
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            temp_series[i] = temp;
        }
        for (int i = 0; i < count; i++)
        {
            GameObject temp = Instantiate(scrollCategory, scrollContent);
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            temp_scrolls[i] = temp;
            ScrollElement scroll = temp.GetComponent<ScrollElement>();

            if (TextsHolder._instance.RTL)
                scroll.SetRTL();

            // These dummy videos are children of the placeholder row, so destroying the row in
            // SpawnScrolls removes them too. They are not tracked anywhere else.
            for (int j = 0; j < count; j++)
            {
                GameObject temp_video;
                if (!TextsHolder._instance.RTL)
                    temp_video = Instantiate(videoElement, scroll.content);
                else
                    temp_video = Instantiate(rtl_videoElement, scroll.content);
                temp_video.transform.localScale = Vector3.one;
                temp_video.transform.localPosition = Vector3.zero;
                temp_video.GetComponent<VideoElement>().HideDownloadButton();
            }
        }
    }

    /// <summary>
    /// Requests the promoted videos. The cached copy is parsed first and stays in use when the
    /// request fails or returns empty text. A non-empty response replaces it and is written back to
    /// the cache.
    /// </summary>
    IEnumerator GetTopData()
    {
        string fileName = "TopDataVOD";
        WWWForm form = new WWWForm();
        form.AddField("method", "all");
        if (SceneManager.GetActiveScene().name == "SongScene")
        {
            form.AddField("type", "audio");
            fileName = "TopDataAudio";
        }
        form.AddField("id_child", ChildData.childId);

        // The form's own headers are extended with two extra key/value pairs taken from ServerData
        // before sending.
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(form));
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.topVideos, rawData, headers);
        yield return www;
        Debug.Log("top json: " + www.text);
        TopData topJson = JsonUtility.FromJson<TopData>(CachedVideoDesc.Instance.LoadCachedDesc(fileName));
        Debug.Log(JsonUtility.FromJson<TopData>(CachedVideoDesc.Instance.LoadCachedDesc(fileName)));
        Debug.Log(www.text);
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoSceneLogic] GetRecomendedData error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                topJson = JsonUtility.FromJson<TopData>(www.text);
                CachedVideoDesc.Instance.SaveCachedDesc(fileName, www.text);
            }
        }

        // Cached or fresh, the data is only used when success is true. A "user blocked" message
        // shows the blocking popup, and nothing is spawned for this area.
        if (topJson != null)
        {
            if (!topJson.success)
            {
                if (topJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                SpawnTopContent(topJson);
            }
        }
    }

    /// <summary>
    /// Same cache-then-network pattern as GetTopData. It sends type "audio" for "SongScene",
    /// "video" for "VideoScene", and no type for any other scene.
    /// </summary>
    IEnumerator GetRecomendedData()
    {
        string fileName = "RecomendedVOD";
        WWWForm form = new WWWForm();
        form.AddField("method", "all");
        form.AddField("id_child", ChildData.childId);

        if (SceneManager.GetActiveScene().name == "SongScene")
        {
            form.AddField("type", "audio");
            fileName = "RecomendedAudio";
        }
        else if (SceneManager.GetActiveScene().name == "VideoScene")
        {
            form.AddField("type", "video");
            fileName = "RecomendedVOD";
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getRecomended, rawData, headers);
        yield return www;
        Debug.Log(www.text);
        // Parsed before the network result is checked, so a failed request can still spawn from
        // the last saved response.
        RecommendedData recommendedJson = JsonUtility.FromJson<RecommendedData>(CachedVideoDesc.Instance.LoadCachedDesc(fileName));
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoSceneLogic] GetRecomendedData error");
            CheckConnection.instance.CheckInternetConnection();
            // The row is hidden on network failure even though cached data may spawn it
            // afterwards. SpawnRecomended does not re-activate it.
            recommendedScroll.gameObject.SetActive(false);
        }
        else
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                recommendedJson = JsonUtility.FromJson<RecommendedData>(www.text);
                CachedVideoDesc.Instance.SaveCachedDesc(fileName, www.text);
            }
        }

        if (recommendedJson != null)
        {
            if (!recommendedJson.success)
            {
                if (recommendedJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("not success");
                recommendedScroll.gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("success");
                SpawnRecomended(recommendedJson);
            }
        }
    }

    /// <summary>
    /// Sends id_parent from the user data rather than id_child. After the media request it also
    /// POSTs the same form body to the userDevices endpoint. The media result is parsed only after
    /// both complete, and the second response is only logged.
    /// </summary>
    IEnumerator GetMediaData()
    {
        string fileName = "MediaDataVOD";
        WWWForm form = new WWWForm();
        form.AddField("method", "all");
        form.AddField("id_parent", UserData.userId);

        if (SceneManager.GetActiveScene().name == "SongScene")
        {
            form.AddField("type", "audio");
            fileName = "MediaDataAudio";
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getMedia, rawData, headers);
        yield return www;

        WWW wwe = new WWW(ServerData.Instance.serverURL + ServerData.Instance.userDevices, rawData, headers);
        yield return wwe;

        Debug.Log(wwe.text);

        MediaData mediaJson = JsonUtility.FromJson<MediaData>(CachedVideoDesc.Instance.LoadCachedDesc(fileName));

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoSceneLogic] GetMediaData error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                mediaJson = JsonUtility.FromJson<MediaData>(www.text);

                CachedVideoDesc.Instance.SaveCachedDesc(fileName, www.text);
            }
        }

        if (mediaJson != null)
        {
            if (!mediaJson.success)
            {
                if (mediaJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                SpawnMediaContent(mediaJson);
            }
        }
    }

    /// <summary>
    /// Series tiles follow the same cache-then-network pattern as the other requests, keyed by
    /// child id.
    /// </summary>
    IEnumerator GetSeriesData()
    {
        string fileName = "SeriesDataVOD";
        WWWForm form = new WWWForm();
        form.AddField("method", "all");
        form.AddField("id_child", ChildData.childId);
        if (SceneManager.GetActiveScene().name == "SongScene")
        {
            form.AddField("type", "audio");
            fileName = "SeriesDataAudio";
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getSeries, rawData, headers);
        yield return www;

        SeriesData seriesJson = JsonUtility.FromJson<SeriesData>(CachedVideoDesc.Instance.LoadCachedDesc(fileName));

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[VideoSceneLogic] GetMediaData error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            if (!string.IsNullOrEmpty(www.text))
            {
                seriesJson = JsonUtility.FromJson<SeriesData>(www.text);

                CachedVideoDesc.Instance.SaveCachedDesc(fileName, www.text);
            }
        }

        if (seriesJson != null)
        {
            if (!seriesJson.success)
            {
                if (seriesJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                SpawnSeriesContent(seriesJson);
            }
        }
    }

    /// <summary>
    /// This can run again through GetNewRecommended. The old elements are destroyed and recomended
    /// is rebuilt here, but videosToDownload keeps growing with every call.
    /// </summary>
    void SpawnRecomended(RecommendedData mediaJson)
    {
        // An empty list hides the row and returns before the previous elements are destroyed, so
        // they stay under the hidden row.
        if (mediaJson.videos.Length == 0)
        {
            recommendedScroll.gameObject.SetActive(false);
            return;
        }

        // Removes elements from an earlier call; on the first call this is null and the loop is
        // skipped.
        if (recommendedElements != null)
            for (int i = 0; i < recommendedElements.Length; i++)
            {
                Destroy(recommendedElements[i]);
            }

        if (TextsHolder._instance.RTL)
        {
            SetFont(recommendedScroll.title);
            recommendedScroll.title.text = FlipText.FlipString(mediaJson.name);
        }
        else
            recommendedScroll.title.text = mediaJson.name;
        // Resets the row to its start before refilling. A saved offset is reapplied at the end.
        recommendedContent.localPosition = Vector3.zero;
        recomended.Clear();
        recommendedElements = new GameObject[mediaJson.videos.Length];
        for (int i = 0; i < mediaJson.videos.Length; i++)
        {
            GameObject temp;
            if (!TextsHolder._instance.RTL)
                temp = Instantiate(videoElement, recommendedContent);
            else
            {
                temp = Instantiate(rtl_videoElement, recommendedContent);
                // Moving each new item to the front draws the row in reverse JSON order for RTL.
                // recomended keeps JSON order.
                temp.transform.SetAsFirstSibling();
            }
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            recommendedElements[i] = temp;
            RecommendedData.VideoElements mediaElement = mediaJson.videos[i];

            if (mediaElement.downloadable == 0)
                temp.GetComponent<VideoElement>().HideDownloadButton();

            temp.GetComponent<VideoElement>().RemoveFake();
            temp.GetComponent<VideoElement>().SetElementData(mediaElement.id, mediaElement.thumbnail,
           mediaElement.serie, mediaElement.name, mediaElement.length, mediaElement.stream_main_link,
           mediaElement.stream_alternative_link, mediaElement.description, false, mediaElement.fullName, mediaElement.accessible, true, mediaElement.show, mediaElement.a_name, recommendedContent.GetComponentInParent<ScrollRect>(),mediaElement.download_sd, 0);
            // Index equals both the JSON position and the position in recomended, which is what
            // nextVideoIndex addresses.
            temp.GetComponent<VideoElement>().index = i;
            temp.GetComponent<VideoElement>().recommendedContent = true;
            videosToDownload.Add(temp.GetComponent<VideoElement>());
            recomended.Add(temp.GetComponent<VideoElement>());
            if (isDeepLink && videoId == mediaElement.id)
            {
                Debug.Log("<color=red> isDeepLink </color>");
                isDeepLink = false;
                temp.GetComponent<VideoElement>().PlayVideo();
            }
        }
        // Layout is rebuilt first so the content has its final width; setting the saved offset
        // before that would be measured against the placeholder size.
        if (isSavedScrollPos)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(recommendedContent);
            recommendedContent.anchoredPosition = new Vector2(recomended_scroll_pos, recommendedContent.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Destroys placeholders only; calling this again would add to cards already present under
    /// topContent.
    /// </summary>
    void SpawnTopContent(TopData topJson)
    {
        if (temp_promoted != null)
            for (int i = 0; i < temp_promoted.Length; i++)
            {
                Destroy(temp_promoted[i]);
            }

        // Replaces the carousel's element array with the real cards, sized to the server's list.
        // An empty list gives an empty carousel.
        topVideoScroll.menuElements = new RectTransform[topJson.videos.Length];
        for (int i = 0; i < topJson.videos.Length; i++)
        {
            GameObject temp;
            if (!TextsHolder._instance.RTL)
                temp = Instantiate(popularElement, topContent);
            else
                temp = Instantiate(rtl_popularElement, topContent);
            temp.transform.localScale = new Vector3(0.94f, 0.94f, 0.94f);
            temp.transform.localPosition = Vector3.zero;
            topVideoScroll.menuElements[i] = temp.GetComponent<RectTransform>();
            TopData.TopVideos topElement = topJson.videos[i];
            temp.GetComponent<PromotedElement>().SetElementData(topElement.id, topElement.promoted_image,
            topElement.serie, topElement.name, topElement.length,
            topElement.stream_main_link, topElement.stream_alternative_link, topElement.description, topElement.fullName, topElement.accessible, topElement.show, topElement.a_name,topElement.download_sd);

            promotedToDownload.Add(temp.GetComponent<PromotedElement>());
            if (isDeepLink && videoId == topElement.id)
            {
                Debug.Log("<color=red> isDeepLink </color>");
                isDeepLink = false;
                temp.GetComponent<PromotedElement>().PlayVideo();
            }
        }
        // Recomputes carousel spacing now that the real cards replace the 5 placeholders.
        topVideoScroll.CalculateDistance();
    }

    /// <summary>
    /// Destroys the placeholder tiles, then adds one tile per series. Each tile gets only its image
    /// and id, and in RTL the tiles are inserted at the front so the order is reversed.
    /// </summary>
    void SpawnSeriesContent(SeriesData seriesJson)
    {
        if (temp_series != null)
            for (int i = 0; i < temp_series.Length; i++)
            {
                Destroy(temp_series[i]);
            }
        for (int i = 0; i < seriesJson.series.Length; i++)
        {
            GameObject temp = Instantiate(this.seriesElement, seriesContent);
            if (TextsHolder._instance.RTL)
            {
                temp.transform.SetAsFirstSibling();
            }
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            SeriesData.SeriesInfo seriesElement = seriesJson.series[i];
            temp.GetComponent<SeriesElement>().SetElementData(seriesElement.image, seriesElement.id);
        }

        if (isSavedScrollPos)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(seriesContent);
            seriesContent.anchoredPosition = new Vector2(series_scroll_pos, seriesContent.anchoredPosition.y);
        }
    }

    void SpawnMediaContent(MediaData mediaJson)
    {
        SpawnScrolls(mediaJson);
    }

    /// <summary>
    /// Replaces the placeholder rows with one horizontal row per category and fills each through
    /// SpawnVideos. Any saved offsets are then restored.
    /// </summary>
    void SpawnScrolls(MediaData mediaJson)
    {
        if (temp_scrolls != null)
            for (int i = 0; i < temp_scrolls.Length; i++)
            {
                Destroy(temp_scrolls[i]);
            }
        // Rebuilt to the new category count, so offsets saved from a screen with more rows are
        // skipped below.
        media_scrolls = new RectTransform[mediaJson.categories.Length];
        for (int i = 0; i < mediaJson.categories.Length; i++)
        {
            GameObject temp = Instantiate(scrollCategory, scrollContent);
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            ScrollElement scroll = temp.GetComponent<ScrollElement>();
            media_scrolls[i] = scroll.content;
            if (TextsHolder._instance.RTL)
            {
                SetFont(scroll.title);
                scroll.SetRTL();
                scroll.title.text = FlipText.FlipString(mediaJson.categories[i].name);
            }
            else
                scroll.title.text = mediaJson.categories[i].name;
            SpawnVideos(mediaJson, i, scroll.content);
            // Keeps the spacer after the newest row so it stays at the bottom of the column.
            endSpace.SetAsLastSibling();

        }
        if (isSavedScrollPos)
        {
            // Applies min(saved count, current count) offsets. For example, 4 saved and 3 rows
            // restores rows 0 to 2. No layout rebuild happens here before the offsets are set.
            for (int i = 0; i < media_scroll_pos.Length; i++)
            {
                if (media_scrolls.Length > i)
                {
                    media_scrolls[i].anchoredPosition = new Vector2(media_scroll_pos[i], media_scrolls[i].anchoredPosition.y);
                }
            }
        }
    }

    /// <summary>
    /// Adds one element per video of category index into the given row, and appends each to
    /// videosToDownload and VideoElements.
    /// </summary>
    void SpawnVideos(MediaData mediaJson, int index, Transform content)
    {
        for (int i = 0; i < mediaJson.categories[index].videos.Length; i++)
        {
            // The check runs before spawning, so indices 0 to 100 pass and at most 101 videos are
            // shown per category.
            if (i > 100)
                break;
            x++;
            GameObject temp;
            if (!TextsHolder._instance.RTL)
                temp = Instantiate(videoElement, content);
            else
            {
                temp = Instantiate(rtl_videoElement, content);
                temp.transform.SetAsFirstSibling();
            }
            temp.transform.localScale = Vector3.one;
            temp.transform.localPosition = Vector3.zero;
            MediaData.VideoElements mediaElement = mediaJson.categories[index].videos[i];

            if (mediaElement.downloadable == 0)
                temp.GetComponent<VideoElement>().HideDownloadButton();

            temp.GetComponent<VideoElement>().RemoveFake();
            temp.GetComponent<VideoElement>().SetElementData(mediaElement.id, mediaElement.thumbnail,
            mediaElement.serie, mediaElement.name, mediaElement.length, mediaElement.stream_main_link,
            mediaElement.stream_alternative_link, mediaElement.description, false, mediaElement.fullName, mediaElement.accessible, false, mediaElement.show, mediaElement.a_name, content.GetComponentInParent<ScrollRect>(), mediaElement.download_sd, 0);
            videosToDownload.Add(temp.GetComponent<VideoElement>());


            // Uses the global counter rather than i, so indices continue across rows. With rows of
            // 3 and 2 videos, they get 1, 2, 3, 4 and 5.
            temp.GetComponent<VideoElement>().index = x;
            var v = temp.GetComponent<VideoElement>();
            VideoElements.Add(v);
            if (isDeepLink && videoId == mediaElement.id)
            {
                Debug.Log("<color=red> isDeepLink </color>");
                isDeepLink = false;
                temp.GetComponent<VideoElement>().PlayVideo();
            }
        }
    }

    /// <summary>
    /// Clears the saved-scroll and deep-link state before leaving, so the next visit starts fresh.
    /// It fades through the loading screen when one exists and otherwise loads directly.
    /// </summary>
    public void ChangeScene(string scene)
    {
        isSavedScrollPos = false;
        isDeepLink = false;
        if (GenericLoading._instance)
            GenericLoading._instance.FadeAndLoad(null, new Color32(21, 30, 75, 255), scene);
        else
            SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Matches by id across all spawned elements. A video appearing in several rows has each copy
    /// updated.
    /// </summary>
    public void CheckDownloadStatus(int _id, int _isSuccess)
    {
        for (int i = 0; i < videosToDownload.Count; i++)
        {
            if (videosToDownload[i].id == _id)
                videosToDownload[i].ChengeDownloadStatus(_isSuccess);
        }
    }

    /// <summary>
    /// Hides and disables category videos far from ancor to save work while scrolling. Holding the
    /// pointer resets the timer, and after release culling continues for one more second. Before
    /// the first press timer stays at 0, so culling runs every frame.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            timer = 0;
            inActoin = true;
        }

        if (inActoin)
            timer += Time.deltaTime;

        if (timer < 1)
        {
            foreach (var v in VideoElements)
            {
                // A missing anchor leaves Update entirely, so no visibility changes happen.
                if (ancor == null)
                {
                    return;
                }

                // Within dis the element is shown and enabled, and beyond it is faded to alpha 0
                // and disabled. The alpha checks avoid reassigning an unchanged state each frame.
                if (Vector3.Distance(ancor.transform.position, v.transform.position) < dis)
                {
                    if (v.GetComponent<CanvasGroup>().alpha != 1)
                    {
                        v.GetComponent<VideoElement>().enabled = true;
                        v.GetComponent<CanvasGroup>().alpha = 1;
                    }
                }
                else
                {
                    if (v.GetComponent<CanvasGroup>().alpha != 0)
                    {
                        v.GetComponent<VideoElement>().enabled = false;
                        v.GetComponent<CanvasGroup>().alpha = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs from the component's context menu. It calls UnlockElement on every spawned video and
    /// promoted element.
    /// </summary>
    [ContextMenu("unlock all movies")]
    public void UnlockVideos()
    {
        for (int i = 0; i < videosToDownload.Count; i++)
        {
            videosToDownload[i].UnlockElement();
        }
        for (int i = 0; i < promotedToDownload.Count; i++)
        {
            promotedToDownload[i].UnlockElement();
        }
    }

    /// <summary>
    /// Parses a "R-G-B" string of decimal byte values into an opaque colour. For "12-34-56", len
    /// becomes {2,2,2} and loc {2,5}, giving R=12, G=34, B=56. The string must contain exactly two
    /// dashes and values from 0 to 255.
    /// </summary>
    Color32 ColorConverter(string colorString)
    {
        // "--", empty and null all fall through to white.
        if (colorString != "--" && colorString != string.Empty && colorString != null)
        {
            int[] loc = new int[2];
            int[] len = new int[3];
            int n = 0;
            // Each dash records its position and moves to the next component; every other
            // character lengthens the current component.
            for (int l = 0; l < colorString.Length; l++)
            {
                if (colorString[l] == '-')
                {
                    loc[n] = l;
                    n++;
                }
                else
                {
                    len[n]++;
                }
            }
            byte R = byte.Parse(colorString.Substring(0, len[0]));
            byte G = byte.Parse(colorString.Substring(loc[0] + 1, len[1]));
            byte B = byte.Parse(colorString.Substring(loc[1] + 1, len[2]));

            return new Color32(R, G, B, 255);
        }
        return Color.white;
    }

    public GameObject[] preButton;

    /// <summary>
    /// With index 0 or less the previous buttons are hidden in every case. In category playback
    /// they are also hidden at index 1, the lowest index a category video gets.
    /// </summary>
    public void DisablePreButton()
    {
        if(curVideoIndex <= 0)
        {
            for (int i = 0; i < preButton.Length; i++)
            {
                preButton[i].SetActive(false);
            }
        }
        if (!IsRecommendedContent && curVideoIndex <= 1)
        {
            for (int i = 0; i < preButton.Length; i++)
            {
                preButton[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows all previous buttons unconditionally; DisablePreButton hides them again where needed.
    /// </summary>
    public void EnablePreButton()
    {
        for (int i = 0; i < preButton.Length; i++)
        {
            preButton[i].SetActive(true);
        }
    }
}
