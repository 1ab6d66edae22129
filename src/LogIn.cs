/*
 * Drives the parent login screen: email and password login, loading the parent's children after a
 * successful login, and password-reset requests. Input fields report their values through GetMail
 * and GetPass into private fields, and LogIn_Action posts them. On success, the login coroutine
 * stores the user in UserData and continues into GetChilds, which loads the first child into
 * ChildData, updates StatsBar and opens section 0 of the parent zone. The reset flow works the
 * same way: SetMail stores the address, SendMail disables buttons_interact and posts it, and the
 * reply re-enables the buttons or closes the panel. Every request sends the two header pairs from
 * ServerData and falls back to CheckConnection on a network error or an empty reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogIn : MonoBehaviour
{
    public InputField email_field;
    public InputField pass_field;

    public Text email_hold;

    public Toggle loginRememberMe;

    /// <summary>
    /// Values copied from the input fields by GetMail and GetPass; LogIn_Action sends these, not
    /// the fields' text directly.
    /// </summary>
    private string email_login;
    private string pass_login;

    public GameObject login_SidePanel;
    public GameObject resetPass_SidePanel;
    public InputField resetEmail_field;

    /// <summary>
    /// Buttons disabled while a reset request is in flight, and re-enabled when it fails or when
    /// the reset panel is reopened.
    /// </summary>
    public Button[] buttons_interact; 

    private string mail_string;

    /// <summary>
    /// Each time the panel is shown, clears the typed credentials and restores the neutral grey
    /// E-mail hint that a failed login turns red.
    /// </summary>
    private void OnEnable() {
        email_login = string.Empty;
        pass_login = string.Empty;

         email_field.text = string.Empty;
         pass_field.text = string.Empty;

         email_hold.text = "E-mail";
         email_hold.color = new Color32(161, 161, 161, 192);

        resetPass_SidePanel.SetActive(false);
    }

    public void GetMail(string val) {
        email_login = val;
    }

    public void GetPass(string val) {
        pass_login = val;
    }


    // login action functions 
    public void LogIn_Action() {
     StartCoroutine(ILogIn(email_login, pass_login));   
    }

    /// <summary>
    /// Posts the credentials together with the device identifier saved in PlayerPrefs and the
    /// device name and model; the reply decides between the failure path and storing the user.
    /// </summary>
    IEnumerator ILogIn(string email, string password)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);

        form.AddField("udid",PlayerPrefs.GetString("deviceUniqueId"));
        form.AddField("device_name", Utils.Consts.SystemConsts.DeviceName);
        form.AddField("device_model", Utils.Consts.SystemConsts.DeviceModel);

        // The extra header pairs are added to the form's own header dictionary, so the content
        // type the form sets is kept.
        Dictionary<string, string> headers = form.headers;

        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.login, rawData, headers);
        yield return www;
        
        Debug.Log(www);

        // A transport error and an empty body both count as failure and trigger a connectivity
        // check; nothing else is reset in that case.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");

            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SolrevexAuth solrevexAuth = JsonUtility.FromJson<SolrevexAuth>(www.text);
            
            // A reply with limit set is handled as a failure even when success is true; the user
            // id is still stored before the device-limit popup is shown.
            if (!solrevexAuth.success || solrevexAuth.limit)
            {
                if (solrevexAuth.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                
                Debug.Log("not success");
                if (solrevexAuth.limit)
                {
                    UserData.userId = solrevexAuth.user.id;
                    AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
                }

                // Any failure clears both stored values and both fields, and puts the
                // wrong-credentials message, in red, into the email hint.
                email_login = string.Empty;
                pass_login = string.Empty;

                email_field.text = string.Empty;
                pass_field.text = string.Empty;

                email_hold.text = TextsHolder._instance.GetTextForKey("onb_2_wrong_pass_user", true);
                email_hold.color = new Color32(255, 0, 0, 150);
            }
            else
            {
                Debug.Log("success");

                // The previous user is reset before the new id and email are written, and tutorial
                // progress restarts at step 0 and is saved.
                UserData.Instance.ResetUser();
                
                UserData.userId = solrevexAuth.user.id;
                UserData.email = solrevexAuth.user.email;

                UserData.tutorialStepReady = 0;
                UserData.Instance.SaveTutorialData();

                // The password is kept and the user written to storage only when remember-me is
                // on.
                if (loginRememberMe.isOn)
                {
                    UserData.rememberMe = 1;
                    UserData.pass = password;
                    UserData.Instance.SaveUserOnDrive();
                }

                GetChilds_Internal();
            }
        }
    }

    /// <summary>
    /// Re-enables every lobby menu button before the children request starts, whatever its result.
    /// </summary>
    public void GetChilds_Internal() {
         for(int i=0;i<Lobby.instance.menuScroll.menuElements.Length;i++) {
            Lobby.instance.menuScroll.menuElements[i].GetComponent<Button>().interactable = true;
        }

        StartCoroutine(GetChilds());
    }

    /// <summary>
    /// Lists the children of UserData.userId; only the first child in the reply is loaded into
    /// ChildData.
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

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] getAllChilds error");

            CheckConnection.instance.CheckInternetConnection();

        }
        else
        {
            GetAllChilds getAllChilds = JsonUtility.FromJson<GetAllChilds>(www.text);

            // A successful reply with no children resets ChildData to an empty child with the
            // default avatar and still opens section 0; a failed reply opens no section.
            if (!getAllChilds.success || getAllChilds.count <= 0)
            {
                if (getAllChilds.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                
                if(getAllChilds.count <= 0 && getAllChilds.success) {
                        ChildData.childId = 0;
                        ChildData.avatarId = MainConfig.Instance.defaultAvatarId;
                        ChildData.childName = "";
                        ChildData.crownsNo = 0;
                        ChildData.tempCrownsNo = 0;
                        ChildData.stationNo = 0;

                        StatsBar.instance.FillNameAndAvatar();
                        ParentZone_Controller._instance.ChangeSection(0);

                        // The exp bar gets the station minus one, so station 0 passes -1.
                        StatsBar.instance.SetExpBar(ChildData.stationNo-1, true);
                        int val = ChildData.stationNo;
                        // The right label is 180 until the station reaches 180, then 360, and the
                        // left value is capped at 360: station 200 shows 200 and 360, and station
                        // 400 shows 360 and 360.
                        string rightVal = "180";
                        if(val >= 180) {
                            rightVal = "360";
                        }
                        if(val > 360){
                            val = 360;
                        }
                        StatsBar.instance.SetLeftAndRightText(val.ToString(), rightVal);

                        // The crowns bar shows progress from the previous badge threshold to the
                        // next one, with the sprites for the next and current badge.
                        StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo),
                    MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);


                }

                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");

                // The raw reply is kept in UserData.childsArr, so the full child list stays
                // available even though only the first child is loaded here.
                UserData.childsArr = www.text;

                if(UserData.childsArr != null && UserData.childsArr != string.Empty) {
                        ChildData.childId = getAllChilds.childs[0].id;
                        ChildData.avatarId = getAllChilds.childs[0].avatar_id;
                        ChildData.childName = getAllChilds.childs[0].name;
                        ChildData.crownsNo = getAllChilds.childs[0].crowns;
                        ChildData.tempCrownsNo = getAllChilds.childs[0].crowns;
                        ChildData.stationNo = getAllChilds.childs[0].current_station;

                        StatsBar.instance.FillNameAndAvatar();

                        StatsBar.instance.SetExpBar(ChildData.stationNo-1, true);
                        int val = ChildData.stationNo;
                        string rightVal = "180";
                        if(val >= 180) {
                            rightVal = "360";
                        }
                        if(val > 360){
                            val = 360;
                        }
                        StatsBar.instance.SetLeftAndRightText(val.ToString(), rightVal);

                        StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo),
                    MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);

                    }
                 // Runs on every successful reply with children, after the first child is loaded.
                 ParentZone_Controller._instance.ChangeSection(0);
            }
        }
    }

    public void FaceBookSign(bool isLogIn) {
        SocialLogin._instance.FacebookLogin(isLogIn);
    }

    // there is no possibility to change horizontal align in flipping InputField  
    public void MoveCursor_RTL(InputField field)
    {
        field.text = field.text.Replace("0", "");
        field.text = field.text.Replace("1", "");
        field.text = field.text.Replace("2", "");
        field.text = field.text.Replace("3", "");
        field.text = field.text.Replace("4", "");
        field.text = field.text.Replace("5", "");
        field.text = field.text.Replace("6", "");
        field.text = field.text.Replace("7", "");
        field.text = field.text.Replace("8", "");
        field.text = field.text.Replace("9", "");
        field.MoveTextStart(false);
    }

    /// <summary>
    /// Buttons are re-enabled only when val is true, since a pending or failed reset may have left
    /// them disabled; the address field is cleared either way.
    /// </summary>
    public void SwitchToReset(bool val) {
        resetEmail_field.text = string.Empty;

        if(val) {
            for(int i=0;i<buttons_interact.Length;i++) {
                buttons_interact[i].interactable = true;
            }
        }

        ParentZone_Controller._instance.ChangeLogIn(resetPass_SidePanel, val);  
    }
    

    // reset password functions
    public void SetMail() {
        mail_string = resetEmail_field.text;
    }
    /// <summary>
    /// Buttons stay disabled until ISendMail gets a reply, so the same request cannot be sent again
    /// while one is pending.
    /// </summary>
    public void SendMail() {
        for(int i=0;i<buttons_interact.Length;i++) {
            buttons_interact[i].interactable = false;
        }

        StartCoroutine(ISendMail());
    }

    IEnumerator ISendMail() {
        WWWForm form = new WWWForm();
        form.AddField("email", mail_string);
       
        Dictionary<string, string> headers = form.headers;

        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.resetPassword, rawData, headers);
        yield return www;

        // On a network error or an empty body, the buttons are re-enabled so the user can retry.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[SpawnAndControll] getAllChilds error");

            CheckConnection.instance.CheckInternetConnection();
            for(int i=0;i<buttons_interact.Length;i++) {
                buttons_interact[i].interactable = true;
            }
        }
        else
        {
            ReserPassData reserPassData = JsonUtility.FromJson<ReserPassData>(www.text);

            // Server messages are matched by exact text; a failure with any other message
            // re-enables the buttons but shows no reset popup.
            if (!reserPassData.success)
            {
                if (reserPassData.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                for(int i=0;i<buttons_interact.Length;i++) {
                    buttons_interact[i].interactable = true;
                }
                if(reserPassData.message == "User with such email didn't exist") {
                    AlertsSingleton._instance.ResetPassword_PopUp_Show(TextsHolder._instance.GetTextForKey("res_pass_pop_title2", false));
                }
                else if(reserPassData.message == "Validation error. Please sent the email") {
                    AlertsSingleton._instance.ResetPassword_PopUp_Show(TextsHolder._instance.GetTextForKey("res_pass_pop_title3", false));
                }
                
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");

                // On success, the reset panel is closed through SwitchToReset(false) before the
                // confirmation popup is shown.
                SwitchToReset(false);

               AlertsSingleton._instance.ResetPassword_PopUp_Show(TextsHolder._instance.GetTextForKey("res_pass_pop_title1", false));

              }
              
        }
    }
}
