using UnityEngine;

/// <summary>
/// Where the app's server is and how to call it: the base URL, the two extra request headers that
/// every request adds to its form headers, and the path of each endpoint, which callers append to
/// serverURL (so serverURL ends with '/'). The language asset gives the URL: TextsHolder and
/// Initialization copy its serverURL here, and the environment setters read it too.
/// </summary>
public class ServerData : MonoBehaviour
{
    public static ServerData Instance
    {
        get
        {
            // Callers reach this from other scripts' Awake and OnEnable (TextsHolder, IntroScene),
            // so a missing object is searched for and then created, as MainConfig does.
            if (instance == null)
            {
                instance = FindObjectOfType<ServerData>();

                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "ServerData";
                    instance = go.AddComponent<ServerData>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    private static ServerData instance;

    public string serverURL = "";

    /// <summary>
    /// The two extra headers. Their names must differ from each other and from Content-Type, or
    /// Dictionary.Add throws in every caller.
    /// </summary>
    public string key1 = "login";
    public string value1 = "test";
    public string key2 = "password";
    public string value2 = "password";

    /// <summary>
    /// E-mail and password of the last registration or log-in request, kept as written.
    /// </summary>
    public string newValue1;
    public string newValue2;

    [Header("Start-up")]
    public string appVersion = "appVersion";
    public string config = "config";
    public string textsBackend = "textsBackend";
    public string termsBackend = "termsBackend";
    public string policyBackend = "policyBackend";
    public string faqText = "faqText";
    public string curriculumText = "curriculumText";
    public string servSettings = "servSettings";

    [Header("Account")]
    public string login = "login";
    public string logout = "logout";
    public string serverReg = "serverReg";
    public string validateMail = "validateMail";
    public string resetPassword = "resetPassword";
    public string facebookLogIn = "facebookLogIn";
    public string facebookRegistration = "facebookRegistration";
    public string userDevices = "userDevices";
    public string delete_userDevice = "delete_userDevice";
    public string getDevicesID = "getDevicesID";

    [Header("Children")]
    public string createChild = "createChild";
    public string changeAvatar = "changeAvatar";
    public string resetPath = "resetPath";
    public string getStatistics = "getStatistics";
    public string getTopicStatistics = "getTopicStatistics";
    public string getPlayedStatistics = "getPlayedStatistics";

    [Header("Path and games")]
    public string getStations = "getStations";
    public string getAStationTask = "getAStationTask";
    public string gameLevels = "gameLevels";
    public string sendGamePlayed = "sendGamePlayed";

    [Header("Videos and songs")]
    public string topVideos = "topVideos";
    public string getRecomended = "getRecomended";
    public string getMedia = "getMedia";
    public string getSeries = "getSeries";
    public string getMediaSeries = "getMediaSeries";
    public string getBannerData = "getBannerData";
    public string sendWatchedVideo = "sendWatchedVideo";
    public string getDownloadsPages = "getDownloadsPages";
    public string downloads = "downloads";
    public string sendVideoDownloaded = "sendVideoDownloaded";

    [Header("Notifications")]
    public string getNotifications = "getNotifications";
    public string clickedNotification = "clickedNotification";
    public string skippedNotification = "skippedNotification";

    [Header("Subscription")]
    public string getSubscriptionStatus = "getSubscriptionStatus";
    public string getSubscriptionButton = "getSubscriptionButton";
    public string getSubscriptionTerms = "getSubscriptionTerms";
    public string sendReceipt = "sendReceipt";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Right-to-left build: the server of the asset's first right-to-left language entry, or the
    /// asset's own URL when it has none.
    /// </summary>
    public void SetRTLEnvironment()
    {
        serverURL = GetAssetURL(false);
    }

    /// <summary>
    /// Left-to-right build: the server of the asset's first left-to-right language entry, or the
    /// asset's own URL when it has none.
    /// </summary>
    public void SetGeneralEnvironment()
    {
        serverURL = GetAssetURL(true);
    }

    /// <summary>
    /// Demo build: the asset's own URL.
    /// </summary>
    public void SetDemoEnvironment()
    {
        serverURL = GetAssetURL(null);
    }

    /// <summary>
    /// Reads the language asset that TextsHolder holds. With no asset the URL stays as it is.
    /// </summary>
    string GetAssetURL(bool? leftToRight)
    {
        if (TextsHolder._instance == null || TextsHolder._instance.langScrObj == null)
        {
            Debug.Log("[ServerData] no language asset, server url kept: " + serverURL);
            return serverURL;
        }

        Lang_ScriptableObject langScrObj = TextsHolder._instance.langScrObj;

        if (leftToRight.HasValue && langScrObj.languages != null)
        {
            for (int i = 0; i < langScrObj.languages.Length; i++)
            {
                if (langScrObj.languages[i].isLeftToRight == leftToRight.Value && !string.IsNullOrEmpty(langScrObj.languages[i].serverURL))
                {
                    return langScrObj.languages[i].serverURL;
                }
            }
        }
        return langScrObj.serverURL;
    }
}
