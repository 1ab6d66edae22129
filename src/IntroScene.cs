/*
 * Plays a random intro video from StreamingAssets while asking the server whether this build
 * version is current, and leaves the scene once both have finished. A video end or error sets
 * videoStop and calls OnVideoEnd; the version request sets isGotInfo and calls OnVideoEnd again if
 * the video already stopped, so whichever finishes second moves on. Status 1 loads Initialization,
 * 0 shows the update popup with the server's text, and -1 (request or parse failure) goes to
 * Initialization through the fade. Start also seeds bundled game caches into persistent storage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Video;

/// <summary>
/// JsonUtility fills fields by matching JSON keys to field names, and it needs Serializable on both
/// the outer and the nested class.
/// </summary>
[System.Serializable]
public class ABCTraceData
{
    [System.Serializable]
    public class QuestionData
    {
        public string textChar;
        public string textName;
        public string imageName;
        public string image;
        public string shape;
        public string song;
    }
    public string message;
    public bool success;
    public QuestionData[] questions;
    public int averageTime;
    public int percent;
}

public class IntroScene : MonoBehaviour
{
    public UnityEngine.Video.VideoPlayer VideoPlayer;
    public string[] videoUrls;
    /// <summary>
    /// Folder under StreamingAssets that holds the intro videos.
    /// </summary>
    public string Path = "solrevex";
    [Space(20)]
    public Lang_ScriptableObject langScrObj;
    public GameObject versionPop;
    public Text versionPop_text;
    public Text button_text;
    /// <summary>
    /// The two flags gate OnVideoEnd: it navigates only once the version info has arrived.
    /// </summary>
    private bool isGotInfo = false;
    private bool videoStop = false;
    private VersionData versionjson;

    void OnEnable()
    {
        // The video starts 0.1 seconds later, while the version request starts at once.
        Invoke("init", 0.1f);
        StartCoroutine(CheckVersion());
    }
    void init()
    {
        // Random.Range with int bounds excludes the upper bound, so with three URLs the index is
        // 0, 1 or 2.
        string statupVideoUrl = (Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar + Path + System.IO.Path.DirectorySeparatorChar + videoUrls[Random.Range(0, videoUrls.Length)]);
        this.VideoPlayer.url = statupVideoUrl;

        this.VideoPlayer.loopPointReached += this.VideoPlayerOnloopPointReached;
        this.VideoPlayer.errorReceived += this.VideoPlayerOnerrorReceived;

        this.VideoPlayer.Play();
    }

    private void VideoPlayerOnloopPointReached(UnityEngine.Video.VideoPlayer source)
    {
        OnEnd();
    }

    /// <summary>
    /// An error is treated like the end of playback, so a broken video still lets the scene move
    /// on.
    /// </summary>
    private void VideoPlayerOnerrorReceived(UnityEngine.Video.VideoPlayer source, string message)
    {
        OnEnd();
    }

    void OnDisable()
    {
        // OnEnable reruns init each time, so removing the handlers here stops them from stacking
        // on a later enable.
        this.VideoPlayer.loopPointReached -= this.VideoPlayerOnloopPointReached;
        this.VideoPlayer.errorReceived -= this.VideoPlayerOnerrorReceived;
    }
    void OnEnd()
    {
        videoStop = true;
        OnVideoEnd();
    }
    void Start()
    {
        SaveCachedGames("123-trace");
        SaveCachedGames("falling-balls");
        SaveCachedGames("math-puzzle");
    }
    /// <summary>
    /// For "falling-balls", this copies resource Levelsfalling-balls and Tasksfalling-balls_1
    /// through Tasksfalling-balls_3 to matching .json files.
    /// </summary>
    void SaveCachedGames(string gameId)
    {
        TextAsset levelsCache = Resources.Load<TextAsset>("GamesCache/Levels" + gameId);
        SaveGameData("Levels" + gameId, levelsCache.text);
        for (int i = 1; i < 4; i++)
        {
            TextAsset tasksCache = Resources.Load<TextAsset>("GamesCache/Tasks" + gameId + "_" + i);
            SaveGameData("Tasks" + gameId + "_" + i, tasksCache.text);
        }
    }
    void SaveGameData(string fileName, string dataText)
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/CachedGames"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/CachedGames");
        }
        string levelpath = Application.persistentDataPath + "/CachedGames/" + fileName + ".json";
        // Existing files are never overwritten, so the bundled copy only seeds a file that is
        // missing.
        if (!System.IO.File.Exists(levelpath))
        {
            System.IO.StreamWriter sw = System.IO.File.CreateText(levelpath);
            sw.WriteLine(dataText);
            sw.Close();
            Debug.Log("[IntroScene] Precached version of " + fileName + " saved");
        }
    }
    IEnumerator CheckVersion()
    {
        WWWForm form = new WWWForm();
        form.AddField("build_version", Application.version);
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;

        // The URL is built from langScrObj.serverURL, not from ServerData's serverURL.
        WWW www = new WWW(langScrObj.serverURL + ServerData.Instance.appVersion, rawData, headers);

        yield return www;
        isGotInfo = true;
        // if error get/parse error
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            versionjson = new VersionData();
            // -1 marks "no usable answer"; OnVideoEnd then continues to Initialization, the same
            // as a parse failure.
            versionjson.version_status = -1;
        }
        else
        {
            try
            {
                versionjson = JsonUtility.FromJson<VersionData>(www.text);
            }
            catch (System.Exception e)
            {
                Debug.Log("[RegistrationSystem] parse error: " + e.Message);
                versionjson = new VersionData();
                versionjson.version_status = -1;
            }
        }
        // If the video ended first, its OnVideoEnd call did nothing because isGotInfo was false;
        // this call does the navigation.
        if (videoStop)
        {
            OnVideoEnd();
        }
    }
    void OnVideoEnd()
    {
        // Status 1 loads Initialization directly without the fade; any status other than 1, 0 or
        // -1 leaves the scene where it is.
        if (isGotInfo && versionjson.version_status == 1)
        {
            SceneManager.LoadScene("Initialization");
        }
        else if (isGotInfo && versionjson.version_status == 0)
        {
            versionPop.SetActive(true);
            // For right-to-left languages the description goes through
            // DescriptionAlignment.SetText and the button text through FlipText.FlipString instead
            // of being assigned directly.
            if (langScrObj.isLeftToRight)
            {
                versionPop_text.text = versionjson.description;
                button_text.text = versionjson.button_text;
            }
            else
            {
                versionPop_text.GetComponent<DescriptionAlignment>().SetText(versionjson.description);
                button_text.text = FlipText.FlipString(versionjson.button_text);
            }
        }
        else if (isGotInfo && versionjson.version_status == -1)   // go to game
        {
            if (GenericLoading._instance)
            {
                GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "Initialization");
            }
            else
            {
                SceneManager.LoadScene("Initialization");
            }
        }
    }
    public void UpdateVersion_PopUp_GoToUrl()
    {

    }
}
