/*
 * Keeps the values a user enters in a two-step sign-up form, plus the login and separately stored
 * mail and password values, and enables each step's continue buttons only when the step's required
 * values are filled in. Each form exists twice, once for left-to-right and once for right-to-left
 * layout, and each has a main and a popup variant; TextsHolder._instance.RTL picks which set of
 * widgets a method reads or writes. UI callbacks call the Set* methods, which store the value and
 * then re-run CheckCompletedFieldsStep1 or CheckCompletedFieldsStep2. In right-to-left mode the
 * name setters ignore their argument and read the flipped text that the MoveCursor_RTL_* methods
 * wrote into the fake Text labels. The Reset* methods clear widgets and stored values so the flow
 * can be started again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RegistrationData : MonoBehaviour
{
    /// <summary>
    /// Single live instance, set in Awake and cleared in OnDestroy; other code reaches the form
    /// data through it.
    /// </summary>
    public static RegistrationData instance = null;
    
    #region LTR
    /// <summary>
    /// Widgets for the left-to-right layout; every non-popup field has a popup twin that the
    /// methods keep in step with it.
    /// </summary>
    [Space(5f), Header("Left to Right")]
    public Button Step1_Bt;
    public Button Step1_Bt_Popup;
    public Button Step2_Bt;
    public Button Step2_Bt_Popup;
    public Image[] AvatarButtons;
    public Image[] AvatarButtons_Popup;
    public InputField mailField;
    public InputField passField;
    public InputField mailField_shortVersion;
    public InputField passField_shortVersion;
    public InputField mailField_popUp;
    public InputField passField_popUp;
    public InputField fNameField;
    public InputField lNameField;
    public InputField yearFiled;
    public InputField yearFiled_Popup;
    public InputField monthFiled;
    public InputField monthFiled_Popup;
    public InputField childName;
    public InputField childName_Popup;
    public Toggle englishToggle;
    public Toggle englishToggle_Popup;
    public Toggle mathToggle;
    public Toggle mathToggle_Popup;
    public Toggle lifeToggle;
    public Toggle lifeToggle_Popup;
    #endregion

    #region RTL
    /// <summary>
    /// Right-to-left twins of the widgets above, plus the fake Text labels that show the flipped
    /// names the setters read in this layout.
    /// </summary>
    [Space(5f), Header("Right to Left")]
    public Button rtl_Step1_Bt;
    public Button rtl_Step1_Bt_Popup;
    public Button rtl_Step2_Bt;
    public Button rtl_Step2_Bt_Popup;
    public Image[] rtl_AvatarButtons;
    public Image[] rtl_AvatarButtons_Popup;
    public InputField rtl_mailField;
    public InputField rtl_passField;
    public InputField rtl_mailField_ShortVersion;
    public InputField rtl_passField_ShortVersion;
    public InputField rtl_mailField_popUp;
    public InputField rtl_passField_popUp;
    public InputField rtl_fNameField;
    public InputField rtl_lNameField;
    public InputField rtl_yearFiled;
    public InputField rtl_yearFiled_Popup;
    public InputField rtl_monthFiled;
    public InputField rtl_monthFiled_Popup;
    public InputField rtl_childName;
    public InputField rtl_childName_Popup;
    public Text fakeChildName;
    public Text fakeChildName_Popup;
    public Text fakeFname;
    public Text fakeLname;
    public Toggle rtl_englishToggle;
    public Toggle rtl_englishToggle_Popup;
    public Toggle rtl_mathToggle;
    public Toggle rtl_mathToggle_Popup;
    public Toggle rtl_lifeToggle;
    public Toggle rtl_lifeToggle_Popup;
    #endregion

    /// <summary>
    /// Values collected by the form; the Set* methods write them and the CheckCompletedFields*
    /// methods read them.
    /// </summary>
    [Space(15f)]
    public string firstNameText;
    public string lastNameText;
    public string emailText;
    public string passwordText;
    public string kidsNameOrNickName;
    public string boyOrGirl;
    [Space(15f)]
    public int englishLevel = 2;
    public int mathLevel = 2;
    public int factsOfLifeLevel = 2;
    public string childMonth;
    public string childYear;
    public int avatar;
    [Space(15f)]
    public Toggle[] togglesReset;
    public Toggle[] rtl_togglesReset;
    public string loginUsername;
    public string loginPassword;

    #region LTR
    [Space(5f), Header("Left to Right")]
    public Text loginUsername_Holder;
    public InputField loginUsername_Field;
    public InputField loginPass_Field;
    public Toggle loginRememberMe;
    public RectTransform scrollContent;
    #endregion

    #region RTL
    [Space(5f), Header("Right to Left")]
    public Text rtl_loginUsername_Holder;
    public InputField rtl_loginUsername_Field;
    public InputField rtl_loginPass_Field;
    public Toggle rtl_loginRememberMe;
    public RectTransform rtl_scrollContent;
    #endregion

    /// <summary>
    /// Separate mail and password pair written only by SetGmail and SetGpass.
    /// </summary>
    [Space(15f)]
    public string gmail;
    public string gpass;
    [Space(15f)]
    public Toggle signUpRememberMe;
    public Toggle rtl_signUpRememberMe;
    private bool changed;
    private bool hebrewUsed;
    private int tempCaretPos = 0;
    /// <summary>
    /// Remembered subject levels: a Switcher method saves the live level here when its toggle goes
    /// off and puts it back when the toggle comes on again.
    /// </summary>
    private int english = 2;
    private int math = 2;
    private int life = 2;
    private string tempValue = "";


    /// <summary>
    /// Singleton guard: the first instance claims the static slot, and any later one destroys its
    /// whole GameObject, not just this component.
    /// </summary>
    private void Awake() 
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        } 
    }
    
    /// <summary>
    /// Clears the slot only when this object owns it, so a duplicate destroyed in Awake does not
    /// null out the live instance.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Start () 
    {
        // The shared loading screen may be absent, so it is checked first; if present it is asked
        // to hide, with 1.0f as the time argument.
        if (GenericLoading._instance)
        {
            GenericLoading._instance.HideLoadingInTime(1.0f);
        }
    }

    public void SetFirstNameText(string firstNameText)
    {
        // In left-to-right mode the argument is stored; in right-to-left mode the visible fake
        // label is read instead, so the stored name is whatever MoveCursor_RTL_Fname last wrote
        // there.
        if (!TextsHolder._instance.RTL)
        {
            this.firstNameText = firstNameText;
        }
        else
        {
            this.firstNameText = fakeFname.text;
        }
        CheckCompletedFieldsStep1();
    }

    public void SetLastNameText(string lastNameText)
    {
        // Same split as SetFirstNameText, with the right-to-left value taken from fakeLname as
        // MoveCursor_RTL_Lname last set it.
        if (!TextsHolder._instance.RTL)
        {
            this.lastNameText = lastNameText;
        }
        else
        {
            this.lastNameText = fakeLname.text;
        }
        CheckCompletedFieldsStep1();
    }

    public void SetEmailText(string emailText)
    {
        this.emailText = emailText;
        // Each change to the mail resets the invalid-mail display to an empty message in a light
        // blue at alpha 150 of 255.
        UIManager.instance.ShowInvalidMail(string.Empty, new Color32(116, 199, 246, 150));
        CheckCompletedFieldsStep1();
    }

    public void SetPasswordText(string passwordText)
    {
        this.passwordText = passwordText;
        CheckCompletedFieldsStep1();
    }

    public void SetKidsNameOrNickName(string kidsNameOrNickName)
    {
        // In right-to-left mode the argument is ignored; the name comes from the popup or main
        // fake label, picked by whether the configured login funnel is the full onboarding popup.
        if (!TextsHolder._instance.RTL)
        {
            this.kidsNameOrNickName = kidsNameOrNickName;
        }
        else
        {
            if (MainConfig.Instance.funnel_login_path == Utils.Consts.ConfigConsts.FullOnBoardingPopUp)
            {
                this.kidsNameOrNickName = fakeChildName_Popup.text;
            }
            else
            {
                this.kidsNameOrNickName = fakeChildName.text;
            }
        }
        CheckCompletedFieldsStep2();
    }

    public void SetBoyOrGirl(string boyOrGirl)
    {
        this.boyOrGirl = boyOrGirl;
        CheckCompletedFieldsStep2();
    }

    public void SetEnglisLevel(int level)
    {
        englishLevel = level;
        CheckCompletedFieldsStep2();
    }

    public void SetMathLevel(int level)
    {
        mathLevel = level;
        CheckCompletedFieldsStep2();
    }

    public void SetFactsOfLife(int level)
    {
        factsOfLifeLevel = level;
        CheckCompletedFieldsStep2();
    }

    public void SetChildMonth(string month)
    {
        // A month of "0" is replaced by "1" both in the stored value and in the two month fields
        // of the active layout, e.g. typing "0" leaves childMonth as "1" and both fields showing
        // "1".
        if (month != "0")
        {
            childMonth = month;
        }
        else
        {
            childMonth = "1";
            if (!TextsHolder._instance.RTL)
            {
                monthFiled.text = "1";
                monthFiled_Popup.text = "1";
            }
            else
            {
                rtl_monthFiled.text = "1";
                rtl_monthFiled_Popup.text = "1";
            }
        }
        CheckCompletedFieldsStep2();
    }

    public void SetChildYear(string year)
    {
        // Any year that is not exactly four characters long falls back to "2010", written to the
        // stored value and to both year fields of the active layout; e.g. "201" becomes "2010".
        if (year.Length == 4)
        {
            childYear = year;
        }
        else
        {
            childYear = "2010";
            if (!TextsHolder._instance.RTL)
            {
                yearFiled.text = "2010";
                yearFiled_Popup.text = "2010";
            }
            else
            {
                rtl_yearFiled.text = "2010";
                rtl_yearFiled_Popup.text = "2010";
            }
        }
        CheckCompletedFieldsStep2();
    }

    /// <summary>
    /// Clamps the month fields as the user types: text is cut to two characters, a leading '-' or
    /// "00" becomes "1", and a number above 12 becomes "12"; e.g. "15" becomes "12", "-3" becomes
    /// "1", and a single "0" is left for SetChildMonth.
    /// </summary>
    public void CharLenghRestrictionMonth()
    {
        if (!TextsHolder._instance.RTL)
        {
            // Both the main and the popup field are checked on every call, so whichever one is
            // being edited gets clamped.
            if (monthFiled.text.Length > 2)
            {
                monthFiled.text = monthFiled.text.Substring(0, 2);
            }
            if (monthFiled_Popup.text.Length > 2)
            {
                monthFiled_Popup.text = monthFiled_Popup.text.Substring(0, 2);
            }
            if (monthFiled.text.Length > 0)
            {
                if (monthFiled.text[0] != '-' && monthFiled.text != "00")
                {
                    if (int.Parse(monthFiled.text) > 12)
                    {
                        monthFiled.text = "12";
                    }
                    else if (int.Parse(monthFiled.text) < 0)
                    {
                        monthFiled.text = "1";
                    }
                }
                else
                {
                    monthFiled.text = "1";
                }
            }
            if (monthFiled_Popup.text.Length > 0)
            {
                if (monthFiled_Popup.text[0] != '-' && monthFiled_Popup.text != "00")
                {
                    if (int.Parse(monthFiled_Popup.text) > 12)
                    {
                        monthFiled_Popup.text = "12";
                    }
                    else if (int.Parse(monthFiled_Popup.text) < 0)
                    {
                        monthFiled_Popup.text = "1";
                    }
                }
                else
                {
                    monthFiled_Popup.text = "1";
                }
            }
        }
        else
        {
            // Right-to-left twin of the clamping above, applied to the rtl_ month fields.
            if (rtl_monthFiled.text.Length > 2)
            {
                rtl_monthFiled.text = rtl_monthFiled.text.Substring(0, 2);
            }
            if (rtl_monthFiled_Popup.text.Length > 2)
            {
                rtl_monthFiled_Popup.text = rtl_monthFiled_Popup.text.Substring(0, 2);
            }
            if (rtl_monthFiled.text.Length > 0)
            {
                if (rtl_monthFiled.text[0] != '-' && rtl_monthFiled.text != "00")
                {
                    if (int.Parse(rtl_monthFiled.text) > 12)
                    {
                        rtl_monthFiled.text = "12";
                    }
                    else if (int.Parse(rtl_monthFiled.text) < 0)
                    {
                        rtl_monthFiled.text = "1";
                    }
                }
                else
                {
                    rtl_monthFiled.text = "1";
                }
            }
            if (rtl_monthFiled_Popup.text.Length > 0)
            {
                if (rtl_monthFiled_Popup.text[0] != '-' && rtl_monthFiled_Popup.text != "00")
                {
                    if (int.Parse(rtl_monthFiled_Popup.text) > 12)
                    {
                        rtl_monthFiled_Popup.text = "12";
                    }
                    else if (int.Parse(rtl_monthFiled_Popup.text) < 0)
                    {
                        rtl_monthFiled_Popup.text = "1";
                    }
                }
                else
                {
                    rtl_monthFiled_Popup.text = "1";
                }
            }
        }
    }

    /// <summary>
    /// Clamps the year fields: text is cut to four characters, and only once all four are present
    /// is the year held between 2010 and the current year minus one; e.g. "2009" becomes "2010",
    /// and a year later than last year becomes last year.
    /// </summary>
    public void CharLenghRestrictionYear()
    {
        if (!TextsHolder._instance.RTL)
        {
            if (yearFiled.text.Length > 4)
            {
                yearFiled.text = yearFiled.text.Substring(0, 4);
            }
            if (yearFiled_Popup.text.Length > 4)
            {
                yearFiled_Popup.text = yearFiled_Popup.text.Substring(0, 4);
            }
            // Shorter text is left alone so a partly typed year is not clamped too early.
            if (yearFiled.text.Length == 4)
            {
                // year should be between 2010 and current year ( e.g. currentyear-1)
                if (int.Parse(yearFiled.text) < 2010)
                {
                    yearFiled.text = "2010";
                }
                else if ( int.Parse(yearFiled.text) > System.DateTime.Now.Year - 1)
                {
                    yearFiled.text = (System.DateTime.Now.Year - 1).ToString();
                }
            }
            if (yearFiled_Popup.text.Length == 4)
            {
                // year should be between 2010 and current year ( e.g. currentyear-1)
                if (int.Parse(yearFiled_Popup.text) < 2010)
                {
                    yearFiled_Popup.text = "2010";
                }
                else if (int.Parse(yearFiled_Popup.text) > System.DateTime.Now.Year - 1)
                {
                    yearFiled_Popup.text = (System.DateTime.Now.Year - 1).ToString();
                }
            }
        }
        else
        {
            // Right-to-left twin of the year clamping, applied to the rtl_ year fields.
            if (rtl_yearFiled.text.Length > 4)
            {
                rtl_yearFiled.text = rtl_yearFiled.text.Substring(0, 4);
            }
            if (rtl_yearFiled_Popup.text.Length > 4)
            {
                rtl_yearFiled_Popup.text = rtl_yearFiled_Popup.text.Substring(0, 4);
            }
            if (rtl_yearFiled.text.Length == 4)
            {
                // year should be between 2010 and current year ( e.g. currentyear-1)
                if (int.Parse(rtl_yearFiled.text) < 2010)
                {
                    rtl_yearFiled.text = "2010";
                }
                else if (int.Parse(rtl_yearFiled.text) > System.DateTime.Now.Year - 1)
                {
                    rtl_yearFiled.text = (System.DateTime.Now.Year - 1).ToString();
                }
            }
            if (rtl_yearFiled_Popup.text.Length == 4)
            {
                // year should be between 2010 and current year ( e.g. currentyear-1)
                if (int.Parse(rtl_yearFiled_Popup.text) < 2010)
                {
                    rtl_yearFiled_Popup.text = "2010";
                }
                else if (int.Parse(rtl_yearFiled_Popup.text) > System.DateTime.Now.Year - 1)
                {
                    rtl_yearFiled_Popup.text = (System.DateTime.Now.Year - 1).ToString();
                }
            }
        }
    }

    /// <summary>
    /// Turning the toggle off saves the live level in english and sets englishLevel to 0; turning
    /// it on restores it. E.g. with level 3, off gives english 3 and englishLevel 0, and on gives
    /// englishLevel 3 again.
    /// </summary>
    public void SetSwitcherEnglish()
    {
        if (!TextsHolder._instance.RTL)
        {
            if (englishToggle.isOn)
            {
                englishLevel = english;
            }
            else
            {
                english = englishLevel;
                englishLevel = 0;
            }
        }
        else
        {
            if (rtl_englishToggle.isOn)
            {
                englishLevel = english;
            }
            else
            {
                english = englishLevel;
                englishLevel = 0;
            }
        }
        CheckCompletedFieldsStep2();
    }

    /// <summary>
    /// Same save-and-restore as SetSwitcherEnglish, using math as the remembered level for
    /// mathLevel.
    /// </summary>
    public void SetSwitcherMath()
    {
        if (!TextsHolder._instance.RTL)
        {
            if (mathToggle.isOn)
            {
                mathLevel = math;
            }
            else
            {
                math = mathLevel;
                mathLevel = 0;
            }
        }
        else
        {
            if (rtl_mathToggle.isOn)
            {
                mathLevel = math;
            }
            else
            {
                math = mathLevel;
                mathLevel = 0;
            }
        }
        CheckCompletedFieldsStep2();
    }

    /// <summary>
    /// Same save-and-restore as SetSwitcherEnglish, using life as the remembered level for
    /// factsOfLifeLevel.
    /// </summary>
    public void SetSwitcherLife()
    {
        if (!TextsHolder._instance.RTL)
        {
            if (lifeToggle.isOn)
            {
                factsOfLifeLevel = life;
            }
            else
            {
                life = factsOfLifeLevel;
                factsOfLifeLevel = 0;
            }
        }
        else
        {
            if (rtl_lifeToggle.isOn)
            {
                factsOfLifeLevel = life;
            }
            else
            {
                life = factsOfLifeLevel;
                factsOfLifeLevel = 0;
            }
        }
        CheckCompletedFieldsStep2();
    }

    /// <summary>
    /// Enables both step-2 buttons of the active layout only when the child's name is set, at least
    /// one subject level is non-zero, and both year and month are set; the first failing check
    /// disables them and returns.
    /// </summary>
    public void CheckCompletedFieldsStep2()
    {
        if (!TextsHolder._instance.RTL)
        {
            if (kidsNameOrNickName == string.Empty)
            {
                Step2_Bt.interactable = false;
                Step2_Bt_Popup.interactable = false;
                return;
            }
            if (englishLevel == 0 && mathLevel == 0 && factsOfLifeLevel == 0)
            {
                Step2_Bt.interactable = false;
                Step2_Bt_Popup.interactable = false;
                return;
            }
            if (childYear == string.Empty || childMonth == string.Empty)
            {
                Step2_Bt.interactable = false;
                Step2_Bt_Popup.interactable = false;
                return;
            }
            Step2_Bt_Popup.interactable = true;
            Step2_Bt.interactable = true;
        }
        else
        {
            if (kidsNameOrNickName == string.Empty)
            {
                rtl_Step2_Bt.interactable = false;
                rtl_Step2_Bt_Popup.interactable = false;
                return;
            }
            if (englishLevel == 0 && mathLevel == 0 && factsOfLifeLevel == 0)
            {
                rtl_Step2_Bt.interactable = false;
                rtl_Step2_Bt_Popup.interactable = false;
                return;
            }
            if (childYear == string.Empty || childMonth == string.Empty)
            {
                rtl_Step2_Bt.interactable = false;
                rtl_Step2_Bt_Popup.interactable = false;
                return;
            }
            rtl_Step2_Bt_Popup.interactable = true;
            rtl_Step2_Bt.interactable = true;
        }
    }

    /// <summary>
    /// Enables both step-1 buttons of the active layout only when first name, last name, email and
    /// password are all non-empty; the first empty one disables both buttons and returns.
    /// </summary>
    public void CheckCompletedFieldsStep1()
    {
        if (!TextsHolder._instance.RTL)
        {
            if (firstNameText == string.Empty)
            {
                Step1_Bt.interactable = false;
                Step1_Bt_Popup.interactable = false;
                return;
            }
            if (lastNameText == string.Empty)
            {
                Step1_Bt.interactable = false;
                Step1_Bt_Popup.interactable = false;
                return;
            }
            if (emailText == string.Empty)
            {
                Step1_Bt.interactable = false;
                Step1_Bt_Popup.interactable = false;
                return;
            }
            if (passwordText == string.Empty)
            {
                Step1_Bt.interactable = false;
                Step1_Bt_Popup.interactable = false;
                return;
            }
            Step1_Bt_Popup.interactable = true;
            Step1_Bt.interactable = true;
        }
        else
        {
            if (firstNameText == string.Empty)
            {
                rtl_Step1_Bt.interactable = false;
                rtl_Step1_Bt_Popup.interactable = false;
                return;
            }
            if (lastNameText == string.Empty)
            {
                rtl_Step1_Bt.interactable = false;
                rtl_Step1_Bt_Popup.interactable = false;
                return;
            }
            if (emailText == string.Empty)
            {
                rtl_Step1_Bt.interactable = false;
                rtl_Step1_Bt_Popup.interactable = false;
                return;
            }
            if (passwordText == string.Empty)
            {
                rtl_Step1_Bt.interactable = false;
                rtl_Step1_Bt_Popup.interactable = false;
                return;
            }
            rtl_Step1_Bt_Popup.interactable = true;
            rtl_Step1_Bt.interactable = true;
        }
    }

    /// <summary>
    /// Marks one avatar as chosen: every avatar image is given alpha 0, then the one at id is set
    /// to white; id must be a valid index into both arrays of the active layout.
    /// </summary>
    public void SetAvatarId(int id)
    {
        if (!TextsHolder._instance.RTL)
        {
            avatar = id;
            for (int i = 0; i < AvatarButtons.Length; i++)
            {
                AvatarButtons[i].color = new Color(255, 255, 255, 0);
            }
            AvatarButtons[id].color = Color.white;

            for (int i = 0; i < AvatarButtons_Popup.Length; i++)
            {
                // Popup avatars are tinted through a child object named "Image", not through the
                // array's own Image.
                AvatarButtons_Popup[i].transform.Find("Image").GetComponent<Image>().color = new Color(255, 255, 255, 0);
            }
            AvatarButtons_Popup[id].transform.Find("Image").GetComponent<Image>().color = Color.white;
        }
        else
        {
            avatar = id;
            for (int i = 0; i < rtl_AvatarButtons.Length; i++)
            {
                rtl_AvatarButtons[i].color = new Color(255, 255, 255, 0);
            }
            rtl_AvatarButtons[id].color = Color.white;

            for (int i = 0; i < rtl_AvatarButtons_Popup.Length; i++)
            {
                rtl_AvatarButtons_Popup[i].transform.Find("Image").GetComponent<Image>().color = new Color(255, 255, 255, 0);
            }
            rtl_AvatarButtons_Popup[id].transform.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Login values are only stored here; they do not affect either step's buttons.
    /// </summary>
    public void SetLoginUsername(string username)
    {
        loginUsername = username;
    }

    public void SetLoginPassword(string pass)
    {
        loginPassword = pass;
    }

    /// <summary>
    /// Clears the mail and password widgets of the active layout, and in right-to-left mode also
    /// the fake name labels; only emailText and passwordText are cleared, so the stored first and
    /// last names are kept.
    /// </summary>
    public void ResetStep1Fields()
    {
        if (!TextsHolder._instance.RTL)
        {
            mailField.text = string.Empty;
            passField.text = string.Empty;
            mailField_shortVersion.text = string.Empty;
            passField_shortVersion.text = string.Empty;
            mailField_popUp.text = string.Empty;
            passField_popUp.text = string.Empty;
        }
        else
        {
            rtl_mailField.text = string.Empty;
            rtl_passField.text = string.Empty;
            rtl_mailField_ShortVersion.text = string.Empty;
            rtl_passField_ShortVersion.text = string.Empty;
            fakeFname.text = string.Empty;
            fakeLname.text = string.Empty;
            rtl_mailField_popUp.text = string.Empty;
            rtl_passField_popUp.text = string.Empty;
        }
        emailText = string.Empty;
        passwordText = string.Empty;
    }

    /// <summary>
    /// Clears the password fields and also the popup mail field of the active layout, then the
    /// stored password; the step-1 buttons are not re-checked here.
    /// </summary>
    public void ResetPassFields()
    {
        if (!TextsHolder._instance.RTL)
        {
            passField.text = string.Empty;
            passField_shortVersion.text = string.Empty;
            mailField_popUp.text = string.Empty;
            passField_popUp.text = string.Empty;
        }
        else
        {
            rtl_passField.text = string.Empty;
            rtl_passField_ShortVersion.text = string.Empty;
            rtl_mailField_popUp.text = string.Empty;
            rtl_passField_popUp.text = string.Empty;
        }
        passwordText = string.Empty;
    }

    /// <summary>
    /// Returns step 2 to its start state: clears the child's name, year and month, switches the
    /// subject toggles on, resets gender and preset toggles, and restores every subject level to 2.
    /// </summary>
    public void ResetStep2Fields()
    {
        try
        {
            if (!TextsHolder._instance.RTL)
            {
                // Moves the scroll content back to a local y of -150.
                scrollContent.localPosition = new Vector3(0, -150f, 0);
                childName.text = string.Empty;
                childName_Popup.text = string.Empty;
                yearFiled.text = string.Empty;
                yearFiled_Popup.text = string.Empty;
                monthFiled.text = string.Empty;
                monthFiled_Popup.text = string.Empty;
                englishToggle.isOn = true;
                englishToggle_Popup.isOn = true;
                lifeToggle.isOn = true;
                lifeToggle_Popup.isOn = true;
                mathToggle.isOn = true;
                mathToggle_Popup.isOn = true;
            }
            else
            {
                rtl_scrollContent.localPosition = new Vector3(0, -150f, 0);
                rtl_childName.text = string.Empty;
                rtl_childName_Popup.text = string.Empty;
                fakeChildName.text = string.Empty;
                fakeChildName_Popup.text = string.Empty;
                rtl_yearFiled.text = string.Empty;
                rtl_monthFiled.text = string.Empty;
                rtl_englishToggle.isOn = true;
                // If a right-to-left popup toggle is not assigned, the left-to-right popup toggle
                // is switched on instead.
                if (rtl_englishToggle_Popup != null)
                {
                    rtl_englishToggle_Popup.isOn = true;
                }
                else
                {
                    englishToggle_Popup.isOn = true;
                }
                rtl_lifeToggle.isOn = true;
                if (rtl_lifeToggle_Popup != null)
                {
                    rtl_lifeToggle_Popup.isOn = true;
                }
                else
                {
                    lifeToggle_Popup.isOn = true;
                }
                rtl_mathToggle.isOn = true;
                if (rtl_mathToggle_Popup != null)
                {
                    rtl_mathToggle_Popup.isOn = true;
                }
                else
                {
                    mathToggle_Popup.isOn = true;
                }
            }
            kidsNameOrNickName = string.Empty;
            boyOrGirl = "boy";
            childYear = string.Empty;
            childMonth = string.Empty;
            // These clear the year and month fields of both layouts whatever the active one, so
            // all eight fields must be assigned.
            yearFiled.text = string.Empty;
            yearFiled_Popup.text = string.Empty;
            rtl_yearFiled.text = string.Empty;
            rtl_yearFiled_Popup.text = string.Empty;
            monthFiled.text = string.Empty;
            monthFiled_Popup.text = string.Empty;
            rtl_monthFiled.text = string.Empty;
            rtl_monthFiled_Popup.text = string.Empty;
            // Re-runs the step-2 check through the setter; with the name now empty it disables the
            // step-2 buttons.
            SetBoyOrGirl(boyOrGirl);
            if (!TextsHolder._instance.RTL)
            {
                for (int i = 0; i < 4; i++)
                {
                    togglesReset[i].isOn = true;
                }
                for (int i = 4; i < togglesReset.Length; i++)
                {
                    togglesReset[i].isOn = false;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    rtl_togglesReset[i].isOn = true;
                }
                for (int i = 4; i < rtl_togglesReset.Length; i++)
                {
                    rtl_togglesReset[i].isOn = false;
                }
            }

            // Levels and their remembered copies are set last, so whatever handlers the toggle
            // changes above may fire, the levels end at 2.
            englishLevel = 2;
            english = 2;
            mathLevel = 2;
            math = 2;
            factsOfLifeLevel = 2;
            life = 2;
        }
        catch (System.Exception e)
        {
            // The exception is written to the console and then rethrown, so callers still see the
            // failure.
            System.Console.WriteLine(e);
            throw;
        }
    }

    public void SetGmail(string mail)
    {
        gmail = mail;
    }

    public void SetGpass(string pass)
    {
        gpass = pass;
    }

    #region RightToLeft
    /// <summary>
    /// Removes every digit from the right-to-left child-name field, then writes the flipped text
    /// into both fake child-name labels that SetKidsNameOrNickName reads in this layout.
    /// </summary>
    public void MoveCursor_RTL_ChildName(InputField field)
    {
        // Writing field.text here changes the field itself, so digits vanish from the input as
        // well as from the label.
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
        fakeChildName.text = FlipText.FlipString(field.text);
        fakeChildName_Popup.text = fakeChildName.text;
    }

    /// <summary>
    /// Removes digits from the right-to-left first-name field and shows its flipped text in
    /// fakeFname, the label SetFirstNameText reads in this layout.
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
        fakeFname.text = FlipText.FlipString(field.text);
    }

    /// <summary>
    /// Removes digits from the right-to-left last-name field and shows its flipped text in
    /// fakeLname, the label SetLastNameText reads in this layout.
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
        fakeLname.text = FlipText.FlipString(field.text);
    }

    #endregion
}
