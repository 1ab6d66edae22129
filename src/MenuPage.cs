/*
 * Drives the parent-zone menu page. On enable it fills the account sideplate from the stored user
 * email, switches the login, sign-up and logout controls to match, and reports the page entry.
 * Logout posts a form in a coroutine and, on success, clears user and child data and loads the
 * LogIn scene. The curriculum, contact-us and help buttons choose which of ParentZone_Controller's
 * three pages is active, reset the help scrolls and force a canvas rebuild. They then size the
 * text holders from the freshly laid-out text heights. Section buttons wait for a connection check
 * before changing section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class MenuPage : MonoBehaviour
{
    #region Variables
    [Header("Login Sideplate")]
    public Text mail;
    public GameObject logOut_bt, logIn, signUp;
    [Header("Help Parts")]
    public RectTransform[] helpScrolls;
    public GameObject faqElement, spaceElement;
    /// <summary>
    /// Holds the FAQ entries built by the last ShowFaqElements call; it stays null until the help
    /// page is first opened, and OpenHelpPage destroys these entries before building new ones so
    /// repeated opens do not stack copies.
    /// </summary>
    private GameObject[] faq_GameObjects;

    [Space]
    public RectTransform menu_holder;
    public RectTransform menu_title;
    public RectTransform[] menu_elements;

    public LanguageData languageData;

    /// <summary>
    /// Default prefix only; OnEnable replaces it with the localized text on every enable.
    /// </summary>
    string loginText = "LOGGED IN AS: ";

    #endregion
    private void OnEnable()
    {
        loginText = TextsHolder._instance.GetTextForKey("prz_1_logged_in_as", true);

        // With a null or empty email none of the sideplate objects are toggled, so they keep
        // whatever state the scene or an earlier enable left.
        if (UserData.email != null && UserData.email != string.Empty)
        {
            // An email containing "solrevex_" is handled as a guest account: it gets the sign-up
            // invitation instead of the logged-in line.
            if (!UserData.email.Contains("solrevex_"))
            {
                if (!TextsHolder._instance.RTL)
                    mail.text = loginText + ": " + UserData.email;
                else mail.text = UserData.email + " :" + loginText;
                logOut_bt.SetActive(true);

                logIn.SetActive(false);
                signUp.SetActive(false);
            }
            else
            {
                // The sign-up label sits inside a rich-text color tag on a new line, so the Text
                // component needs rich text enabled for the tag to render as color.
                if (!TextsHolder._instance.RTL)
                    signUp.GetComponent<Text>().text
                        = TextsHolder._instance.GetTextForKey("prz_1_message", true) + "\n<color=#0781BD>"
                        + TextsHolder._instance.GetTextForKey("prz_1_btn_sign_up", true) + "</color>";
                else
                    signUp.GetComponent<Text>().text
                     = TextsHolder._instance.GetTextForKey("prz_1_message", true) + "\n<color=#0781BD>"
                     + TextsHolder._instance.GetTextForKey("prz_1_btn_sign_up", true) + "</color>";

                mail.text = "";
                logOut_bt.SetActive(false);

                logIn.SetActive(true);
                signUp.SetActive(true);
            }
        }

        // Runs on every enable, whatever the login state.
        UserReports.instance.SendClick_Entering_ParentZone();
    }

    /// <summary>
    /// Reverses the string one character at a time, so "ab@c" becomes "c@ba"; each concatenation
    /// builds a new string.
    /// </summary>
    private string EmailToRtl(string email)
    {
        string newMail = string.Empty;

        for (int i = email.Length - 1; i >= 0; i--)
        {
            newMail += email[i];
        }
        email = newMail;
        return email;
    }

    public void LogOut()
    {
        StartCoroutine(ILogOut());
    }

    IEnumerator ILogOut()
    {
        WWWForm form = new WWWForm();
        form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
        form.AddField("id_parent", UserData.userId);
        // The custom headers go into the form's own header dictionary so they are sent alongside
        // its content type; Dictionary.Add throws if a key is already present, for example if key1
        // and key2 are equal.
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] formData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.logout, formData, headers);
        yield return www;

        // A transport error or an empty body is handed to the connection check; nothing is reset,
        // so the user stays logged in.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            SolrevexAuth userData = JsonUtility.FromJson<SolrevexAuth>(www.text);
            // Of the failure replies, only the "user blocked" message raises a popup; any other
            // failure is just logged.
            if (!userData.success)
            {
                if (userData.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("not success");
            }
            else
            {
                Debug.Log("success");
                // Hides the zone and stats bar and clears user and child data before the scene
                // load; menuIndex is static, so without this reset its value would carry over into
                // the next scene.
                ParentZone_Controller._instance.HideParentZone_Reset();
                StatsBar.instance.HideStatsBar();
                UserData.Instance.ResetUser();
                ChildData.Instance.ResetChild();
                Lobby.menuIndex = 0;

                // With a GenericLoading instance the LogIn scene loads behind its fade, tinted
                // (222, 111, 45)/255; otherwise it loads at once with no transition.
                if (GenericLoading._instance)
                    GenericLoading._instance.FadeAndLoad(null, new Color(222f / 255f, 111f / 255f, 45f / 255f), "LogIn");
                else SceneManager.LoadScene("LogIn");
            }
        }
    }

    public string Faq_url_hebrew = "https://learnhub-il.example/";
    public string Faq_url_english = "https://learnhub.example/";

    public string curUrl = "https://learnhub-il.example/";

    public void Curriculum()
    {
        // Languages other than Hebrew and English leave curUrl at its previous value.
        if (languageData._language == Language.hebrew)
            curUrl = Faq_url_hebrew;
        else if (languageData._language == Language.english)
            curUrl = Faq_url_english;

        Application.OpenURL("https://learnhub.example/");
    }

    public void FAQ()
    {
        // Same language choice as Curriculum; other languages keep the previous curUrl.
        if (languageData._language == Language.hebrew)
            curUrl = Faq_url_hebrew;
        else if (languageData._language == Language.english)
            curUrl = Faq_url_english;

        Application.OpenURL("https://learnhub.example/");
    }

    public void Support()
    {
        // Hands a mailto link with a preset subject to the platform, which opens the mail client.
        Application.OpenURL("mailto:support@learnhub-tv.example?subject=Support");
    }

    /// <summary>
    /// Makes the curriculum page the only active page and moves every help scroll back to its
    /// origin. Each holder then gets its text's height plus padding, keeping its width: 65 for the
    /// main holder and 195 for each subject. A 400-high text gives 465 and 595.
    /// </summary>
    public void OpenCurriculumPage()
    {
        ParentZone_Controller._instance.curriculumPage.SetActive(true);
        ParentZone_Controller._instance.contactUsPage.SetActive(false);
        ParentZone_Controller._instance.helpPage.SetActive(false);
        for (int i = 0; i < helpScrolls.Length; i++)
        {
            helpScrolls[i].localPosition = Vector3.zero;
        }

        // Forces the layout to rebuild so the text rects report heights for the newly shown page
        // instead of stale ones.
        Canvas.ForceUpdateCanvases();

        RectTransform rt;
        Text t;

        rt = ParentZone_Controller._instance.GetComponent<CurriculumText>().curriculum_TextHolder;
        t = ParentZone_Controller._instance.GetComponent<CurriculumText>().curriculumText;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, t.rectTransform.rect.height + 65);

        rt = ParentZone_Controller._instance.GetComponent<CurriculumText>().english_TextHolder;
        t = ParentZone_Controller._instance.GetComponent<CurriculumText>().englishText;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, t.rectTransform.rect.height + 195);

        rt = ParentZone_Controller._instance.GetComponent<CurriculumText>().math_TextHolder;
        t = ParentZone_Controller._instance.GetComponent<CurriculumText>().mathText;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, t.rectTransform.rect.height + 195);

        rt = ParentZone_Controller._instance.GetComponent<CurriculumText>().life_TextHolder;
        t = ParentZone_Controller._instance.GetComponent<CurriculumText>().factsoflifeText;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, t.rectTransform.rect.height + 195);
    }

    /// <summary>
    /// Caps contactusText2 at 600 wide by disabling its ContentSizeFitter, which then stays off on
    /// later opens. It stacks the three texts downward from -25. With heights 100 and 200, t2 lands
    /// at -125, t3 at -325, and a 50-high t3 makes the holder 50+100+200+50 = 400.
    /// </summary>
    public void OpenConactUsPage()
    {
        ParentZone_Controller._instance.curriculumPage.SetActive(false);
        ParentZone_Controller._instance.contactUsPage.SetActive(true);
        ParentZone_Controller._instance.helpPage.SetActive(false);
        for (int i = 0; i < helpScrolls.Length; i++)
        {
            helpScrolls[i].localPosition = Vector3.zero;
        }
        Canvas.ForceUpdateCanvases();

        RectTransform rt;
        Text t1; Text t2; Text t3;

        t2 = ParentZone_Controller._instance.GetComponent<CurriculumText>().contactusText2;
        if (t2.rectTransform.rect.width > 600)
        {
            t2.GetComponent<ContentSizeFitter>().enabled = false;
            t2.rectTransform.sizeDelta = new Vector2(600, t2.rectTransform.rect.height);
        }

        t1 = ParentZone_Controller._instance.GetComponent<CurriculumText>().contactusText1;
        t2 = ParentZone_Controller._instance.GetComponent<CurriculumText>().contactusText2;
        t3 = ParentZone_Controller._instance.GetComponent<CurriculumText>().contactusText3;
        t1.rectTransform.anchoredPosition = new Vector3(0, -25, 0);
        // t2 keeps its own x, while t1 and t3 are placed at x 0.
        t2.rectTransform.anchoredPosition = new Vector3(t2.rectTransform.anchoredPosition.x, -25 - t1.rectTransform.rect.height, 0);
        t3.rectTransform.anchoredPosition = new Vector3(0, -25 - t1.rectTransform.rect.height - t2.rectTransform.rect.height, 0);

        rt = ParentZone_Controller._instance.GetComponent<CurriculumText>().contactUs_TextHolder;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 50 + t1.rectTransform.rect.height +
        t2.rectTransform.rect.height + t3.rectTransform.rect.height);
    }

    /// <summary>
    /// Same layout as the contact page, with a 700 width cap and two texts, giving a holder of 50
    /// plus both heights. It destroys the old FAQ entries first; Unity removes them only at the end
    /// of the frame.
    /// </summary>
    public void OpenHelpPage()
    {
        if (faq_GameObjects != null)
        {
            for (int i = 0; i < faq_GameObjects.Length; i++)
            {
                Destroy(faq_GameObjects[i].gameObject);
            }
        }

        ParentZone_Controller._instance.curriculumPage.SetActive(false);
        ParentZone_Controller._instance.contactUsPage.SetActive(false);
        ParentZone_Controller._instance.helpPage.SetActive(true);
        for (int i = 0; i < helpScrolls.Length; i++)
        {
            helpScrolls[i].localPosition = Vector3.zero;
        }

        Canvas.ForceUpdateCanvases();

        RectTransform rt;
        Text t1; Text t2;

        t2 = ParentZone_Controller._instance.GetComponent<CurriculumText>().helpText2;
        if (t2.rectTransform.rect.width > 700)
        {
            t2.GetComponent<ContentSizeFitter>().enabled = false;
            t2.rectTransform.sizeDelta = new Vector2(700, t2.rectTransform.rect.height);
        }

        t1 = ParentZone_Controller._instance.GetComponent<CurriculumText>().helpText1;
        t2 = ParentZone_Controller._instance.GetComponent<CurriculumText>().helpText2;
        t1.rectTransform.anchoredPosition = new Vector3(0, -25, 0);
        t2.rectTransform.anchoredPosition = new Vector3(t2.rectTransform.anchoredPosition.x, -25 - t1.rectTransform.rect.height, 0);

        rt = ParentZone_Controller._instance.GetComponent<CurriculumText>().Help_TextHolder;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, 50 + t1.rectTransform.rect.height + t2.rectTransform.rect.height);

        ShowFaqElements();
    }

    /// <summary>
    /// Parses the FAQ JSON into FAQdata and creates one faqElement per entry under helpScrolls[2],
    /// so helpScrolls needs at least three items. Each entry is appended last, and spaceElement is
    /// then moved after all of them so it stays at the bottom. An empty faq array creates no
    /// entries.
    /// </summary>
    void ShowFaqElements()
    {
        string json = FAQTextsHolder._instance.LoadFAQTexts("FAQ");
        FAQdata curFaqData = JsonUtility.FromJson<FAQdata>(json);

        faq_GameObjects = new GameObject[curFaqData.faq.Length];

        for (int i = 0; i < curFaqData.faq.Length; i++)
        {
            faq_GameObjects[i] = Instantiate(faqElement, helpScrolls[2].transform);
            faq_GameObjects[i].transform.SetAsLastSibling();
            faq_GameObjects[i].GetComponent<FAQelement>().
                SetFAQdata(curFaqData.faq[i].header, curFaqData.faq[i].content, curFaqData.faq[i].button_url);
        }
        spaceElement.transform.SetAsLastSibling();


    }

    //Additional methods
    public void OpenMyKids()
    {
        // Section ids passed to WaitForStatus are 1 here, 2 for account, 6 for login and 7 for
        // sign-up.
        StartCoroutine(WaitForStatus(1));
    }

    public void OpenMyAccount()
    {
        StartCoroutine(WaitForStatus(2));
    }

    public void OpenLogIn()
    {
        StartCoroutine(WaitForStatus(6));
    }

    public void OpenSignUp()
    {
        StartCoroutine(WaitForStatus(7));
    }

    /// <summary>
    /// Starts a connection check and waits for its result. If connected, it switches
    /// ParentZone_Controller to section idZone; otherwise it shows the no-internet popup. If isDone
    /// is never set, the coroutine waits until the object is disabled.
    /// </summary>
    IEnumerator WaitForStatus(int idZone)
    {
        // Clearing the flag first keeps a true left over from an earlier check from ending the
        // wait at once.
        CheckConnection.instance.isDone = false;
        CheckConnection.instance.CheckInternet();
        yield return new WaitUntil(() => CheckConnection.instance.isDone);
        if (CheckConnection.instance.connected)
        {
            ParentZone_Controller._instance.ChangeSection(idZone);
        }
        else
        {
            AlertsSingleton._instance.NoInernet_PopUp_Show(true);
        }
    }

}
