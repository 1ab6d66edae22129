/*
 * Shows the subscription pop-up and decides which of its buttons appear. Each Lobby load seen
 * while the component is enabled requests the subscription status. If the server asks for the
 * subscribe button, a coroutine waits for other screens and tutorial canvases to close, then opens
 * the pop-up. Opening it locks map input on the PathMap scene and asks the server whether to offer
 * a close button or a parent-zone button. Buy actions lead to a password pop-up, a direct purchase
 * call or a store object, chosen by side-panel state and language.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lean.Touch;

public class Subscribe_PopUp : MonoBehaviour
{
    public static Subscribe_PopUp instance;
    /// <summary>
    /// When set, GetSubscriptionStatus skips the server and opens the password pop-up; hiding that
    /// pop-up then continues the promotion and clears the flag.
    /// </summary>
    public static bool NeedToShowFromPromotion = false;

    public GameObject popUp;
    public Image subscribe_img;
    public Image char_img;
    public GameObject eng_title;
    public GameObject french_title;
    public GameObject rtl_title;
    public Text rtl_title_tex;
    public Text lernMore_text;

    public GameObject subscribeLernMore_PopUp;
    public GameObject subPassword_PopUp;
    public GameObject termsPopUp;
    public GameObject privacyPopUp;
    public RectTransform terms_bt;
    public RectTransform privacy_bt;
    public GameObject separator;

    /// <summary>
    /// Assigned in OnEnable and passed through GetLocalisedParagraph each time the pop-up opens in
    /// right-to-left mode.
    /// </summary>
    private string rtlMessage;

    public GameObject close_bt;
    public GameObject openParentZone_bt;
    public GameObject goToSotre;

    void Awake()
    {
        instance = this;//Primitive Singleton
    }

    public void Terms_PopUp_Show(bool show)
    {
        termsPopUp.SetActive(show);

    }

    public void Privacy_PopUp_Show(bool show)
    {
        privacyPopUp.SetActive(show);
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    /// <summary>
    /// Subscribes to scene loads for as long as the component is enabled, and activates exactly one
    /// title object: right-to-left, French or English. In right-to-left mode the title joins the
    /// pzs_title_2 text, a space and the pzs_title_1 text, both fetched flipped.
    /// </summary>
    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;

        string text = string.Empty;

        if (TextsHolder._instance.RTL)
        {
            eng_title.SetActive(false);
            rtl_title.SetActive(true);
            rtl_title_tex.text = TextsHolder._instance.GetTextForKey("pzs_title_2", true) + " " + TextsHolder._instance.GetTextForKey("pzs_title_1", true);
            rtlMessage = text;
        }
        else
        {
            if (TextsHolder._instance.FrenchVersion)
            {
                french_title.SetActive(true);
                eng_title.SetActive(false);
            }
            else
            {
                french_title.SetActive(false);
                eng_title.SetActive(true);
            }

            rtl_title.SetActive(false);
            lernMore_text.text = text;
        }
    }

    /// <summary>
    /// Asks the server whether to offer the close button. On a network error or empty body it
    /// checks connectivity, then shows close and hides the parent-zone button. A blocked user gets
    /// the block alert and neither button changes, so close stays hidden as Open_SubscribePopUp
    /// left it. Otherwise showButton turns on exactly one of the two buttons.
    /// </summary>
    IEnumerator CheckButtonClose()
    {
        WWWForm form = new WWWForm();
        form.AddField("id_parent", UserData.userId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getSubscriptionButton, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[GetSubscriptionStatus] error");
            CheckConnection.instance.CheckInternetConnection();
            close_bt.SetActive(true);
            openParentZone_bt.SetActive(false);
        }
        else
        {
            SubscribeButtonShow subscribeButtonShow = JsonUtility.FromJson<SubscribeButtonShow>(www.text);

            if (!subscribeButtonShow.success)
            {
                if (subscribeButtonShow.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                else
                {
                    close_bt.SetActive(true);
                    openParentZone_bt.SetActive(false);
                }
            }
            else
            {
                close_bt.SetActive(subscribeButtonShow.showButton);
                openParentZone_bt.SetActive(!subscribeButtonShow.showButton);
            }
        }
    }

    #region Subscri_Input

    /// <summary>
    /// Unblocks the parent zone and hides the pop-up, but leaves PathMap input as it is; Close or
    /// Close_SubscribePopUp restore it.
    /// </summary>
    public void Open_ParentZone()
    {
        ParentZone_Controller._instance.IsBlockedBySubscribe(false);
        popUp.SetActive(false);
    }

    /// <summary>
    /// Input is locked before the server call. close_bt is hidden first, so it only appears once
    /// CheckButtonClose has an answer.
    /// </summary>
    public void Open_SubscribePopUp()
    {
        popUp.SetActive(true);
        subscribe_img.sprite = Resources.Load<Sprite>("5");
        char_img.sprite = Resources.Load<Sprite>("Chars/Char12");

        if(SceneManager.GetActiveScene().name == "PathMap")
        {
            // While the pop-up is up, panning, LeanTouch and TouchRaycast are held off. The finger
            // list is replaced with an empty one, so touches begun before opening are dropped.
            GameObject.FindObjectOfType<LeanSideCamera2D>().getPan = false;
            GameObject.FindObjectOfType<LeanTouch>().enabled = false;

            GameObject.FindObjectOfType<TouchRaycast>().playingVideo = true;
            LeanTouch.Fingers = new List<LeanFinger>();
        }

        if (TextsHolder._instance.RTL)
        {
            lernMore_text.text = GetLocalisedParagraph(rtlMessage);
        }

        close_bt.SetActive(false);
        StartCoroutine(CheckButtonClose());
    }

    /// <summary>
    /// Clearing both sprites before UnloadUnusedAssets lets the sprites loaded on opening be freed.
    /// The PathMap input flags are then set back to what opening changed.
    /// </summary>
    public void Close_SubscribePopUp()
    {
        popUp.SetActive(false);

        subscribe_img.sprite = null;
        char_img.sprite = null;
        Resources.UnloadUnusedAssets();

        if (SceneManager.GetActiveScene().name == "PathMap")
        {
            GameObject.FindObjectOfType<LeanSideCamera2D>().getPan = true;
            GameObject.FindObjectOfType<LeanTouch>().enabled = true;

            GameObject.FindObjectOfType<TouchRaycast>().playingVideo = false;
        }
    }
    /// <summary>
    /// Restores PathMap input only; the pop-up's visibility and sprites stay as they are.
    /// </summary>
    public void Close()
    {
        if (SceneManager.GetActiveScene().name == "PathMap")
        {
            GameObject.FindObjectOfType<LeanSideCamera2D>().getPan = true;
            GameObject.FindObjectOfType<LeanTouch>().enabled = true;

            GameObject.FindObjectOfType<TouchRaycast>().playingVideo = false;
        }
    }

    public void SubscribeNow()
    {
        AlertsSingleton._instance.ShowWindowsStartSubscribe();
    }

    public void LernMore_Open()
    {
        SubscribeLernMore_PopUp_Show(true);
    }

    /// <summary>
    /// Rebuilds a right-to-left paragraph so it wraps the way the Text component would. It sets the
    /// text and forces layout and canvas updates so the rect size is current. The cached text
    /// generator then computes line starts for that size. Each line runs from one start index to
    /// the next, is flipped with FlipText.FlipString and loses up to two leading spaces or
    /// newlines. A newline follows every line but the last unless one already ends it. For starts 0
    /// and 12 in a 20-character text, the lines are characters 0–11 and 12–19.
    /// </summary>
    public string GetLocalisedParagraph(string termsStr)
    {
        lernMore_text.text = termsStr;
        LayoutRebuilder.ForceRebuildLayoutImmediate(lernMore_text.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();

        string s = lernMore_text.text;
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }

        lernMore_text.cachedTextGenerator.Populate(s, lernMore_text.GetGenerationSettings(lernMore_text.GetComponent<RectTransform>().rect.size));

        // The as cast yields null when the generator's line collection is not a List; the method
        // then returns an empty string.
        List<UILineInfo> lineInfo = lernMore_text.cachedTextGenerator.lines as List<UILineInfo>;

        if (lineInfo != null)
        {
            string newT = "";
            for (int i = 0; i < lineInfo.Count; i++)
            {
                if (i < lineInfo.Count - 1)
                {
                    int startIndex = lineInfo[i].startCharIdx;
                    int length = lineInfo[i + 1].startCharIdx - lineInfo[i].startCharIdx;
                    string line = s.Substring(startIndex, length);

                    line = FlipText.FlipString(line);

                    // After flipping, the break characters that ended the line are now at its
                    // front. Only those 1 or 2 leading chars are stripped.
                    if (line.Length > 0 && (line[0] == ' ' || line[0] == '\n'))
                    {
                        if (line.Length > 1 && (line[1] == ' ' || line[1] == '\n'))
                        {
                            line = line.Substring(2);
                        }
                        else
                        {
                            line = line.Substring(1);
                        }
                    }

                    newT += line;

                    if (newT.Length > 0 && newT[newT.Length - 1] != '\n' && newT[newT.Length - 1] != '\r')
                    {
                        newT += "\n";
                    }
                }
                else
                {
                    // The last line has no following start index, so it runs to the end of the
                    // text and gets no trailing newline.
                    string line = s.Substring(lineInfo[i].startCharIdx);

                    line = FlipText.FlipString(line);

                    if (line.Length > 0 && (line[0] == ' ' || line[0] == '\n'))
                    {
                        if (line.Length > 1 && (line[1] == ' ' || line[1] == '\n'))
                        {
                            line = line.Substring(2);
                        }
                        else
                        {
                            line = line.Substring(1);
                        }
                    }
                    newT += line;
                }
            }

            return newT;
        }
        return string.Empty;
    }

    public void SubscribeLernMore_PopUp_Show(bool show)
    {
        if (show)
        {
            subscribeLernMore_PopUp.GetComponent<SpawnSubTerms>().ShowSubTerms();
        }
        else
        {
            subscribeLernMore_PopUp.GetComponent<SpawnSubTerms>().HideSubTerms();
        }
    }

    /// <summary>
    /// Both analytics events are sent first. The password pop-up is used only when the side panel
    /// is off; otherwise purchase starts directly.
    /// </summary>
    public void SubscribeLernMore_PopUp_Buy()
    {
        AnalyticsSingleton._instance.Send_Onboarding_Subscription();
        FbAnalyticsSingleton._instance.Event_Click_Subscription_Button();

        if (!ParentZone_Controller._instance.sidePanel_isOn)
        {
            SubPassword_PopUp_Show(true);
        }
        else
        {
            SubscribeNow();
        }
    }
    public void SubscribeLernMore_PopUp_Buy_Force()
    {
        AnalyticsSingleton._instance.Send_Onboarding_Subscription();
        FbAnalyticsSingleton._instance.Event_Click_Subscription_Button();
        SubPassword_PopUp_Show(true);
    }

    /// <summary>
    /// False only when the current language is English; then SubPassword_PopUp_Show uses the store
    /// object instead of the password pop-up.
    /// </summary>
    public bool canBuySub
    {
        get
        {
            return !(LanguageDataSingleton.S._language == Language.english);
        }
    }

    /// <summary>
    /// When canBuySub is false, show toggles goToSotre and hides both the learn-more and main
    /// pop-ups. When it is true, hiding while NeedToShowFromPromotion is set continues the
    /// promotion and clears the flag without hiding the password pop-up. Every other call, hiding
    /// included, sends both analytics events, sets SubPassword.action to 0 and sets the password
    /// pop-up's visibility.
    /// </summary>
    public void SubPassword_PopUp_Show(bool show)
    {
        if (canBuySub)
        {
            if (!show && NeedToShowFromPromotion)
            {
                IAPHolder._instance.ContinuePromotion();
                NeedToShowFromPromotion = false;
            }
            else
            {
                AnalyticsSingleton._instance.Send_Popup_Subscription();
                FbAnalyticsSingleton._instance.Event_Click_Subscription_Button();

                subPassword_PopUp.GetComponent<SubPassword>().action = 0;
                subPassword_PopUp.SetActive(show);
            }
        }
        else
        {
            goToSotre.SetActive(show);
            subscribeLernMore_PopUp.SetActive(false);
            popUp.SetActive(false);
        }
    }
    /// <summary>
    /// This method and the next differ from SubPassword_PopUp_Show in the action value handed to
    /// SubPassword, 1 here and 2 there. They also skip the analytics and language checks.
    /// </summary>
    public void FBLogIn_OnB_Password_PopUp_Show(bool show)
    {
        subPassword_PopUp.GetComponent<SubPassword>().action = 1;
        subPassword_PopUp.SetActive(show);
    }
    public void FBSignIn_OnB_Password_PopUp_Show(bool show)
    {
        subPassword_PopUp.GetComponent<SubPassword>().action = 2;
        subPassword_PopUp.SetActive(show);
    }

    #endregion

    #region GetSubscription
    public void CheckShowSubscriptionPopUp()
    {
        StartCoroutine(GetSubscriptionStatus());
    }

    /// <summary>
    /// Errors and empty replies only trigger a connectivity check. An unsuccessful reply is logged
    /// and shows the block alert for a blocked user. A successful reply starts ShowSubscription
    /// only when show_subscribe_button is true.
    /// </summary>
    IEnumerator GetSubscriptionStatus()
    {
        if (NeedToShowFromPromotion)
        {
            SubPassword_PopUp_Show(true);
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("id_parent", UserData.userId);

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getSubscriptionStatus, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[GetSubscriptionStatus] error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SubscriptionStats subscriptionJson = JsonUtility.FromJson<SubscriptionStats>(www.text);

            if (!subscriptionJson.success)
            {
                if (subscriptionJson.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("[GetSubscriptionStatus] not success");
            }
            else
            {
                Debug.Log("[GetSubscriptionStatus] success");

                Debug.Log("subscriptionJson.parent.show_subscribe_button: " + subscriptionJson.parent.show_subscribe_button.ToString());
                if (subscriptionJson.parent.show_subscribe_button)
                {
                    StartCoroutine(ShowSubscription());
                }
            }
        }
    }

    /// <summary>
    /// Each WaitUntil is checked once per frame, in order, so a condition is only looked at after
    /// the earlier ones have held; one that turns false again after passing is not rechecked. The
    /// pop-up then opens only in the Lobby and outside tutorial steps 1 and 2; otherwise
    /// wasFirstSubscription is reset.
    /// </summary>
    IEnumerator ShowSubscription()
    {
        yield return new WaitUntil(() => !OfflineChecker._instance.showChooseChar);
        yield return new WaitUntil(() => !StatsBar.instance.switchHolder.activeSelf);
        yield return new WaitUntil(() => StatsBar.instance.switchButton.interactable);
        yield return new WaitUntil(() => !GenericLoading._instance.fadeScreen.activeSelf);
        yield return new WaitUntil(() => !AlertsSingleton._instance.noChildren_PopUp.activeSelf);
        yield return new WaitUntil(() => !Tutorial.instance.widthCanvas.gameObject.activeSelf);
        yield return new WaitUntil(() => !Tutorial.instance.heightCanvas.gameObject.activeSelf); 

        if (SceneManager.GetActiveScene().name == "Lobby" && UserData.tutorialStepReady != 1 && UserData.tutorialStepReady != 2)
        {
            Open_SubscribePopUp();
        }
        else
        {
            wasFirstSubscription = false;
        }
    }
    #endregion

    /// <summary>
    /// Set when the Lobby loads and cleared when ShowSubscription decides not to open the pop-up.
    /// </summary>
    public static bool wasFirstSubscription = false;
    /// <summary>
    /// Each Lobby load starts a fresh status check, so repeated visits can reopen the pop-up.
    /// </summary>
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Lobby")
        {
            if (!wasFirstSubscription)
            {
                wasFirstSubscription = true;
            }

            CheckShowSubscriptionPopUp();
        }
    }
}
