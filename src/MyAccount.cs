/*
 * Runs an account screen with a subscription tab, a details tab and an email-and-password panel,
 * and switches which of the three panel objects is active. On enable it resets edit mode, fills
 * the fields from the static UserData and starts three server coroutines: one for names, one for
 * registered device ids and one for subscription status. Each request posts a form with the two
 * ServerData headers, and on a transport error or an empty body it asks CheckConnection to check
 * the connection. Edits go through the Set* handlers into private fields, and CheckIfUpdateReady
 * decides whether the update button is enabled. UpdateData checks that the passwords match, then
 * has the server validate the email, and only after that sends the store request. Right-to-left
 * languages get display texts passed through FlipText.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
public class MyAccount : MonoBehaviour 
{
    protected char LineEnding = '\n';

    public RENVABEXToggle subscriptionToggle;
    public RENVABEXToggle detailsToggle;
    public GameObject subObj;
    public GameObject detObj;
    public GameObject mailPassObj;
    public Button subButton;
    public GameObject toggleZone;
    public Text subText;
    public Text detText;
    /// <summary>
    /// Every entry is hidden each time EditButton runs, whichever mode it switches to.
    /// </summary>
    public Text[] editTexts;
    /// <summary>
    /// EditButton toggles whether every entry can be used. Entries 1 and 2 are cleared together
    /// when the passwords don't match. Entry 0 is also cleared when email validation fails, and all
    /// three are cleared on leaving edit mode.
    /// </summary>
    public InputField[] fields;
    public Button update_bt;
    public GameObject cancel_bt;
    public GameObject edit_bt;
    public Text PlaceHolder_Email;
    public Text PlaceHolder_Pass;
    public InputField email_filed;
    public InputField fname_filed;
    public InputField lname_filed;
    public InputField pass1_filed;
    public InputField pass2_filed;
    /// <summary>
    /// These private copies of the edited values feed CheckIfUpdateReady and the store request. The
    /// names stay null until IGetUserData succeeds or a setter runs.
    /// </summary>
    private string fName;
    private string lName;
    private string email;
    private string pass1;
    private string pass2;
    public Toggle notifications_toggle;
    public Toggle downloads_toggle;
    public GameObject[] subscriptionObjects;
    public Text info;

    public Text fakeText_Fname, fakeText_Lname;
    public Text message_cost;
    /// <summary>
    /// This holds the message until DelayText can flip it once layout has been done.
    /// </summary>
    string rtlMessage;


    public RectTransform[] buttons_rect;
    public RectTransform[] emailPass_rect;

    public Text deleteAccountText;
    void Awake()
    {
    }
    /// <summary>
    /// The delete flow itself runs in AlertsSingleton. This method only opens it.
    /// </summary>
    public void GoToDeleteTheAccountPopUp()
    {
        Debug.Log("HOW YOU DOING");
        AlertsSingleton._instance.DeleteTheAccount();
    }
    /// <summary>
    /// Every visit resets the screen from UserData and reloads names, device ids and subscription
    /// status from the server. The three replies arrive in no fixed order.
    /// </summary>
    void OnEnable()
    {
        string textMessage = string.Empty;
        email_filed.interactable = true;
        fname_filed.interactable = true;
        lname_filed.interactable = true;


        // In right-to-left mode the text is shown unflipped first, and DelayText replaces it one
        // frame later.
        if (TextsHolder._instance.RTL)
        {
            rtlMessage = textMessage;
            message_cost.text = rtlMessage;
            StartCoroutine(DelayText());
        }
        else
        {
            message_cost.text = textMessage;
        }
        Debug.Log("UserData.downloadsActive: " + UserData.downloadsActive);
        // Only the value 1 turns the toggle on. Any other stored value turns it off.
        if (UserData.downloadsActive == 1)
        {
            downloads_toggle.isOn = true;
        }
        else
        {
            downloads_toggle.isOn = false;
        }

        // These are cleared so the previous names don't show while IGetUserData is still loading.
        if (TextsHolder._instance.RTL)
        {
            fakeText_Fname.text = string.Empty;
            fakeText_Lname.text = string.Empty;
        }
        StartCoroutine(IGetUserData());
        // The toggle zone is turned on before SetToggleZone so the panel shown matches the current
        // tab state. The status reply may hide the zone again.
        toggleZone.SetActive(true);
        SetToggleZone();
        EditButton(false);
        StartCoroutine(IDevidcesId());

        email = UserData.email;
        // Emails containing "solrevex_" are kept in the email variable but not shown, so the field
        // starts empty for such accounts.
        if (!UserData.email.Contains("solrevex_"))
        {
            email_filed.text = UserData.email;
        }
        else
        {
            email_filed.text = string.Empty;
        }
        // The password hint starts empty but keeps its red tint, so a later hint appears in red.
        PlaceHolder_Pass.text = string.Empty;
        PlaceHolder_Pass.color = new Color32(255, 0, 0, 150);
        info.gameObject.SetActive(false);
        // The subscription controls and the info text stay hidden until GetSubscriptionStatus
        // decides which of them to show.
        for (int i = 0; i < subscriptionObjects.Length; i++)
        {
            subscriptionObjects[i].SetActive(false);
        }
        CheckSubscriptionStats();
        // This text object is optional, and returning here skips only the last step.
        if (deleteAccountText == null)
            return;
        deleteAccountText.text = TextsHolder._instance.GetTextForKey("prz_7_notifications");
    }

    public void SubscriptionUp_Event()
    {
        AnalyticsSingleton._instance.Send_Parents_Zone_Subscription_Up();
        FbAnalyticsSingleton._instance.Event_Click_Subscription_Button();
    }
    public void SubscriptionMain_Event()
    {
        AnalyticsSingleton._instance.Send_Parents_Zone_Subscription_Main();
        FbAnalyticsSingleton._instance.Event_Click_Subscription_Button();
    }

    /// <summary>
    /// Waiting until the end of the frame lets layout settle, so FlipString measures real line
    /// breaks.
    /// </summary>
    IEnumerator DelayText()
    {
        yield return new WaitForEndOfFrame();
        message_cost.text = FlipString(rtlMessage);
    }

    /// <summary>
    /// The result is built from message_cost's current text, not from the argument. The layout is
    /// rebuilt and the canvases are updated so the rect size is current, and the cached text
    /// generator is filled at that size to get Unity's wrapped lines. Each line is then passed
    /// through FlipText.FlipString on its own and the pieces are joined with '\n', so the visual
    /// line breaks stay where the generator put them. Empty text, or line info that is not a
    /// List&lt;UILineInfo&gt;, returns string.Empty.
    /// </summary>
    public string FlipString(string termsStr)
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(message_cost.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
        string _text = message_cost.text;
        if (string.IsNullOrEmpty(_text))
        {
            return string.Empty;
        }
        TextGenerationSettings generationSettings = message_cost.GetGenerationSettings(message_cost.GetComponent<RectTransform>().rect.size);
        message_cost.cachedTextGenerator.Populate(_text, generationSettings);
        // The "as" cast yields null for any other IList type, and that case falls through to
        // return string.Empty.
        List<UILineInfo> lines = message_cost.cachedTextGenerator.lines as List<UILineInfo>;
        if (lines != null)
        {
            string flipWord = "";
            for (int i = 0; i < lines.Count; i++)
            {
                int startIndex = lines[i].startCharIdx;
                int length = 0;
                // Every line except the last takes its length from the next line's start. For
                // example, starts at 0 and 12 give a first slice of 12 characters (0–11), and the
                // last line takes everything from its start to the end of the text.
                if (i < lines.Count - 1)
                {
                    length = lines[i + 1].startCharIdx - lines[i].startCharIdx;
                    string temp = _text.Substring(startIndex, length);
                    temp = FlipText.FlipString(temp);

                    // After reversal the line break or space from the end sits at the front; one
                    // or two of them are removed.
                    if (temp.Length > 0 && (temp[0] == ' ' || temp[0] == '\n'))
                    {
                        if (temp.Length > 1 && (temp[1] == ' ' || temp[1] == '\n'))
                            temp = temp.Substring(2);
                        else
                            temp = temp.Substring(1);
                    }

                    flipWord += temp;
                    // A '\n' is added after each line except the last, unless the text already
                    // ends in '\n' or '\r', so a break is never doubled.
                    if (flipWord.Length > 0)
                    {
                        if (flipWord[flipWord.Length - 1] != '\n' && flipWord[flipWord.Length - 1] != '\r')
                            flipWord += '\n';
                    }
                } else
                {
                    // The last line gets the same trimming but no trailing break.
                    string temp = _text.Substring(lines[i].startCharIdx);
                    temp = FlipText.FlipString(temp);

                    if (temp.Length > 0 && (temp[0] == ' ' || temp[0] == '\n'))
                    {
                        if (temp.Length > 1 && (temp[1] == ' ' || temp[1] == '\n'))
                            temp = temp.Substring(2);
                        else
                            temp = temp.Substring(1);
                    }

                    flipWord += temp;
                }
                
            }
            return flipWord;
        }
        return string.Empty;
    }


    /// <summary>
    /// The hint appears in the password placeholder in red. It is cleared again by
    /// EditButton(false) or a successful match in UpdateData.
    /// </summary>
    public void ShowPassHint()
    {
        PlaceHolder_Pass.text = TextsHolder._instance.GetTextForKey("prz_7_enter_password");
        PlaceHolder_Pass.color = new Color32(255, 0, 0, 150);
    }


    public void OpenEmailAndPass()
    {
        subObj.SetActive(false);
        detObj.SetActive(false);
        mailPassObj.SetActive(true);
    }

    /// <summary>
    /// Closing returns to the details tab and loads the names from the server again, so the fields
    /// show the stored values instead of unsaved edits.
    /// </summary>
    public void CloseEmailAndPass()
    {
        subObj.SetActive(false);
        detObj.SetActive(true);
        mailPassObj.SetActive(false);
        StartCoroutine(IGetUserData());
    }


    /// <summary>
    /// The guard is needed because Unity can't start a coroutine on an inactive object. While the
    /// screen is hidden, no status request is made.
    /// </summary>
    public void CheckSubscriptionStats()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(GetSubscriptionStatus());
        }   
    }

    // Subscription Page Functions
    public void PrivacyShow()
    {
        Subscribe_PopUp.instance.Privacy_PopUp_Show(true);
    }
    public void TermsShow()
    {
        Subscribe_PopUp.instance.Terms_PopUp_Show(true);
    }

    /// <summary>
    /// This posts the parent id and shapes the screen from the reply. If the server says the
    /// subscribe button should be hidden, the next-payment text is shown, the subscription controls
    /// and tabs are hidden and the details panel is forced. Otherwise the subscription controls are
    /// shown and the info text is filled but kept hidden.
    /// </summary>
    IEnumerator GetSubscriptionStatus()
    {

        WWWForm form = new WWWForm();
        form.AddField("id_parent", UserData.userId);
        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;
        WWW getSubscriptionStatus = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getSubscriptionStatus, rawData, headers);


        yield return getSubscriptionStatus;

        // On failure the toggle zone is made visible and the panels are synced to the current tab,
        // so the user is not left without navigation.
        if(getSubscriptionStatus.error != null ||
            string.IsNullOrEmpty(getSubscriptionStatus.text))
        {
            Debug.Log("[GetSubscriptionStatus] error");
            CheckConnection.instance.CheckInternetConnection();
            toggleZone.SetActive(true);
            SetToggleZone();
            yield break;

        } else
        {
            string myResults = getSubscriptionStatus.text;
            SubscriptionStats myJson = JsonUtility.FromJson<SubscriptionStats>(myResults);

            Debug.Log(getSubscriptionStatus.text);
            // Only the "user blocked" message shows a popup. Other failures are only logged.
            if (!myJson.success)
            {
                if(myJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"));
                }
                Debug.Log("[GetSubscriptionStatus] not success");
            } else
            {
                Debug.Log("[GetSubscriptionStatus] success");

                if(myJson.parent.show_subscribe_button == false)
                {
                    if (!TextsHolder._instance.RTL)
                    {
                        info.text = myJson.parent.next_payment;
                    }
                    else
                    {
                        info.text = FlipText.FlipString(myJson.parent.next_payment);
                    }

                    info.gameObject.SetActive(true);
                    for(int i = 0; i < subscriptionObjects.Length; i++)
                    {
                        subscriptionObjects[i].SetActive(false);
                    }
                    toggleZone.SetActive(false);
                    // Only the server statuses 4 and 5 keep the tab switcher visible in this
                    // branch.
                    if (myJson.parent.status == 4 || myJson.parent.status == 5)
                        toggleZone.SetActive(true);
                    // After the details toggle's OnClick, the three panels are also set directly,
                    // so the details panel is shown whatever that call does.
                    detailsToggle.OnClick();
                    subObj.SetActive(false);
                    mailPassObj.SetActive(false);
                    detObj.SetActive(true);

                } else
                {
                    if (!TextsHolder._instance.RTL)
                    {
                        info.text = myJson.parent.next_payment;
                    }
                    else
                    {
                        info.text = FlipText.FlipString(myJson.parent.next_payment);
                    }
                    info.gameObject.SetActive(false);
                    for (int i = 0; i < subscriptionObjects.Length; i++)
                    {
                        subscriptionObjects[i].SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This reaches the same end state as the hidden-subscribe-button branch of
    /// GetSubscriptionStatus, except that the toggle zone is always hidden and the info text is not
    /// refreshed.
    /// </summary>
    public void CloseSubscription()
    {
        info.gameObject.SetActive(true);
        for (int i = 0; i < subscriptionObjects.Length; i++)
        {
            subscriptionObjects[i].SetActive(false);
        }
        toggleZone.SetActive(false);
        subObj.SetActive(false);
        mailPassObj.SetActive(false);
        detObj.SetActive(true);
    }

    /// <summary>
    /// The address is reversed one character at a time, so "ab@c" becomes "c@ba". An empty string
    /// comes back empty, and a null throws on Length.
    /// </summary>
    string EmailToRtl(string email)
    {
        string tempMail = string.Empty;

        for (int i = email.Length - 1; i >= 0; i--)
        {
            tempMail += email[i].ToString();
        }

        email = tempMail;

        return email;
    }

    /// <summary>
    /// The selected tab's label turns white and the other turns dark gray. Each branch shows
    /// exactly one of subObj or detObj, hides the email-and-password panel and leaves edit mode.
    /// </summary>
    public void SetToggleZone()
    {
        if (subscriptionToggle.isOn)
        {
            subText.color = Color.white;
            detText.color = new Color32(50, 50, 50, 255);
            subObj.SetActive(true);
            detObj.SetActive(false);
            mailPassObj.SetActive(false);
            EditButton(false);
        }
        else
        {
            subText.color = new Color32(50, 50, 50, 255);
            detText.color = Color.white;
            detObj.SetActive(true);
            subObj.SetActive(false);
            mailPassObj.SetActive(false);
            EditButton(false);
        }
    }

    /// <summary>
    /// Passing true unlocks the fields, shows cancel in place of edit, and lets CheckIfUpdateReady
    /// set the update button. Passing false locks everything, disables update and throws away the
    /// pending edits.
    /// </summary>
    public void EditButton(bool val)
    {
        for (int i = 0; i < fields.Length; i++)
        {
            fields[i].interactable = val;
        }

        for( int i = 0; i < editTexts.Length; i++)
        {
            editTexts[i].gameObject.SetActive(false);
        }

        edit_bt.SetActive(!val);
        cancel_bt.SetActive(val);
        if (val)
        {
            CheckIfUpdateReady();
        }
        else
        {
            update_bt.interactable = val;
            // The email is restored from UserData and both passwords are set to string.Empty.
            // After this, CheckIfUpdateReady needs at least one password typed again before update
            // can be used.
            email = UserData.email;
            fields[0].text = string.Empty;
            fields[1].text = string.Empty;
            fields[2].text = string.Empty;
            pass1 = string.Empty;
            pass2 = string.Empty;
            PlaceHolder_Email.color = new Color32(45, 45, 45, 255);
            if (!UserData.email.Contains("solrevex_"))
            {
                email_filed.text = UserData.email;
            }
            else
            {
                email_filed.text = string.Empty;
            }
            PlaceHolder_Pass.text = string.Empty;
            PlaceHolder_Pass.color = new Color32(255, 0, 0, 150);
        }
    }

    /// <summary>
    /// Each setter stores its value and then re-evaluates the update button at once.
    /// </summary>
    public void SetMail(string mail)
    {
        email = mail;
        CheckIfUpdateReady();
    }

    public void SetPass1(string pass)
    {
        pass1 = pass;
        CheckIfUpdateReady();
    }

    public void SetPass2(string pass)
    {
        pass2 = pass;
        CheckIfUpdateReady();
    }

    /// <summary>
    /// In right-to-left mode the stored name is the text shown in fakeText_Fname, which
    /// MoveCursor_RTL_Fname fills with the digit-stripped, flipped field text, not the argument.
    /// </summary>
    public void SetFname(string _fname)
    {
        if (!TextsHolder._instance.RTL)
        {
            fName = _fname;
        } else
        {
            fName = fakeText_Fname.text;
        }

        CheckIfUpdateReady();
    }

    /// <summary>
    /// This follows the same right-to-left rule as SetFname, taking fakeText_Lname.
    /// </summary>
    public void SetLname(string _lname)
    {
        if (!TextsHolder._instance.RTL)
        {
            lName = _lname;
        }
        else
        {
            lName = fakeText_Lname.text;
        }
        CheckIfUpdateReady();
    }

    /// <summary>
    /// Update is enabled only when the email is non-empty, at least one password is non-empty and
    /// both names are non-empty. For example, email set, pass1 "x", pass2 empty and both names set
    /// enables it, and UpdateData then reports the mismatch. The checks compare only with
    /// string.Empty, so a null value counts as filled.
    /// </summary>
    public void CheckIfUpdateReady()
    {
        if (email != string.Empty)
        {
            if (pass1 != string.Empty || pass2 != string.Empty)
            {
                if(fName != string.Empty && lName != string.Empty)
                {
                    update_bt.interactable = true;
                }
                else
                {
                    update_bt.interactable = false;
                }
            }
            else
            {
                update_bt.interactable = false;
            }
        }
        else
        {
            update_bt.interactable = false;
        }
    }

    /// <summary>
    /// A match clears the password hint and starts email validation, which chains into IUpdateData.
    /// A mismatch shows the mismatch hint and empties only the two password entries.
    /// </summary>
    public void UpdateData()
    {
        if(pass1 == pass2)
        {
            PlaceHolder_Pass.text = string.Empty;
            PlaceHolder_Pass.color = new Color32(45, 45, 45, 255);
            StartCoroutine(IEmailValidation());
            
        }
        else
        {
            PlaceHolder_Pass.text = TextsHolder._instance.GetTextForKey("prz_7_pass_not_match");
            PlaceHolder_Pass.color = new Color32(255, 0, 0, 150);
            fields[1].text = string.Empty;
            fields[2].text = string.Empty;
        }
    }

    /// <summary>
    /// The user id, email, pass1 and both names are posted with method "store" to the same endpoint
    /// IGetUserData reads with "get". This runs only after IEmailValidation succeeds.
    /// </summary>
    IEnumerator IUpdateData()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "store");
        form.AddField("id_user", UserData.userId);
        form.AddField("email", email);
        form.AddField("password", pass1);
        form.AddField("first_name", fName);
        form.AddField("last_name", lName);

        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;

        WWW updateRequest = new WWW(ServerData.Instance.serverURL + ServerData.Instance.serverReg, rawData, headers);

        yield return updateRequest;

        if (updateRequest.error != null ||
            string.IsNullOrEmpty(updateRequest.text))
        {
            Debug.Log("[MyAccount] IUpdate error");
            CheckConnection.instance.CheckInternetConnection();

            yield break;
        }
        else
        {
            var myJson = JsonUtility.FromJson<SolrevexAuth>(updateRequest.text);

            if (!myJson.success)
            {
                if(myJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"));
                }
                // For a validation error, the server's message is used as a text key for the
                // password hint.
                if(myJson.error_message == "Validation error!")
                {
                    PlaceHolder_Pass.text = TextsHolder._instance.GetTextForKey(myJson.message);
                    PlaceHolder_Pass.color = new Color32(255, 0, 0, 150);
                    fields[1].text = string.Empty;
                    fields[2].text = string.Empty;
                }
                Debug.Log("not success");

            }
            else
            {
                Debug.Log("success");
                // On success, the returned id and email and the typed password replace the
                // UserData values and are saved. EditButton(false) then refills the email field
                // from this new UserData.email.
                UserData.userId = myJson.user.id;
                UserData.email = myJson.user.email;
                UserData.pass = pass1;
                UserData.Instance.SaveUserOnDrive();
                AlertsSingleton._instance.DetailsUpdated_PopUp_Show(true);
                EditButton(false);
            }
        }
    }


    /// <summary>
    /// The edited email is checked against the parent id on the server. Only success starts
    /// IUpdateData, so a rejected email means nothing is stored.
    /// </summary>
    IEnumerator IEmailValidation()
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("id_parent", UserData.userId);

        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;
        WWW validateMailReq = new WWW(ServerData.Instance.serverURL + ServerData.Instance.validateMail, rawData, headers);

        yield return validateMailReq;

        if (validateMailReq.error != null ||
            string.IsNullOrEmpty(validateMailReq.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            CheckConnection.instance.CheckInternetConnection();
            yield break;
        }
        else
        {
            SolrevexVerifyEmail myJson = JsonUtility.FromJson<SolrevexVerifyEmail>(validateMailReq.text);

            if (!myJson.success)
            {
                if(myJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"));
                }
                Debug.Log("not success");
                // Any validation failure empties all three entries. Error code 1 shows the
                // invalid-email hint, and any other code shows the email-in-use hint.
                PlaceHolder_Email.color = new Color32(255, 0, 0, 150);
                fields[0].text = string.Empty;
                fields[1].text = string.Empty;
                fields[2].text = string.Empty;
                if (myJson.error_code == 1)
                {
                    PlaceHolder_Email.text = TextsHolder._instance.GetTextForKey("prz_7_invalid_email");
                }
                else
                {
                    PlaceHolder_Email.text = TextsHolder._instance.GetTextForKey("prz_7_email_in_use");
                }
            }
            else
            {
                StartCoroutine(IUpdateData());
            }
        }
    }

    /// <summary>
    /// This only logs the state. Nothing is stored or sent.
    /// </summary>
    public void OnNotifications_Toggle(bool val)
    {
        if (val)
        {
            Debug.Log("Notifications on");
        }
        else
        {
            Debug.Log("Notifications off");
        }
    }

    /// <summary>
    /// The flag is stored as 1 or 0 and saved, and OnEnable reads the same flag to set this toggle.
    /// </summary>
    public void OnDownloads_Toggle(bool val)
    {
        if (val)
        {
            Debug.Log("Downloads on");
            UserData.downloadsActive = 1;
        }
        else
        {
            Debug.Log("Downloads off");
            UserData.downloadsActive = 0;
        }
        UserData.Instance.SaveDownloadsActive();
    }

    public void NotificationsToggle_On( bool val)
    {
        notifications_toggle.isOn = val;
    }

    /// <summary>
    /// This posts the user id and, on success, passes the returned device list to CheckDeviceId.
    /// </summary>
    IEnumerator IDevidcesId()
    {
        WWWForm form = new WWWForm();        
        form.AddField("id_user", UserData.userId);

        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;
        WWW devicesIDReqr = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getDevicesID, rawData, headers);

        yield return devicesIDReqr;

        if (devicesIDReqr.error != null ||
            string.IsNullOrEmpty(devicesIDReqr.text))
        {
            Debug.Log("[MyAccount] getDeviceId error");
            CheckConnection.instance.CheckInternetConnection();
            yield break;
        }
        else
        {
            DeviceID myJson = JsonUtility.FromJson<DeviceID>(devicesIDReqr.text);

            if (!myJson.success)
            {
                if(myJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"));
                }
                Debug.Log("[MyAccount] not success");
            }
            else
            {
                Debug.Log("[MyAccount] success");
                CheckDeviceId(myJson);
            }
        }
    }

    /// <summary>
    /// The locally saved device id is compared with each returned id. The first match turns the
    /// notifications toggle on. No match leaves the toggle as it is, since this method never turns
    /// it off. A missing key comes back from PlayerPrefs as an empty string.
    /// </summary>
    void CheckDeviceId(DeviceID json)
    {
        string key = PlayerPrefs.GetString("deviceUniqueId");

        for(int i = 0; i < json.devices.Length; i ++)
        {
            if(key == json.devices[i])
            {
                NotificationsToggle_On(true);
                break;
            }
        }
    }


    /// <summary>
    /// Digits 0–9 are removed one Replace at a time and written back to the field, so "ab1c2"
    /// becomes "abc". The flipped result is then mirrored into the fake label that SetFname reads.
    /// </summary>
    public void MoveCursor_RTL_Fname(InputField field)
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
        fakeText_Fname.text = FlipText.FlipString(field.text);
    }
    /// <summary>
    /// This works the same way as MoveCursor_RTL_Fname, but for the last name and fakeText_Lname.
    /// </summary>
    public void MoveCursor_RTL_Lname(InputField field)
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
        fakeText_Lname.text = FlipText.FlipString(field.text);
    }

    /// <summary>
    /// The user id is posted with method "get". On success the fields, the private name copies and,
    /// in right-to-left mode, the fake labels are filled with the names exactly as received. A
    /// failure is only logged.
    /// </summary>
    IEnumerator IGetUserData()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "get");
        form.AddField("user_id", UserData.userId);

        var headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;

        WWW getUserRequest = new WWW(ServerData.Instance.serverURL + ServerData.Instance.serverReg, rawData, headers);


        yield return getUserRequest;

        if (getUserRequest.error != null ||
            string.IsNullOrEmpty(getUserRequest.text))
        {
            Debug.Log("[MyAccount] getDeviceId error");
            CheckConnection.instance.CheckInternetConnection();
            yield break;
        }
        else
        {
            UserInfo myJson = JsonUtility.FromJson<UserInfo>(getUserRequest.text);

            if (!myJson.success)
            {
                Debug.Log("[MyAccount] not success");
            }
            else
            {
                Debug.Log("[MyAccount] success");
                fname_filed.text = myJson.user.first_name;
                lname_filed.text = myJson.user.last_name;
                fName = myJson.user.first_name;
                lName = myJson.user.last_name;
                if (TextsHolder._instance.RTL)
                {
                    fakeText_Fname.text = myJson.user.first_name;
                    fakeText_Lname.text = myJson.user.last_name;
                }
            }
        }
    }

    public void LernMore_Open()
    {
        Subscribe_PopUp.instance.SubscribeLernMore_PopUp_Show(true);
    }

    public void Subscribe()
    {
        Subscribe_PopUp.instance.SubPassword_PopUp_Show(true);
    }


}
