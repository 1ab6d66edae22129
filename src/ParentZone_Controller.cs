/*
 * Runs a parents side panel that slides in and out with DOTween over a dimmed background and
 * switches which of its zone GameObjects is visible. ShowHide_ParentZone is the toggle entry
 * point: it opens through ShowParentZone and closes through HideParentZone. On close,
 * HideParentZone may start the tutorial, a no-children popup or the subscribe popup. DeepLinking
 * stores a target zone and then opens the panel, and PasswordCorrect, called by the Password
 * challenge, moves to that zone and clears the deep link. The coroutines post forms to the server
 * to log in, register a default user and create a default child, writing the results into the
 * static UserData and ChildData.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ParentZone_Controller : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable, so it points at whichever instance was enabled last; Password reaches
    /// the controller through it.
    /// </summary>
    public static ParentZone_Controller _instance;

    public Image backGround;
    public RectTransform sidePanel;
    public Text zone_text;
    public Image zoneArrow_img;
    public Button[] close_bt;

    [Space]
    public GameObject[] parentZones;
    public Statistics kidStatistics;
    public MyAccount myAccount;
    public Curriculum curriculum;
    public LogIn login;
    public SignUp signup;

    /// <summary>
    /// Set by ShowParentZone and cleared by both hide methods; ShowHide_ParentZone and DeepLinking
    /// use it to decide between opening and moving to a zone.
    /// </summary>
    public bool sidePanel_isOn;
    bool isDeepLinking;
    /// <summary>
    /// zoneId, childId and zoneName are set by DeepLinking, read by PasswordCorrect and cleared by
    /// ResetDeepLinking.
    /// </summary>
    int zoneId;
    int childId;
    string zoneName;
    public string time;
    public string topicName;
    /// <summary>
    /// Local x of the closed panel; 0 is the open position, and every slide tweens between these
    /// two values.
    /// </summary>
    private float startPos = -665f;
    private float speedColor = 0.5f;
    private float speedTransform = 0.5f;

    //curriculum
    Color32 text_default_col = new Color32(71, 71, 71, 255);
    /// <summary>
    /// When set, closing the panel with a child present starts the tutorial and clears the flag.
    /// </summary>
    public bool noChildren;
    public GameObject curriculumPage;
    public GameObject contactUsPage;
    public GameObject helpPage;

    /// <summary>
    /// While true, opening greys out and disables the menu, and closing restores it and opens a
    /// subscribe popup.
    /// </summary>
    bool isBlockedBySubscribe;
    public Button[] buttons_menu;
    public Image[] dots_menu;
    public Text[] text_menu;
    public Color32[] dots_default_col;
    public Text debugText;

    /// <summary>
    /// Chooses which subscribe popup HideParentZone opens: LernMore_Open when true,
    /// Open_SubscribePopUp otherwise.
    /// </summary>
    bool isLernMore;
    // Use this for initialization
    void OnEnable()
    {
        _instance = this;
        // Each enable resets the title to the closed-panel text.
        zone_text.text = TextsHolder._instance.GetTextForKey("prz_9_parents");
        if (LanguageDataSingleton.S != null) return;

        debugText.text = LanguageDataSingleton.S.GetLan() + "p";
    }

    private void Update()
    {
        // Asks for the title again on every frame while the text is empty, using the key that
        // matches the panel state.
        if (zone_text.text == string.Empty)
        {
            if (sidePanel_isOn)
                zone_text.text = TextsHolder._instance.GetTextForKey("prz_9_subtitle");
            else
                zone_text.text = TextsHolder._instance.GetTextForKey("prz_9_parents");
        }

        // Keeps the dimming background active for as long as the panel is open.
        if (sidePanel_isOn && !backGround.gameObject.activeSelf)
            backGround.gameObject.SetActive(true);
    }

    void ShowClose()
    {
        // Slides the first close button to x = -331 over the transform duration.
        close_bt[0].GetComponent<RectTransform>().DOLocalMoveX(-331, speedTransform);
    }

    void ShowParentZone()
    {
        // Pauses any tween still running on the panel, so the new slide does not fight a
        // half-finished one.
        sidePanel.DOPause();

        if (isBlockedBySubscribe)
        {
            // text_menu, dots_menu and buttons_menu are indexed in parallel, so the other two need
            // at least text_menu.Length entries.
            for (int i = 0; i < text_menu.Length; i++)
            {
                text_menu[i].color = new Color32(235, 235, 235, 255);
                dots_menu[i].color = new Color32(235, 235, 235, 255);
                buttons_menu[i].interactable = false;
            }
        }

        // Leaves only zone 0 active, then also turns on zone 5, so parentZones needs at least six
        // entries.
        for (int i = 0; i < parentZones.Length; i++)
        {
            if (i == 0)
                parentZones[i].SetActive(true);
            else
                parentZones[i].SetActive(false);
        }

        parentZones[5].SetActive(true);

        sidePanel_isOn = true;
        backGround.raycastTarget = true;
        backGround.gameObject.SetActive(true);
        backGround.DOColor(new Color(0, 0, 0, 0.7f), speedColor);
        // ShowHide_ParentZone disabled the close buttons beforehand; they come back only after the
        // slide finishes, so they cannot be pressed mid-slide.
        sidePanel.DOLocalMoveX(0, speedTransform).OnComplete(delegate
        {
            for (int i = 0; i < close_bt.Length; i++)
            {
                close_bt[i].interactable = true;
            }
        });
        zone_text.text = TextsHolder._instance.GetTextForKey("prz_9_subtitle");
        // An x scale of 1 or -1 flips the arrow image to match the open or closed state.
        zoneArrow_img.transform.localScale = new Vector3(1, 1, 1);
        StatsBar.instance.HideStatsBar();
    }

    void HideParentZone()
    {
        sidePanel.DOPause();

        // The flag is consumed here, so the popup opens once per IsBlockedBySubscribe call, and
        // the menu goes back to its default colours.
        if (isBlockedBySubscribe)
        {
            isBlockedBySubscribe = false;

            if (!isLernMore)
                Subscribe_PopUp.instance.Open_SubscribePopUp();
            else
                Subscribe_PopUp.instance.LernMore_Open();

            for (int i = 0; i < text_menu.Length; i++)
            {
                text_menu[i].color = text_default_col;
                dots_menu[i].color = dots_default_col[i];
                buttons_menu[i].interactable = true;
            }
        }

        sidePanel_isOn = false;
        backGround.raycastTarget = false;
        backGround.DOColor(new Color(0, 0, 0, 0), speedColor);

        // A child id of 0 shows the no-children popup and cancels any pending tutorial; otherwise
        // a pending noChildren flag starts the tutorial.
        if (ChildData.childId == 0)
        {
            noChildren = false;
            AlertsSingleton._instance.NoChildren_PopUp_Show(true);
        }
        else if (noChildren)
        {
            Debug.Log("Start tutorial 2");
            noChildren = false;
            Lobby.instance.ReadyForTutorial();
        }


        // Zones, the background and the avatar selection are switched off only after the panel has
        // slid out, so they stay visible during the slide.
        sidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(delegate
        {
            backGround.gameObject.SetActive(false);
            for (int i = 0; i < parentZones.Length; i++)
            {
                parentZones[i].SetActive(false);
            }

            for (int i = 0; i < close_bt.Length; i++)
            {
                close_bt[i].interactable = true;
            }

            curriculum.OpenAvatarSelection(false);
        });
        zone_text.text = TextsHolder._instance.GetTextForKey("prz_9_parents");
        zoneArrow_img.transform.localScale = new Vector3(-1, 1, 1);

        // Clears any stored deep link, so a later open does not jump to an old zone.
        ResetDeepLinking();

        // During the init flow, with a Lobby present, closing the panel completes the intro.
        if (UserData.fromInit && Lobby.instance)
        {
            Lobby.instance.CompleteIntro();
        }
        StatsBar.instance.ShowStatsBar();


    }

    /// <summary>
    /// Closes the panel instantly, with no tweens, by setting the colour and position directly.
    /// Unlike HideParentZone, it triggers no tutorial, child popup or stats bar change, and it also
    /// hides the subscribe popup.
    /// </summary>
    public void HideParentZone_Reset()
    {
        sidePanel.DOPause();
        curriculumPage.SetActive(false);
        contactUsPage.SetActive(false);
        helpPage.SetActive(false);

        sidePanel_isOn = false;
        backGround.raycastTarget = false;
        backGround.color = new Color(0, 0, 0, 0);
        sidePanel.localPosition = new Vector3(startPos, sidePanel.localPosition.y, sidePanel.localPosition.z);
        backGround.gameObject.SetActive(false);

        for (int i = 0; i < parentZones.Length; i++)
        {
            parentZones[i].SetActive(false);
        }

        zone_text.text = TextsHolder._instance.GetTextForKey("prz_9_parents");
        zoneArrow_img.transform.localScale = new Vector3(-1, 1, 1);

        isBlockedBySubscribe = false;
        Subscribe_PopUp.instance.popUp.SetActive(false);
        for (int i = 0; i < dots_menu.Length; i++)
        {
            dots_menu[i].color = dots_default_col[i];
            dots_menu[i].color = dots_default_col[i];
            text_menu[i].color = text_default_col;
            buttons_menu[i].interactable = true;
        }

        ResetDeepLinking();
    }
    /// <summary>
    /// Slides the panel out and back in without changing which zone is active.
    /// </summary>
    public void SwitchSection()
    {
        sidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(delegate
        {
            sidePanel.DOLocalMoveX(0, speedTransform);
        });
    }

    /// <summary>
    /// Entry point for opening and closing. Every call first disables the close buttons, and the
    /// tween completions of ShowParentZone and HideParentZone turn them back on.
    /// </summary>
    public void ShowHide_ParentZone()
    {
        // Outside the init flow, makes sure the stats bar is visible before toggling.
        if (!UserData.fromInit) //if no init and stats bar not shown, show them
        {
            if (!StatsBar.instance.IsAppeared)
                StatsBar.instance.ShowStatsBar();
        }

        curriculumPage.SetActive(false);
        contactUsPage.SetActive(false);
        helpPage.SetActive(false);

        for (int i = 0; i < close_bt.Length; i++)
        {
            close_bt[i].interactable = false;
        }

        if (!sidePanel_isOn)
        {
            if (StatsBar.instance)
            {
                StatsBar.instance.switchHolder.SetActive(false);
                StatsBar.instance.itemsButton.interactable = true;
            }

            // Loads the curriculum text before the panel opens.
            PopulateCurriculum();
            ShowParentZone();
        }
        else
        {
            HideParentZone();
        }
    }

    /// <summary>
    /// Slides out, activates only parentZones[index], then slides back in and re-enables the close
    /// buttons. For example, index 2 leaves only zone 2 active; an index outside the array matches
    /// no entry, so every zone ends up inactive.
    /// </summary>
    public void ChangeSection(int index)
    {
        curriculumPage.SetActive(false);
        contactUsPage.SetActive(false);
        helpPage.SetActive(false);

        for (int i = 0; i < close_bt.Length; i++)
        {
            close_bt[i].interactable = false;
        }

        sidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(delegate
        {
            for (int i = 0; i < parentZones.Length; i++)
            {
                if (i == index)
                {
                    if (parentZones[i] != null)
                        parentZones[i].SetActive(true);
                }
                else
                    parentZones[i].SetActive(false);
            }

            sidePanel.DOLocalMoveX(0, speedTransform).OnComplete(delegate
            {
                for (int i = 0; i < close_bt.Length; i++)
                {
                    close_bt[i].interactable = true;
                }
            });
        });
    }

    /// <summary>
    /// Picks the zone to show after the password: 6 when UserData.userId is 0, otherwise 0. A
    /// pending deep link overrides this with zoneId and is consumed here.
    /// </summary>
    public void PasswordCorrect()
    {
        int zoneIndex = 0;

        if (UserData.userId == 0)
            zoneIndex = 6;
        else
            zoneIndex = 0;

        if (isDeepLinking)
        {
            isDeepLinking = false;
            zoneIndex = zoneId;

            // When the kid stats zone (3) is already showing, its data is rebuilt right away for
            // the child id that DeepLinking stored.
            if (parentZones[zoneIndex].activeSelf)
            {
                if (zoneIndex == 3)
                {
                    kidStatistics.BuildStatistics(kidStatistics.idKid);
                }
            }
        }

        // Swaps zones while the panel is slid out, then slides it back in.
        sidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(delegate
        {
            for (int i = 0; i < parentZones.Length; i++)
            {
                if (i == zoneIndex)
                {
                    parentZones[i].SetActive(true);
                }
                else
                    parentZones[i].SetActive(false);
            }

            sidePanel.DOLocalMoveX(0, speedTransform);
        });
    }

    /// <summary>
    /// Shows or hides the whole panel object, and hides the background either way.
    /// </summary>
    public void EnableParentZone(bool val)
    {
        sidePanel.gameObject.SetActive(val);
        backGround.gameObject.SetActive(false);
    }

    //Account Bucle
    public void CreateDefault_Child()
    {
        // Only starts the request while no child id is set, that is, when it is below 1.
        if (ChildData.childId < 1)
        {
            this.StartCoroutine(ICreateDefault_Child());
        }
    }

    /// <summary>
    /// Posts method=default and the parent id to the create-child endpoint, with the two ServerData
    /// header pairs added to the form's headers. Each outcome (network error, refusal or success)
    /// hides the no-children popup and calls Lobby.ReadyForTutorial.
    /// </summary>
    IEnumerator ICreateDefault_Child()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "default");
        form.AddField("parent_id", UserData.userId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[ParentZone_Controller] ICreateDefault_Child error");
            CheckConnection.instance.CheckInternetConnection();
            AlertsSingleton._instance.NoChildren_PopUp_Show(false);
            Debug.Log("Start tutorial 3");
            Lobby.instance.ReadyForTutorial();
        }
        else
        {
            CreateChildObj data = JsonUtility.FromJson<CreateChildObj>(www.text);

            if (!data.success)
            {
                // A "user blocked" message additionally shows the localized blocked alert before
                // the common failure handling.
                if (data.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);

                }

                Debug.Log("not success");
                AlertsSingleton._instance.NoChildren_PopUp_Show(false);
                Debug.Log("Start tutorial 4");
                Lobby.instance.ReadyForTutorial();
            }
            else
            {
                Debug.Log("success");
                // Makes the new child the current one with zero crowns and station 1, then
                // refreshes the tasks and the stats bar for it.
                ChildData.avatarId = data.child.avatar_id;
                ChildData.childName = data.child.name;
                ChildData.childId = data.child.id;
                ChildData.crownsNo = 0;
                ChildData.tempCrownsNo = 0;
                ChildData.stationNo = 1;
                SingleGameTasksHolder._instance.ReceiveTasksAndLevels();
                StatsBar.instance.SwitchChild();
                AlertsSingleton._instance.NoChildren_PopUp_Show(false);
                Debug.Log("Start tutorial 5");
                Lobby.instance.ReadyForTutorial();
            }
        }
    }

    //Account Bucle
    public void CreateDefault_User()
    {
        // In any scene other than the four listed, clears the user and fades to the LogIn scene.
        string scene = SceneManager.GetActiveScene().name;

        if (scene != "IntroScene" && scene != "LogIn" && scene != "EmptyLoading" && scene != "Initialization")
        {
            UserData.Instance.ResetUser();
            GenericLoading._instance.FadeAndLoad(null, new Color(0, 52.0f / 255.0f, 93.0f / 255.0f), "LogIn");
        }
    }

    /// <summary>
    /// Posts method=default to the registration endpoint. On success it stores and saves the
    /// returned credentials and chains into ILogIn; on failure it hides the no-children popup and
    /// readies the tutorial.
    /// </summary>
    IEnumerator ICreateDefault_User()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "default");

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.serverReg, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[ParentZone_Controller] registration error");
            CheckConnection.instance.CheckInternetConnection();
            AlertsSingleton._instance.NoChildren_PopUp_Show(false);
            Lobby.instance.ReadyForTutorial();
            Debug.Log("Start tutorial 6");
        }
        else
        {
            SolrevexAuth data = JsonUtility.FromJson<SolrevexAuth>(www.text);

            if (!data.success)
            {
                if (data.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }

                Debug.Log("[ParentZone_Controller] not success");
                AlertsSingleton._instance.NoChildren_PopUp_Show(false);
                Debug.Log("Start tutorial 7");
                Lobby.instance.ReadyForTutorial();
            }
            else
            {
                Debug.Log("[ParentZone_Controller] success");

                UserData.userId = data.user.id;
                UserData.email = data.user.email;
                UserData.pass = data.user.pwd.ToString();
                UserData.Instance.SaveUserOnDrive();

                this.StartCoroutine(ILogIn(UserData.email, UserData.pass));
            }
        }
    }

    /// <summary>
    /// Logs in with the credentials, the device id stored in PlayerPrefs and the device name and
    /// model. A network error only triggers the connection check.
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

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SolrevexAuth data = JsonUtility.FromJson<SolrevexAuth>(www.text);

            // A response with limit set counts as a failure even when success is true: it stores
            // the user id and shows the devices-limit popup.
            if (!data.success || data.limit)
            {
                Debug.Log("not success");
                if (data.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                if (data.limit)
                {
                    UserData.userId = data.user.id;
                    AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
                }
            }
            else
            {
                Debug.Log("success");

                UserData.userId  = data.user.id;
                UserData.email   = data.user.email;
                UserData.pass    = data.user.pwd.ToString();
                // Sets rememberMe to 1 and saves the user, then CreateDefault_Child creates a
                // child only if none is set yet.
                UserData.rememberMe = 1;
                UserData.Instance.SaveUserOnDrive();

                CreateDefault_Child();
            }
        }
    }

    /// <summary>
    /// Clears all deep-link state, including the public topicName and time.
    /// </summary>
    void ResetDeepLinking()
    {
        zoneId = 0;
        zoneName = string.Empty;
        childId = 0;
        topicName = string.Empty;
        time = string.Empty;
        isDeepLinking = false;
    }
    /// <summary>
    /// Maps zoneName to a zone index: SignIn to 7, Subscribe and PaymentMethod to 2, KidStats to 3
    /// and MyKids to 1. Any other name leaves zoneId unchanged. KidStats also hands the child id,
    /// topic and time to kidStatistics.
    /// </summary>
    public void DeepLinking(string _zoneName, int _childId, string _topicName, string _time)
    {
        isDeepLinking = true;
        topicName = _topicName;
        childId = _childId;
        zoneName = _zoneName;
        time = _time;

        switch (zoneName)
        {
            case "SignIn":
                zoneId = 7;
                break;
            case "Subscribe":
                zoneId = 2;
                break;
            case "PaymentMethod":
                zoneId = 2;
                break;
            case "KidStats":
                zoneId = 3;
                kidStatistics.idKid = childId;
                kidStatistics.currentTopic = topicName;
                kidStatistics.currentTime = time;
                break;
            case "MyKids":
                zoneId = 1;
                break;
        }

        // Outside the Lobby scene, it loads Lobby with a fade when GenericLoading exists and loads
        // it directly otherwise. In both scenes it then opens the panel, or, if the panel is
        // already open, applies the zone at once through PasswordCorrect.
        if (SceneManager.GetActiveScene().name != "Lobby")
        {
            if (GenericLoading._instance != null)
            {
                GenericLoading._instance.FadeAndLoad(null, new Color(33.0f / 255.0f, 94.0f / 255.0f, 1), "Lobby");
            }
            else
            {
                SceneManager.LoadScene("Lobby");
            }

            if (!sidePanel_isOn)
                ParentZone_Controller._instance.ShowHide_ParentZone();
            else
                PasswordCorrect();
        }
        else
        {
            if (!sidePanel_isOn)
                ParentZone_Controller._instance.ShowHide_ParentZone();
            else
                PasswordCorrect();
        }
    }

    /// <summary>
    /// Enables or disables every close button; enabling also slides the first one into place.
    /// </summary>
    public void ZoneInteraction(bool val)
    {
        for (int i = 0; i < close_bt.Length; i++)
        {
            close_bt[i].interactable = val;
        }

        if (val)
            ShowClose();
    }

    //AUTO LOGIN
    public void ChangeLogIn(GameObject panelGameObj, bool val)
    {
        sidePanel.DOLocalMoveX(startPos, speedTransform).OnComplete(delegate
        {
            panelGameObj.SetActive(val);

            sidePanel.DOLocalMoveX(0, speedTransform);
        });
    }

    public void ShowSubscribePopup()
    {
        Subscribe_PopUp.instance.Open_SubscribePopUp();
    }

    void PopulateCurriculum()
    {
        // Reads the "Curriculum" JSON from FAQTextsHolder into HelpData and passes it to the
        // CurriculumText component, which must be on this same GameObject.
        HelpData data = JsonUtility.FromJson<HelpData>(FAQTextsHolder._instance.LoadFAQTexts("Curriculum"));
        this.gameObject.GetComponent<CurriculumText>().SetCurriculumText(data);
    }

    /// <summary>
    /// Sets the block flags and toggles the panel. If the panel is closed, it opens with the menu
    /// greyed out; if it is open, it closes and the subscribe popup opens at once.
    /// </summary>
    public void IsBlockedBySubscribe(bool _isLernMore)
    {
        isLernMore = _isLernMore;
        isBlockedBySubscribe = true;
        ShowHide_ParentZone();
    }
}
