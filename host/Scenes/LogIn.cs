/*
 * Builds the sign-up and log-in scene in code around UIManager, RegistrationData,
 * RegistrationSystem and LoginAnim. Input fields send their text to RegistrationData setters when
 * editing ends, and buttons call RegistrationSystem or LoginAnim. The three steps sit under ltr_ui
 * and are listed in the same order for UIManager and LoginAnim. After the wiring pass, children
 * whose names carry rtl_, fake, popup or short are moved into their holders. AccountPopUps
 * separately fills the device-limit, server-message and reset pop-ups on AlertsSingleton.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The onboarding in its long full-screen form (left to right): sign-up, the first child,
        /// its avatar, and the log-in and password-reset side panel.
        /// </summary>
        static void BuildLogIn()
        {
            Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            var canvas = Add<Canvas>("Canvas", null, true);
            var ui = Add<UIManager>("UIManager", canvas);
            var data = Add<RegistrationData>("RegistrationData", canvas);
            var reg = Add<RegistrationSystem>("RegistrationSystem", canvas);
            var anim = Add<LoginAnim>("LoginAnim", canvas);
            var funnel = Add<LoginFunnelViewSetup>("LoginFunnelViewSetup", canvas);
            Add<Notification_PopUp>("Notification_PopUp", canvas);
            // rtl_ui, PopupVersion and ShortVersion start empty; the move loop at the end fills
            // them, and the funnel shows or hides them by screen form.
            ui.ltr_ui = Add<RectTransform>("ltr_ui", ui).gameObject;
            ui.rtl_ui = Add<RectTransform>("rtl_ui", ui).gameObject;
            var popupVersion = Add<RectTransform>("PopupVersion", ui);
            var shortVersion = Add<RectTransform>("ShortVersion", ui);

            // Step 1: the parent signs up.
            var step1 = Add<RectTransform>("Step1", ui.ltr_ui.transform);
            data.fNameField = Field("fNameField", step1, data.SetFirstNameText);
            data.lNameField = Field("lNameField", step1, data.SetLastNameText);
            data.mailField = Field("mailField", step1, data.SetEmailText);
            // Field makes the placeholder a Text, so this cast holds.
            ui.mailPlaceHolder = (Text)data.mailField.placeholder;
            data.passField = Field("passField", step1, data.SetPasswordText, true);
            ui.passPlaceHolder = (Text)data.passField.placeholder;
            data.signUpRememberMe = Add<Toggle>("signUpRememberMe", step1);
            data.Step1_Bt = Bind(step1, "Registration", reg.Registration);
            // The step's button starts non-interactable.
            data.Step1_Bt.interactable = false;
            ui.inputFieldsMenu1 = new[] { data.fNameField, data.lNameField, data.mailField, data.passField };
            ui.buttonsMenu1 = new[] { data.Step1_Bt };
            Bind(step1, "FaceBookSign", () => reg.FaceBookSign(false));
            // The ShowLogIn button carries two listeners, the panel animation and UIManager's
            // have-account event, and both run on a click.
            Bind(step1, "ShowLogIn", anim.ShowLogIn).onClick.AddListener(ui.HaveAccount_Event);

            // Step 2: the first child's name, birth date, gender and subject levels.
            var step2 = Add<RectTransform>("Step2", ui.ltr_ui.transform);
            data.childName = Field("childName", step2, data.SetKidsNameOrNickName);
            data.yearFiled = Field("yearFiled", step2, data.SetChildYear);
            // The year is stored when editing ends, while each change in the text runs the length
            // check.
            data.yearFiled.onValueChanged.AddListener(_ => data.CharLenghRestrictionYear());
            data.monthFiled = Field("monthFiled", step2, data.SetChildMonth);
            data.monthFiled.onValueChanged.AddListener(_ => data.CharLenghRestrictionMonth());
            var gender = Add<ToggleGroup>("Gender", step2);
            // Boy starts on and girl off, both in the Gender group, so one is picked from the
            // start.
            var boy = GenderToggle("ToggleBoy", gender, "Boy", true);
            // The listener ignores the new value and passes the toggle itself, so it also runs
            // when the toggle turns off.
            boy.onValueChanged.AddListener(_ => ui.SetBoy(boy));
            var girl = GenderToggle("ToggleGirl", gender, "Girl", false);
            girl.onValueChanged.AddListener(_ => ui.SetGirl(girl));
            data.englishToggle = Switch("englishToggle", step2, data.SetSwitcherEnglish);
            data.mathToggle = Switch("mathToggle", step2, data.SetSwitcherMath);
            data.lifeToggle = Switch("lifeToggle", step2, data.SetSwitcherLife);
            // The reset list mixes genders and subjects in this exact order.
            data.togglesReset = new[] { boy, data.englishToggle, data.mathToggle, data.lifeToggle, girl };
            // Each subject gets buttons named 1 to 3 that pass that level to its setter.
            Levels("SetEnglisLevel", step2, data.SetEnglisLevel);
            Levels("SetMathLevel", step2, data.SetMathLevel);
            Levels("SetFactsOfLife", step2, data.SetFactsOfLife);
            // A click both moves to the next step and sends the child's data; the button starts
            // non-interactable.
            data.Step2_Bt = Bind(step2, "MoveSetp_Right", ui.MoveSetp_Right);
            data.Step2_Bt.onClick.AddListener(ui.SendKidsData_Event);
            data.Step2_Bt.interactable = false;

            // Step 3: the avatar carousel, then the child is created.
            var step3 = Add<RectTransform>("Step3", ui.ltr_ui.transform);
            var avatars = Add<AvatarScroll>("AvatarScroll", step3);
            avatars.scroll = Add<ScrollRect>("scroll", avatars);
            avatars.content = Add<RectTransform>("content", avatars.scroll);
            // The content starts at x 1866, and avatar i sits at 1244*i-1866, giving -1866, -622,
            // 622 and 1866. With the content shifted by 1866, avatar 0 lands at x 0.
            avatars.content.anchoredPosition = new Vector2(1866, 0);
            avatars.center = Add<RectTransform>("center", avatars);
            var dots = Add<ToggleGroup>("avatarToggle", avatars);
            avatars.menuElements = new RectTransform[4];
            avatars.avatarToggle = new Toggle[4];
            data.AvatarButtons = new Image[4];
            data.AvatarButtons_Popup = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                // A copy is needed here: i is one variable for the whole for loop, so listeners
                // capturing it would all see 4 after the loop.
                int id = i;
                avatars.menuElements[i] = Add<RectTransform>("Avatar" + i, avatars.content);
                avatars.menuElements[i].anchoredPosition = new Vector2(1244 * i - 1866, 0);
                data.AvatarButtons[i] = avatars.menuElements[i].gameObject.AddComponent<Image>();
                // Pop-up copies of the avatar images go straight under PopupVersion rather than
                // into the carousel.
                data.AvatarButtons_Popup[i] = Add<Image>("Avatar" + i, popupVersion);
                Add<Image>("Image", data.AvatarButtons_Popup[i]);
                avatars.avatarToggle[i] = Add<Toggle>("Avatar" + i, dots);
                // Only the first dot starts on, matching avatar 0 at the carousel's start.
                avatars.avatarToggle[i].isOn = i == 0;
                avatars.avatarToggle[i].group = dots;
                // Fires on every change, turning off as well as on, each time with this dot's id.
                avatars.avatarToggle[i].onValueChanged.AddListener(_ => data.SetAvatarId(id));
            }
            Bind(step3, "ToggleClick", avatars.ToggleClick);
            ui.buttonsMenu3 = new[] { Bind(step3, "CreateChild", reg.CreateChild) };
            // mainMenus and anim.menus below list the same three steps in the same order.
            ui.mainMenus = new[] { step1.gameObject, step2.gameObject, step3.gameObject };

            // The log-in side panel and, inside it, the password reset.
            anim.canvas = canvas.GetComponent<RectTransform>();
            anim.menus = new[] { step1, step2, step3 };
            anim.LoginElement = Add<RectTransform>("LoginElement", canvas).gameObject;
            anim.backGround = Add<Image>("backGround", anim.LoginElement.transform);
            anim.login_SidePanel = Add<RectTransform>("login_SidePanel", anim.LoginElement.transform);
            // The side panel starts at x -675 inside LoginElement, which is hidden at the end of
            // this block.
            anim.login_SidePanel.anchoredPosition = new Vector2(-675, 0);
            data.loginUsername_Field = Field("loginUsername_Field", anim.login_SidePanel, data.SetLoginUsername);
            data.loginUsername_Holder = (Text)data.loginUsername_Field.placeholder;
            data.loginPass_Field = Field("loginPass_Field", anim.login_SidePanel, data.SetLoginPassword, true);
            data.loginRememberMe = Add<Toggle>("loginRememberMe", anim.login_SidePanel);
            Bind(anim.login_SidePanel, "LogIn", reg.LogIn);
            Bind(anim.login_SidePanel, "FaceBookSign", () => reg.FaceBookSign(true));
            // The reset panel is a child of the log-in panel and starts hidden.
            Bind(anim.login_SidePanel, "SwitchToReset", () => anim.SwitchToReset(true));
            Bind(anim.login_SidePanel, "HideLogIn", anim.HideLogIn);
            var reset = Add<RectTransform>("resetPass_SidePanel", anim.login_SidePanel);
            anim.resetPass_SidePanel = reset.gameObject;
            // The typed text is dropped; SetMail is called instead.
            anim.mail_field = Field("mail_field", reset, _ => anim.SetMail());
            anim.buttons_interact = new[] { Bind(reset, "SendMail", anim.SendMail) };
            anim.resetPass_SidePanel.SetActive(false);
            anim.LoginElement.SetActive(false);

            funnel.EnableObjects_OnLongFullScreen = new[] { ui.ltr_ui };
            funnel.DisableObjects_OnLongFullScreen = new[] { popupVersion.gameObject };
            funnel.DisableObjects_OnShortFullScreen = new[] { shortVersion.gameObject };
            Wiring.Wire();

            // The right-to-left, pop-up and short copies of the widgets go where the funnel hides them.
            var rtlHolder = Add<RectTransform>("rtl_LoginAnim", anim).gameObject;
            rtlHolder.SetActive(false);
            foreach (Component owner in new Component[] { ui, data, anim })
            {
                // The loop counts down because SetParent removes a child from owner.transform,
                // which shifts the later indices; going backwards keeps i on children not yet
                // visited.
                for (int i = owner.transform.childCount - 1; i >= 0; i--)
                {
                    Transform t = owner.transform.GetChild(i);
                    // Names are lower-cased so PopUp and Popup both match.
                    string n = t.name.ToLowerInvariant();
                    // The holders would match their own rules: PopupVersion contains popup,
                    // ShortVersion contains short, and rtl_ui and rtl_LoginAnim start with rtl_.
                    // They are skipped so they are never moved into themselves.
                    if (t == popupVersion || t == shortVersion || t.gameObject == ui.rtl_ui
                        || t.gameObject == rtlHolder)
                        continue;
                    // The rules are tried in order, so a name like rtl_popupText goes to an rtl
                    // holder, not PopupVersion. LoginAnim's matches go to rtlHolder, while
                    // UIManager's and RegistrationData's go to rtl_ui.
                    if (n.StartsWith("rtl_") || n.StartsWith("fake"))
                        t.SetParent(owner == anim ? rtlHolder.transform : ui.rtl_ui.transform, false);
                    else if (n.Contains("popup"))
                        t.SetParent(popupVersion, false);
                    else if (n.Contains("short"))
                        t.SetParent(shortVersion, false);
                }
            }

            // An input field with its label and placeholder; editing ends in the setter.
            static InputField Field(string name, Component parent, UnityAction<string> onEndEdit, bool password = false)
            {
                // Text and placeholder are both Text components, which the placeholder casts above
                // rely on.
                var field = Add<InputField>(name, parent, true);
                field.textComponent = Add<Text>("Text", field);
                field.placeholder = Add<Text>("Placeholder", field);
                if (password)
                {
                    // Password fields show masked characters.
                    field.inputType = InputField.InputType.Password;
                }
                // When editing ends, the field passes its whole text to the setter.
                field.onEndEdit.AddListener(onEndEdit);
                return field;
            }

            static Toggle GenderToggle(string name, ToggleGroup group, string label, bool on)
            {
                var toggle = Add<Toggle>(name, group);
                Add<Image>("Background", toggle);
                Label("Label", toggle, label);
                // isOn is set before the group is assigned, so two toggles set on before joining
                // would not be forced to one.
                toggle.isOn = on;
                toggle.group = group;
                return toggle;
            }

            // A subject's on/off switch with its animation.
            static Toggle Switch(string name, Component parent, UnityAction onChange)
            {
                var toggle = Add<Toggle>(name, parent);
                // The Toggle and its SwitcherAnim both start on, so the animation matches the
                // toggle's state.
                toggle.isOn = true;
                var switcher = toggle.gameObject.AddComponent<SwitcherAnim>();
                switcher.isOn = true;
                switcher.fill = Add<Image>("fill", toggle);
                switcher.circle = Add<RectTransform>("circle", toggle);
                // The subject setter gets no value, and the animation gets the new bool; both run
                // on each change.
                toggle.onValueChanged.AddListener(_ => onChange());
                toggle.onValueChanged.AddListener(switcher.ChangeAnimState);
                return toggle;
            }

            // Level buttons 1 to 3 under an object named after the setter: click SetMathLevel/3.
            static void Levels(string method, Component parent, UnityAction<int> set)
            {
                var holder = Add<RectTransform>(method, parent);
                // Buttons are named 1, 2 and 3 under the holder, and l keeps each pass's level,
                // since the loop variable itself ends at 4.
                for (int level = 1; level <= 3; level++)
                {
                    int l = level;
                    Bind(holder, level.ToString(), () => set(l));
                }
            }
        }

        /// <summary>
        /// The persistent pieces of log-in and sign-up: the devices-limit, server-message and
        /// password-reset pop-ups of AlertsSingleton (the stats bar's pieces are built with the Lobby's).
        /// </summary>
        static void AccountPopUps(AlertsSingleton alerts, StatsCanvas stats)
        {
            alerts.deviceLimit_PopUp = Add<RectTransform>("deviceLimit_PopUp", alerts).gameObject;
            alerts.device_content = Add<RectTransform>("device_content", alerts.deviceLimit_PopUp.transform);
            var popUp = alerts.deviceLimit_PopUp.transform;
            // The button under the device pop-up calls DevicesLimit_PopUp_Show with false.
            Bind(popUp, "DevicesLimit_PopUp_Show", () => alerts.DevicesLimit_PopUp_Show(false));
            alerts.deviceLimit_PopUp.SetActive(false);
            // The device row is made as an asset; its disconnect button is bound by method name to
            // the row's DisconnectDevice through a persistent listener.
            alerts.device_Prefab = Player.AsAsset(() =>
            {
                var device = Add<DeviceObject>("Device", null, true);
                device.deviceName = Label("deviceName", device);
                device.modelName = Label("modelName", device);
                device.disconnect_bt = Add<Button>("DisconnectDevice", device);
                Player.AddPersistentListener(device.disconnect_bt.onClick, device, "DisconnectDevice");
                return device.gameObject;
            });
            // TextPopUp returns the pop-up and hands back its text label through out.
            alerts.serverMessage_PopUp = TextPopUp(alerts, "serverMessage_PopUp", "serverMessage_text", "ServerMessage_PopUp_Hide", alerts.ServerMessage_PopUp_Hide, out alerts.serverMessage_text);
            alerts.resetPassword_PopUp = TextPopUp(alerts, "resetPassword_PopUp", "resetPassword_text", "ResetPassword_PopUp_Hide", alerts.ResetPassword_PopUp_Hide, out alerts.resetPassword_text);
            // The reset text gets a DescriptionAlignment, as the intro's version text does.
            alerts.resetPassword_text.gameObject.AddComponent<DescriptionAlignment>();
        }
    }
}
