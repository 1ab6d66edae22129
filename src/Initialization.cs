/*
 * Runs the app's startup sequence. OnEnable resets shared state, and Start either shows the
 * expiration popup and stops, or takes the environment from langScrObj when isDemo is set, or just
 * shows the canvas. Every Choose* method sets the server, requests config, sets text direction,
 * loads the translation and ends in LoginAlgo. LoginAlgo logs in automatically when remembered,
 * otherwise it loads the LogIn scene. A successful email login chains to GetChilds, which fetches
 * the child list, reruns the login through ILogInNew to refresh the user status, makes the first
 * child active and loads the Lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Initialization : MonoBehaviour
{
    /// <summary>
    /// Reassigned on every enable, so the most recently enabled instance is the one reachable
    /// through it.
    /// </summary>
    public static Initialization _instance;
    /// <summary>
    /// When set, Start picks the environment from langScrObj straight away; when clear, Start only
    /// shows canvas and leaves the choice to a public Choose* method.
    /// </summary>
    public bool isDemo;
    public GameObject canvas;
    public GameObject expiration_PopUp;
    public GameObject castDisplay;
    public GameObject castSimulator;
    /// <summary>
    /// Supplies the server URL, text direction and language id for ChooseConfigEnvironment, and the
    /// French flag for every Choose* method.
    /// </summary>
    public Lang_ScriptableObject langScrObj;
    private void OnEnable()
    {
        _instance = this;
        UserData.fromInit = true;
        if (ParentZone_Controller._instance)
        {
            ParentZone_Controller._instance.EnableParentZone(false);
        }
        // Stores the chromecast state as "off" each time this component is enabled.
        PlayerPrefs.SetString("chromecast", "off");
    }
    void Start()
    {
        // The expiration settings come from TextsHolder's scriptable object, which need not be the
        // langScrObj field above.
        if (TextsHolder._instance.langScrObj.hasExpiration_date)
        {
            // ParseExact with "dd-MM-yyyy" gives midnight at the start of that day, so the popup
            // appears from the first moment of the stored date onward; a string in any other shape
            // throws FormatException and Start ends there.
            System.DateTime curDate = System.DateTime.ParseExact(TextsHolder._instance.langScrObj.expiration_date, "dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture);
            long curDateTicks = System.DateTime.Now.Ticks;
            long expiration_ticks = curDate.Ticks;
            // DateTime.Now is local time, so the cutoff follows the device's clock and time zone.
            if (curDateTicks > expiration_ticks)
            {
                expiration_PopUp.SetActive(true);
                // Returning here keeps both the canvas and the login flow off, so no server
                // request is made.
                return;
            }
        }

        if (isDemo)
        {
            ChooseConfigEnvironment();
        }
        else
        {
            canvas.SetActive(true);
        }
    }
    /// <summary>
    /// The server URL has to be set before LoginAlgo, because the login and child requests build
    /// their URLs from ServerData.Instance.serverURL.
    /// </summary>
    public void ChooseConfigEnvironment()
    {
        ServerData.Instance.serverURL = langScrObj.serverURL;
        MainConfig.Instance.GetConfigFromServer();
        // RTL is the inverse of isLeftToRight, and FrenchVersion holds only when languageId is
        // exactly "french".
        TextsHolder._instance.RTL = !langScrObj.isLeftToRight;
        TextsHolder._instance.FrenchVersion = langScrObj.languageId == "french";
        TextsHolder._instance.LoadTranslation();
        LoginAlgo();
        Debug.Log("Server url: " + ServerData.Instance.serverURL);
    }
    /// <summary>
    /// The three preset methods differ from ChooseConfigEnvironment only in taking the server from
    /// a ServerData preset and forcing RTL instead of reading langScrObj.
    /// </summary>
    public void ChooseRTLEnvironment()
    {
        ServerData.Instance.SetRTLEnvironment();
        Debug.Log("Server url: " + ServerData.Instance.serverURL);
        MainConfig.Instance.GetConfigFromServer();
        TextsHolder._instance.RTL = true;
        TextsHolder._instance.FrenchVersion = langScrObj.languageId == "french";
        TextsHolder._instance.LoadTranslation();
        LoginAlgo();
    }
    public void ChooseGeneralEnvironment()
    {
        ServerData.Instance.SetGeneralEnvironment();
        Debug.Log("Server url: " + ServerData.Instance.serverURL);
        MainConfig.Instance.GetConfigFromServer();
        TextsHolder._instance.RTL = false;
        TextsHolder._instance.FrenchVersion = langScrObj.languageId == "french";
        TextsHolder._instance.LoadTranslation();
        LoginAlgo();
    }
    public void ChooseDemoEnvironment()
    {
        ServerData.Instance.SetDemoEnvironment();
        Debug.Log("Server url: " + ServerData.Instance.serverURL);
        MainConfig.Instance.GetConfigFromServer();
        TextsHolder._instance.RTL = false;
        TextsHolder._instance.FrenchVersion = langScrObj.languageId == "french";
        TextsHolder._instance.LoadTranslation();
        LoginAlgo();
    }
    /// <summary>
    /// LoadRememberMe must run before rememberMe is read, and LoadUser before fbLogIn, email and
    /// pass are used. Any rememberMe other than 1 goes to the LogIn scene, through GenericLoading's
    /// fade when it exists.
    /// </summary>
    public void LoginAlgo()
    {
        UserData.Instance.LoadRememberMe();
        if (UserData.rememberMe == 1) // log in automatically 
        {
            UserData.Instance.LoadUser();
            if (UserData.fbLogIn != 1)  // email log in automatic
            {
                StartCoroutine(ILogIn(UserData.email, UserData.pass));
            }
            else    // fb log in automatic
            {
                StartCoroutine(FacebookLogIn());
            }
        }
        else
        {
            if (GenericLoading._instance)
            {
                GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "LogIn");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("LogIn");
            }
        }
    }
    /// <summary>
    /// Starts the Facebook auto login and yields one frame; whatever follows that login happens
    /// outside this class.
    /// </summary>
    IEnumerator FacebookLogIn()
    {
        SocialLogin._instance.FBAutoLogIn();
        yield return null;
    }
    /// <summary>
    /// Posts the stored credentials with the udid kept in PlayerPrefs and the device name and
    /// model. The two ServerData key/value pairs are added to the form's headers dictionary before
    /// sending.
    /// </summary>
    IEnumerator ILogIn(string email, string password)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
        form.AddField("device_name", Utils.Consts.SystemConsts.DeviceName);
        form.AddField("device_model", Utils.Consts.SystemConsts.DeviceModel);
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.login, rawData, headers);

        yield return www;
        Debug.Log(www.text);
        // if error get/parse error
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            // An empty body, with or without an error, sends the user to the Lobby; an error with
            // a non-empty body sends them to LogIn.
            if (string.IsNullOrEmpty(www.text))
            {
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "Lobby");
                }
                else
                {
                    Debug.Log("im here");
                }
                SceneManager.LoadScene("Lobby");
            }
            else
            {
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "LogIn");
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("LogIn");
                }
            }
        }
        else
        {
            SolrevexAuth authJson = JsonUtility.FromJson<SolrevexAuth>(www.text);

            // start game
            if (!authJson.success || authJson.limit)
            {
                // A reply that failed or reports a device limit is a rejection. The "user blocked"
                // message shows the block alert, a limit stores the user id and shows the
                // devices-limit popup, and the LogIn scene is loaded in both cases.
                if (authJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
                if (authJson.limit)
                {
                    UserData.userId = authJson.user.id;
                    AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
                }
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "LogIn");
                }
                else
                {
                    UserData.status = authJson.user.status;
                }
                UnityEngine.SceneManagement.SceneManager.LoadScene("LogIn");
            }
            else
            {
                // The server's id and email replace the stored ones; UserData.pass stays as loaded
                // and is what ILogInNew resends from GetChilds.
                UserData.userId = authJson.user.id;
                UserData.email = authJson.user.email;
                StartCoroutine(GetChilds());
            }
        }
    }
    /// <summary>
    /// Sends the same request as ILogIn but only records the results: it starts no GetChilds. An
    /// error with a non-empty body changes no scene, and a successful reply updates id, email and
    /// status.
    /// </summary>
    IEnumerator ILogInNew(string email, string password)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
        form.AddField("device_name", Utils.Consts.SystemConsts.DeviceName);
        form.AddField("device_model", Utils.Consts.SystemConsts.DeviceModel);
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.login, rawData, headers);

        yield return www;
        Debug.Log(www.text);
        // if error get/parse error
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            if (string.IsNullOrEmpty(www.text))
            {
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "Lobby");
                }
                else
                {
                    Debug.Log("im here");
                }
                SceneManager.LoadScene("Lobby");
            }
        }
        else
        {
            SolrevexAuth authJson = JsonUtility.FromJson<SolrevexAuth>(www.text);
            // Status is taken before success is checked, so a rejected login still updates
            // UserData.status.
            UserData.status = authJson.user.status;
            Debug.Log("UserData.status = authJson.user.status;" + UserData.status);
            // start game
            if (!authJson.success || authJson.limit)
            {
                if (authJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
                if (authJson.limit)
                {
                    UserData.userId = authJson.user.id;
                    UserData.status = authJson.user.status;
                    AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
                }
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "LogIn");
                }
                else
                {
                    UserData.status = authJson.user.status;
                }
                UnityEngine.SceneManagement.SceneManager.LoadScene("LogIn");
            }
            else
            {
                UserData.userId = authJson.user.id;
                UserData.email = authJson.user.email;
                UserData.status = authJson.user.status;
            }
        }
    }
    /// <summary>
    /// Starts the child fetch for whatever UserData.userId currently holds, the same step that
    /// follows a successful email login.
    /// </summary>
    public void GetFbChilds()
    {
        StartCoroutine(GetChilds());
    }
    /// <summary>
    /// Posts method "list" with parent_id to the createChild endpoint; the response is kept in www
    /// until the second login below has finished.
    /// </summary>
    IEnumerator GetChilds()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "list");
        form.AddField("parent_id", UserData.userId);
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);

        yield return www;
        Debug.Log(www.text);

        // Waits for the whole second login, so UserData.status is refreshed before the child list
        // is parsed and the Lobby is loaded.
        yield return StartCoroutine(ILogInNew(UserData.email, UserData.pass));
        Debug.Log("user " + UserData.status);
        // if error get/parse error
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] getAllChilds error");
        }
        else
        {
            // A failed reply or a count of zero or less goes to the Lobby with no active child
            // set, showing the block alert first when the message is "user blocked".
            GetAllChilds allChildsJson = JsonUtility.FromJson<GetAllChilds>(www.text);

            // start game
            if (!allChildsJson.success || allChildsJson.count <= 0)
            {
                // NO CHILDS ... GO TO ADD CHILD
                if (allChildsJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "Lobby");
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
                }
            }
            else
            {
                // The raw JSON is kept in UserData.childsArr, and the first child in the array
                // becomes the active one, with its crowns copied into both the real and the
                // temporary count.
                UserData.childsArr = www.text;
                if (UserData.childsArr != null && UserData.childsArr != string.Empty)
                {
                    ChildData.childId = allChildsJson.childs[0].id;
                    ChildData.avatarId = allChildsJson.childs[0].avatar_id;
                    ChildData.childName = allChildsJson.childs[0].name;
                    ChildData.crownsNo = allChildsJson.childs[0].crowns;
                    ChildData.tempCrownsNo = allChildsJson.childs[0].crowns;
                    ChildData.stationNo = allChildsJson.childs[0].current_station;
                    StatsBar.instance.FillNameAndAvatar();
                    // The experience bar is given one less than the stored station number.
                    StatsBar.instance.SetExpBar(ChildData.stationNo - 1, true);

                    // The right label is "180" below station 180 and "360" from 180 on, and the
                    // left label is capped at 360. For example, station 179 gives 179/180, 200
                    // gives 200/360 and 400 gives 360/360.
                    int leftTextStationNo = ChildData.stationNo;
                    string rightTextStationNo = "180";
                    if (leftTextStationNo >= 180)
                    {
                        rightTextStationNo = "360";
                    }
                    if (leftTextStationNo > 360)
                    {
                        leftTextStationNo = 360;
                    }
                    StatsBar.instance.SetLeftAndRightText(leftTextStationNo.ToString(), rightTextStationNo);
                    // The crown bar spans from the crowns of the previous badge to those of the
                    // next one for the current count, with the sprites of the current and next
                    // badges.
                    StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo,
                        MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);
                    // autoLogIn is set only when child data was filled; the Lobby is loaded either
                    // way.
                    UserData.autoLogIn = true;
                }
                // GO TO LOBBY
                if (GenericLoading._instance)
                {
                    GenericLoading._instance.FadeAndLoad(null, new Color(0, 52f / 255f, 93f / 255f, 1), "Lobby");
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Lobby");
                }
            }
        }
    }
}
