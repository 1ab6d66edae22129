/*
 * Drives the onboarding screens: it picks the left-to-right or right-to-left UI tree, moves
 * between steps either by sliding every main menu sideways or, in the popup funnels, by swapping
 * popup objects, and copies validation messages into every email and password placeholder. The
 * funnel path in MainConfig decides which route each step method takes. The Interaction methods
 * switch groups of inputs and buttons on or off. It also forwards onboarding analytics, keeps the
 * boy/girl toggles and the stored gender in step, and loads scenes with a fade when a loader
 * exists.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing.Extension;
using System;
using UnityEngine.SceneManagement;
using Utils.Consts;

public class UIManager : MonoBehaviour {

    public static UIManager instance;

	public GameObject[] mainMenus;

    public int mouseClickNumber;
    public Color blue;
    public Color orange;

    public ScrollRect scrollMenu2;
    public ScrollRect rtl_scrollMenu2;

    public InputField[] inputFieldsMenu1;

    public Button[] buttonsMenu1;
    public Button[] buttonsMenu2;
    public Button[] buttonsMenu3;

    //These 3 are Placeholders
    public Text mailPlaceHolder;
    public Text mailPlaceHolder_ShortVersion;
    public Text mailPlaceHolder_PopUpVersion;
    //These 3 are RTL
    public Text rtl_mailPlaceHolder;
    public Text rtl_mailPlaceHolder_ShortVersion;
    public Text rtl_mailPlaceHolder_PopUpVersion;

    public GameObject ltr_ui;
    public GameObject rtl_ui;

    //These 3 are Placeholders
    public Text passPlaceHolder;
    public Text passPlaceHolder_ShortVersion;
    public Text passPlaceHolder_PopupVersion;
    //These 3 are RTL
    public Text rtl_passPlaceHolder;
    public Text rtl_passPlaceHolder_ShortVersion;
    public Text rtl_passPlaceHolder_PopupVersion;

    //none-common anch
    public RectTransform[] step1_conent;
    public RectTransform[] step1_text;
    public RectTransform[] step2_scroll;
    public RectTransform[] step3_conent;

    public GameObject PopupVersionOfLogin_LTR;
    public GameObject PopupVersionOfCreateKid_LTR;
    public GameObject PopupVersionOfChildAvatar_LTR;

    public GameObject PopupVersionOfLogin_RTL;
    public GameObject PopupVersionOfCreateKid_RTL;
    public GameObject PopupVersionOfChildAvatar_RTL;

    /// <summary>
    /// Keeps the first instance as the singleton; any later copy destroys its own game object.
    /// </summary>
    void Awake () {
        if (instance == null) {
            instance = this;
        }
        if (instance != this) {
            Destroy (gameObject);
        }
    }

    void OnDestroy () {
        instance = null;
    }

    void OnEnable () {
        // Only aspects from 2.0 to 2.2 move the step 1 content and step 2 scroll views to fixed
        // heights and shrink the scroll views to 95%; other screens keep the scene layout.
        if (Camera.main.aspect >= 2.0f && Camera.main.aspect <= 2.2f) {
            for (int i = 0; i < step1_conent.Length; i++) {
                step1_conent[i].anchoredPosition = new Vector2 (step1_conent[i].anchoredPosition.x, -60f);
            }
            for (int i = 0; i < step2_scroll.Length; i++) {
                step2_scroll[i].anchoredPosition = new Vector2 (step2_scroll[i].anchoredPosition.x, -65f);
                step2_scroll[i].localScale = new Vector3 (0.95f, 0.95f, 0.95f);
            }
        }
        // Vertical scrolling on the step 2 menus is allowed from aspect 1.5 upward, so a 16:9
        // screen (about 1.78) scrolls and a 4:3 screen (about 1.33) does not.
        if (Camera.main.aspect >= 1.5f) {
            scrollMenu2.vertical = true;
            rtl_scrollMenu2.vertical = true;
        } else {
            scrollMenu2.vertical = false;
            rtl_scrollMenu2.vertical = false;
        }

        if (!TextsHolder._instance.RTL) {
            ltr_ui.SetActive (true);
            rtl_ui.SetActive (false);
        } else {
            rtl_ui.SetActive (true);
            ltr_ui.SetActive (false);
        }

        // Tutorial is checked for null here, while AlertsSingleton and StatsBar are used unchecked
        // and must already exist when this object is enabled.
        if (Tutorial.instance != null) {
            Tutorial.instance.StopAllAnims ();
            Tutorial.instance.HideTutorial_Anim ();
        }
        AlertsSingleton._instance.NoChildren_PopUp_Show (false);
        StatsBar.instance.HideStatsBar ();
        UserData.fromInit = true;
    }

    /// <summary>
    /// Each event method forwards to one or both analytics singletons, which must exist at call
    /// time.
    /// </summary>
    public void StartOnboarding_Event () {
        FbAnalyticsSingleton._instance.Event_Start_Onboarding ();
        AnalyticsSingleton._instance.Send_Start_Onboarding ();
    }

    /// <summary>
    /// HaveAccount_Event only
    /// </summary>
    public void HaveAccount_Event () {
        AnalyticsSingleton._instance.Send_Opening_Have_Account (); // ACOUNT
    }

    /// <summary>
    /// Registration_Event only
    /// </summary>
    public void Registration_Event () {
        FbAnalyticsSingleton._instance.Event_Registration ();
        AnalyticsSingleton._instance.Send_Registration (); //REGISTRATION
    }

    /// <summary>
    /// FacebookRegistration_Event only
    /// </summary>
    public void FacebookRegistration_Event () {
        FbAnalyticsSingleton._instance.Event_Facebook_Registration ();
        AnalyticsSingleton._instance.Send_Facebook_Registration ();
    }

    /// <summary>
    /// SendKidsData_Event only
    /// </summary>
    public void SendKidsData_Event () {
        AnalyticsSingleton._instance.Send_Kids_Data ();
    }

    public void ShowTerms () {
        Subscribe_PopUp.instance.Terms_PopUp_Show (true);
    }

    public void ClearData () {
        UserData.Instance.ResetUser ();
        ChildData.Instance.ResetChild ();
    }

    public void SkipTutorial () {
        InteractionMenu2 (false);
        // The counter is saved right after it is set, so the value 1 is persisted rather than only
        // held in memory.
        UserData.tutorialStepReady = 1;
        UserData.Instance.SaveTutorialData ();
        AnalyticsSingleton._instance.Send_Skip_Kids_Data ();
        FbAnalyticsSingleton._instance.Event_Finish_Onboarding ();
    }

    public void ShowInvalidMail (string text, Color color) {

        // A null or empty message falls back to the localised text for key "onb_2_email", so
        // passing an empty string restores the normal placeholder in the chosen colour.
        if (string.IsNullOrEmpty (text)) {
            text = TextsHolder._instance.GetTextForKey ("onb_2_email", true);
        }
        
        // All six email placeholders, both directions and the full, short and popup variants, get
        // the same text and colour, so whichever layout is visible shows the message.
        mailPlaceHolder.text = text;
        mailPlaceHolder_ShortVersion.text = text;
        
        mailPlaceHolder.color = color;
        mailPlaceHolder_ShortVersion.color = color;

        mailPlaceHolder_PopUpVersion.text = text;
        mailPlaceHolder_PopUpVersion.color = color;

        rtl_mailPlaceHolder.text = text;
        rtl_mailPlaceHolder.color = color;

        rtl_mailPlaceHolder_ShortVersion.text = text;
        rtl_mailPlaceHolder_ShortVersion.color = color;

        rtl_mailPlaceHolder_PopUpVersion.text = text;
        rtl_mailPlaceHolder_PopUpVersion.color = color;
    }

    public void ShowWeakPass (string text, Color color) {
        // Unlike ShowInvalidMail there is no fallback: an empty string is written to all six
        // password placeholders as it is.
        passPlaceHolder.text = text;
        passPlaceHolder_ShortVersion.text = text;
        passPlaceHolder_PopupVersion.text = text;

        passPlaceHolder.color = color;
        passPlaceHolder_ShortVersion.color = color;
        passPlaceHolder_PopupVersion.color = color;
        //AND RTL

        rtl_passPlaceHolder.text = text;
        rtl_passPlaceHolder.color = color;

        rtl_passPlaceHolder_ShortVersion.text = text;
        rtl_passPlaceHolder_ShortVersion.color = color;

        rtl_passPlaceHolder_PopupVersion.text = text;
        rtl_passPlaceHolder_PopupVersion.color = color;
    }

    public void MoveSetp_Left () {
        // Menu 3 buttons are re-enabled on every move. In either popup funnel the right-to-left
        // login popup opens instead of sliding; otherwise each main menu tweens its local X up by
        // 2048 over one second, e.g. from -2048 to 0.
        for (int i = 0; i < buttonsMenu3.Length; i++) {
            buttonsMenu3[i].interactable = true;
        }
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp || MainConfig.Instance.funnel_login_path == ConfigConsts.ShortOnBoardingPopup) {
            PopupVersionOfLogin_RTL.SetActive (true);
        } else {
            for (int i = 0; i < mainMenus.Length; i++) {
                mainMenus[i].transform.DOLocalMoveX (mainMenus[i].transform.localPosition.x + 2048, 1f);
            }
        }
    }

    public void MoveSetp_Right () {
        for (int i = 0; i < buttonsMenu3.Length; i++) {
            buttonsMenu3[i].interactable = true;
        }
        // Popup funnels open the left-to-right login popup; other funnels slide each main menu
        // 2048 down on X, e.g. 0 to -2048. The target is taken from the current position, so a
        // call during a running slide starts from the part-moved spot.
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp || MainConfig.Instance.funnel_login_path == ConfigConsts.ShortOnBoardingPopup) {
            PopupVersionOfLogin_LTR.SetActive (true);
        } else {
            for (int i = 0; i < mainMenus.Length; i++) {
                mainMenus[i].transform.DOLocalMoveX (mainMenus[i].transform.localPosition.x - 2048, 1f);
            }
        }
    }

    public void MoveSetp_Right_SecondPopup () {
        // Only the full popup funnel has the create-child and avatar popups; in any other funnel
        // this and the other Second and Third methods do nothing.
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp) {
            PopupVersionOfLogin_LTR.SetActive (false);
            PopupVersionOfCreateKid_LTR.SetActive (true);
        }
    }

    public void MoveSetp_Left_SecondPopup () {
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp) {
            PopupVersionOfLogin_RTL.SetActive (false);
            PopupVersionOfCreateKid_RTL.SetActive (true);
        }
    }

    /// <summary>
    /// Goes from the right-to-left create-child popup to the right-to-left avatar popup;
    /// MoveStep_Left_ThirdPopup does the same with the left-to-right objects.
    /// </summary>
    public void MoveStep_Right_ThirdPopup () {
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp) {
            PopupVersionOfCreateKid_RTL.SetActive (false);
            PopupVersionOfChildAvatar_RTL.SetActive (true);
        }
    }

    public void MoveStep_Left_ThirdPopup () {
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp) {
            PopupVersionOfCreateKid_LTR.SetActive (false);
            PopupVersionOfChildAvatar_LTR.SetActive (true);
        }
    }

    public void PopUpWindowBehavior (GameObject popUpWindow) {
        // The one counter decides direction for whatever window is passed: at 0 the window is
        // activated and all child images and its first text fade to full alpha over 0.3 s,
        // otherwise they fade to zero and the counter resets. Because the counter is one field,
        // any call after an opening call takes the fade-out branch.
        Image[] popUpWindow_images = popUpWindow.GetComponentsInChildren<Image> ();
        Text popUpWindow_text = popUpWindow.GetComponentInChildren<Text> ();
        if (mouseClickNumber < 1) {
            popUpWindow.SetActive (true);
            for (int i = 0; i < popUpWindow_images.Length; i++) {
                // DOPause halts a running fade on the same target so the new tween does not
                // compete with an earlier one.
                popUpWindow_images[i].DOPause ();
                popUpWindow_images[i].DOColor (new Color (popUpWindow_images[i].color.r, popUpWindow_images[i].color.g, popUpWindow_images[i].color.b, 1.0f), 0.3f);
            }
            popUpWindow_text.DOPause ();
            popUpWindow_text.DOColor (new Color (popUpWindow_text.color.r, popUpWindow_text.color.g, popUpWindow_text.color.b, 1.0f), 0.3f);
            mouseClickNumber += 1;
        } else if (mouseClickNumber >= 1) {
            for (int i = 0; i < popUpWindow_images.Length; i++) {
                popUpWindow_images[i].DOPause ();
                popUpWindow_images[i].DOColor (new Color (popUpWindow_images[i].color.r, popUpWindow_images[i].color.g, popUpWindow_images[i].color.b, 0f), 0.3f);
            }
            popUpWindow_text.DOPause ();
            // Deactivation waits for the text fade to finish so the fade-out stays visible; only
            // the text tween carries the callback.
            popUpWindow_text.DOColor (new Color (popUpWindow_text.color.r, popUpWindow_text.color.g, popUpWindow_text.color.b, 0f), 0.3f).OnComplete (() => {
                popUpWindow.SetActive (false);
            });
            mouseClickNumber = 0;
        }
    }

    public void PopUpCloseObject (GameObject oject) {
        oject.SetActive (!oject.activeSelf);
    }

    /// <summary>
    /// Each handler looks up the opposite sibling ("ToggleGirl" or "ToggleBoy") and forces it to the
    /// opposite state; a missing sibling or component is only logged.
    /// </summary>
    public void SetBoy (Toggle toggle) {
        SetToggleBoyGirl (toggle, "boy");

        try {
            // Runs only when the two toggles differ; the assignment then keeps the sibling's
            // current value, and the call repaints it and, if it is on, records its gender.
            Toggle otherToggle = toggle.transform.parent.Find ("ToggleGirl").GetComponent<Toggle> ();
            if (otherToggle.isOn != toggle.isOn) {
                otherToggle.isOn = !toggle.isOn;
                SetToggleBoyGirl (otherToggle, "girl");
            }
        } catch(Exception e) {
            Debug.Log (e.StackTrace);
        }
    }

    public void SetGirl (Toggle toggle) {
        SetToggleBoyGirl (toggle, "girl");

        try {
            Toggle otherToggle = toggle.transform.parent.Find ("ToggleBoy").GetComponent<Toggle> ();
            if (otherToggle.isOn != toggle.isOn) {
                otherToggle.isOn = !toggle.isOn;
                SetToggleBoyGirl (otherToggle, "boy");
            }
        } catch (Exception e) {
            Debug.Log (e.StackTrace);
        }
    }

    private void SetToggleBoyGirl (Toggle toggle, string gender) {
        // On paints the first child image and text orange and records the gender when
        // RegistrationData exists; off paints them blue and records nothing, so switching a toggle
        // off never clears the stored gender.
        if (toggle.isOn) {
            toggle.GetComponentInChildren<Image> ().color = orange;
            toggle.GetComponentInChildren<Text> ().color = orange;

            if (RegistrationData.instance != null) {
                RegistrationData.instance.SetBoyOrGirl (gender);
            }
        } else {
            toggle.GetComponentInChildren<Image> ().color = blue;
            toggle.GetComponentInChildren<Text> ().color = blue;
        }
    }

    public void InteractionMenu1 (bool _val) {
        for (int i = 0; i < inputFieldsMenu1.Length; i++) {
            inputFieldsMenu1[i].interactable = _val;
        }
        for (int i = 0; i < buttonsMenu1.Length; i++) {
            buttonsMenu1[i].interactable = _val;
        }
    }

    public void InteractionMenu2 (bool _val) {
        for (int i = 0; i < buttonsMenu2.Length; i++) {
            buttonsMenu2[i].interactable = _val;
        }
    }

    public void InteractionMenu3 (bool _val) {
        // In the full popup funnel the argument is ignored: both avatar popups close and the
        // create-child popup for the current text direction opens. Other funnels only set the menu
        // 3 buttons to the argument.
        if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoardingPopUp ) {
            PopupVersionOfChildAvatar_RTL.SetActive (false);
            PopupVersionOfChildAvatar_LTR.SetActive (false);

            if (TextsHolder._instance.RTL) {
                PopupVersionOfCreateKid_RTL.SetActive (true);
            } else {
                PopupVersionOfCreateKid_LTR.SetActive (true);
            }
        } else {
            for (int i = 0; i < buttonsMenu3.Length; i++) {

                buttonsMenu3[i].interactable = _val;
            }
        }
    }

    public void ChangeScene (string scene) {
        // With GenericLoading present the scene loads behind a fade in a fixed colour; without it
        // the scene loads at once with no transition.
        if (GenericLoading._instance) {
            GenericLoading._instance.FadeAndLoad (null, new Color (0f, 0.20392157f, 0.3647059f), scene);
        } else {
            SceneManager.LoadScene (scene);
        }
    }
}
