/*
 * Builds the parents' zone prefab in code. ParentZonePrefab creates the controller, its tab and
 * its side panel, then adds the eight section components under the panel. It hands each section to
 * a builder that fills in labels, fields and buttons, and afterwards hides every section. Buttons
 * reach their handlers in two ways: Bind with a delegate, or Call and Player.AddPersistentListener
 * with a method name and a fixed argument. Tab, Switch, Levels, the wheel helpers and Input serve
 * the section builders, and ParentZoneAlerts builds the alert pop-ups the pages open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The parents' zone prefab that StatsCanvas spawns: the tab that opens it, and in its side
        /// panel the sections parentZones indexes: 0 menu (with the curriculum, contact and help
        /// pages), 1 my kids, 2 my account, 3 kid statistics, 4 the kid form, 5 the grown-ups'
        /// gate, 6 log-in, 7 sign-up; ChangeSection(0) leads back to the menu. Buttons with an
        /// argument are named after the call (ChangeSection(4)) or sit under a holder named after
        /// the method (OnUp/7).
        /// </summary>
        static GameObject ParentZonePrefab()
        {
            // The whole hierarchy is built inside the lambda given to Player.AsAsset, and the
            // GameObject the lambda returns is what this method returns.
            return Player.AsAsset(() =>
            {
                // The root gets a null parent, the same call shape used for the root of every
                // other template built through Player.AsAsset in this file.
                var zone = Add<ParentZone_Controller>("ParentZone", null, true);
                // CurriculumText sits on the zone root, but MenuSection points its fields at
                // labels inside the menu's curriculum, contact and help pages, which is why texts
                // is passed down to it.
                var texts = zone.gameObject.AddComponent<CurriculumText>();
                zone.backGround = Add<Image>("backGround", zone);
                zone.backGround.gameObject.SetActive(false);
                // The tab is a button directly on the zone root that calls ShowHide_ParentZone,
                // and the tab's label and arrow image are created as its children.
                var tab = Bind(zone, "ShowHide_ParentZone", zone.ShowHide_ParentZone);
                zone.zone_text = Label("zone_text", tab);
                zone.zoneArrow_img = Add<Image>("zoneArrow_img", tab);
                zone.sidePanel = Add<RectTransform>("sidePanel", zone);
                zone.sidePanel.localPosition = new Vector3(-665, 0, 0);
                var close = Add<Button>("close_bt", zone.sidePanel);
                // The close button is bound by method name to the same ShowHide_ParentZone the tab
                // calls, so closing toggles the panel just as the tab does.
                Player.AddPersistentListener(close.onClick, zone, "ShowHide_ParentZone");
                // The field is an array, so the single close button is wrapped in a one-element
                // array.
                zone.close_bt = new[] { close };
                // This button sits directly on the side panel, outside every section, and always
                // passes 0, so it returns to the menu from whichever section is open.
                Call(zone.sidePanel, "ChangeSection(0)", zone, "ChangeSection", 0);

                // The menu, kids and gate sections get no controller field of their own here; the
                // controller reaches them only through parentZones.
                var menu = Add<MenuPage>("MenuPage", zone.sidePanel);
                var kids = Add<MyKids>("MyKids", zone.sidePanel);
                zone.myAccount = Add<MyAccount>("MyAccount", zone.sidePanel);
                zone.kidStatistics = Add<Statistics>("Statistics", zone.sidePanel);
                zone.curriculum = Add<Curriculum>("Curriculum", zone.sidePanel);
                var gate = Add<Password>("Password", zone.sidePanel);
                zone.login = Add<LogIn>("LogIn", zone.sidePanel);
                zone.signup = Add<SignUp>("SignUp", zone.sidePanel);
                // Array position is the index ChangeSection takes. ChangeSection(4) reaches the
                // fifth entry, zone.curriculum, the kid form, and ChangeSection(1) reaches MyKids.
                // Reordering these entries changes what every ChangeSection button opens.
                zone.parentZones = new[]
                {
                    menu.gameObject, kids.gameObject, zone.myAccount.gameObject, zone.kidStatistics.gameObject,
                    zone.curriculum.gameObject, gate.gameObject, zone.login.gameObject, zone.signup.gameObject,
                };

                // The builders run after parentZones is filled. MenuSection and StatisticsSection
                // also take the zone, for its page fields and for the ChangeSection buttons.
                MenuSection(zone, menu, texts);
                GateSection(gate);
                KidsSection(kids);
                AccountSection(zone.myAccount);
                StatisticsSection(zone, zone.kidStatistics);
                KidFormSection(zone.curriculum);
                LogInSection(zone.login);
                SignUpSection(zone.signup);
                // Hiding runs after all builders, so each section starts inactive in the finished
                // prefab no matter what its builder left active.
                foreach (GameObject section in zone.parentZones)
                {
                    section.SetActive(false);
                }
                // Called last, on the complete hierarchy, with every section already hidden.
                Wiring.Wire(zone.gameObject);
                return zone.gameObject;
            });
        }

        /// <summary>Section 0: the log-in line, the sections, and the curriculum, contact and help pages.</summary>
        static void MenuSection(ParentZone_Controller zone, MenuPage menu, CurriculumText texts)
        {
            menu.mail = Label("mail", menu);
            // The log-out, log-in and sign-up buttons are kept as GameObjects, and all three are
            // set inactive below, so none of them shows in the prefab as built.
            menu.logOut_bt = Bind(menu, "LogOut", menu.LogOut).gameObject;
            menu.logIn = Bind(menu, "OpenLogIn", menu.OpenLogIn).gameObject;
            var signUp = Bind(menu, "OpenSignUp", menu.OpenSignUp);
            // The sign-up button's own object gets a Text component in addition to its Button.
            signUp.gameObject.AddComponent<Text>();
            menu.signUp = signUp.gameObject;
            menu.logOut_bt.SetActive(false);
            menu.logIn.SetActive(false);
            menu.signUp.SetActive(false);
            // These navigation buttons go into no field; Bind alone ties each one to its MenuPage
            // method.
            Bind(menu, "OpenMyKids", menu.OpenMyKids);
            Bind(menu, "OpenMyAccount", menu.OpenMyAccount);
            Bind(menu, "OpenCurriculumPage", menu.OpenCurriculumPage);
            Bind(menu, "OpenConactUsPage", menu.OpenConactUsPage);
            Bind(menu, "OpenHelpPage", menu.OpenHelpPage);
            Bind(menu, "Curriculum", menu.Curriculum);
            Bind(menu, "FAQ", menu.FAQ);
            Bind(menu, "Support", menu.Support);
            // The language data is a fresh ScriptableObject instance made while building, not
            // loaded from an asset.
            menu.languageData = ScriptableObject.CreateInstance<LanguageData>();
            // Enum.TryParse matches languageId against the Language member names, case-sensitively
            // in this overload; an id that matches no member leaves the language at english.
            menu.languageData._language = System.Enum.TryParse(Boot.Language.languageId, out Language language) ? language : Language.english;

            // Each page keeps title and body label pairs inside holders, and CurriculumText's
            // fields point at those holders and labels rather than at anything on the menu itself.
            var curriculumPage = Add<RectTransform>("curriculumPage", menu);
            texts.curriculum_TextHolder = Add<RectTransform>("curriculum_TextHolder", curriculumPage);
            texts.curriculum = Label("curriculum", texts.curriculum_TextHolder);
            texts.curriculumText = Label("curriculumText", texts.curriculum_TextHolder);
            texts.english_TextHolder = Add<RectTransform>("english_TextHolder", curriculumPage);
            texts.english = Label("english", texts.english_TextHolder);
            texts.englishText = Label("englishText", texts.english_TextHolder);
            texts.math_TextHolder = Add<RectTransform>("math_TextHolder", curriculumPage);
            texts.math = Label("math", texts.math_TextHolder);
            texts.mathText = Label("mathText", texts.math_TextHolder);
            texts.life_TextHolder = Add<RectTransform>("life_TextHolder", curriculumPage);
            texts.factsoflife = Label("factsoflife", texts.life_TextHolder);
            texts.factsoflifeText = Label("factsoflifeText", texts.life_TextHolder);
            // learnMore is a one-element array whose label sits on the curriculum page itself,
            // outside every holder.
            texts.learnMore = new[] { Label("learnMore", curriculumPage) };

            var contactUsPage = Add<RectTransform>("contactUsPage", menu);
            texts.contactUs_TextHolder = Add<RectTransform>("contactUs_TextHolder", contactUsPage);
            texts.contactus = Label("contactus", texts.contactUs_TextHolder);
            texts.contactusText1 = Label("contactusText1", texts.contactUs_TextHolder);
            texts.contactusText2 = Label("contactusText2", texts.contactUs_TextHolder);
            texts.contactusText3 = Label("contactusText3", texts.contactUs_TextHolder);
            // The help link button and its UrlText label live on the contact page, inside a
            // HelpParentZone component.
            var help = Add<HelpParentZone>("HelpParentZone", contactUsPage);
            help.helpButton = Add<Button>("helpButton", help);
            help.UrlText = Label("UrlText", help.helpButton);

            var helpPage = Add<RectTransform>("helpPage", menu);
            texts.Help_TextHolder = Add<RectTransform>("Help_TextHolder", helpPage);
            texts.help = Label("help", texts.Help_TextHolder);
            texts.helpText1 = Label("helpText1", texts.Help_TextHolder);
            texts.helpText2 = Label("helpText2", texts.Help_TextHolder);
            // Only body texts get DescriptionAlignment. The titles get none, and neither do
            // contactusText2 and helpText2, which are left out of this list.
            foreach (var body in new[] { texts.curriculumText, texts.englishText, texts.mathText, texts.factsoflifeText, texts.helpText1, texts.contactusText1, texts.contactusText3 })
            {
                body.gameObject.AddComponent<DescriptionAlignment>();
            }
            // The FAQ container lives inside the help page, and spaceElement is created inside the
            // FAQ container.
            var faq = Add<RectTransform>("faq", helpPage);
            menu.spaceElement = Add<RectTransform>("spaceElement", faq).gameObject;
            // helpScrolls holds the curriculum page, the contact page and the FAQ container, not
            // the help page itself.
            menu.helpScrolls = new[] { curriculumPage, contactUsPage, faq };
            // faqElement is a separate template rooted at null, not part of the zone. Its label is
            // parented to the GoTo button, which in turn sits in button_gm.
            menu.faqElement = Player.AsAsset(() =>
            {
                var element = Add<FAQelement>("FAQelement", null, true);
                element.faq_text = Label("faq_text", element);
                element.button_gm = Add<RectTransform>("button_gm", element).gameObject;
                element.button_text = Label("button_text", Bind(element.button_gm.transform, "GoTo", element.GoTo));
                return element.gameObject;
            });

            // The zone also keeps the three pages, and all of them start inactive, on top of the
            // menu section being hidden later.
            zone.curriculumPage = curriculumPage.gameObject;
            zone.contactUsPage = contactUsPage.gameObject;
            zone.helpPage = helpPage.gameObject;
            zone.curriculumPage.SetActive(false);
            zone.contactUsPage.SetActive(false);
            zone.helpPage.SetActive(false);
        }

        /// <summary>Section 5, the grown-ups' gate: the question in hint_text, answered with OnUp/0 to OnUp/9.</summary>
        static void GateSection(Password gate)
        {
            gate.hint_text = Label("hint_text", gate);
            gate.content = Add<RectTransform>("content", gate);
            // The digit holder is named OnUp, so each digit button's path reads OnUp/ followed by
            // the digit.
            gate.num_holder = Add<RectTransform>("OnUp", gate);
            // digit runs from 0 through 9 inclusive, giving ten buttons.
            for (int digit = 0; digit <= 9; digit++)
            {
                // The argument is the digit as a string, so pressing OnUp/7 calls OnUp("7"), not
                // OnUp(7). The button's name is that same string.
                Call(gate.num_holder, digit.ToString(), gate, "OnUp", digit.ToString());
            }
            gate.dot_prefab = DotPrefab();
        }

        /// <summary>Section 1: a row a kid (ViewProgress, and DeleteChild in edit mode), then AddKid.</summary>
        static void KidsSection(MyKids kids)
        {
            kids.viewport = Add<RectTransform>("viewport", kids);
            kids.content = Add<RectTransform>("content", kids.viewport);
            // The AddKid button is created inside content, where the kid rows go, and is stored as
            // a RectTransform by casting the button's transform.
            kids.newKid = (RectTransform)Bind(kids.content, "AddKid", kids.AddKid).transform;
            Bind(kids, "ActivateEditMode", kids.ActivateEditMode);
            // childPrefab is a separate template rooted at null, not a child of this section.
            kids.childPrefab = Player.AsAsset(() =>
            {
                var row = Add<ChildPrefab>("ChildPrefab", null, true);
                row.avatar = Add<Image>("avatar", row);
                row.child_name = Label("child_name", row);
                row.activePlayer_img = Add<Image>("activePlayer_img", row).gameObject;
                row.viewProg = Bind(row, "ViewProgress", row.ViewProgress).gameObject;
                // Every row built from the template starts with its delete button inactive.
                // ActivateEditMode is bound on the section, not on the row.
                row.delete = Bind(row, "DeleteChild", row.DeleteChild).gameObject;
                row.delete.SetActive(false);
                return row.gameObject;
            });
        }

        /// <summary>Section 2: the subscription and details tabs, the e-mail and password page, the toggles.</summary>
        static void AccountSection(MyAccount account)
        {
            var tabs = Add<RENVABEXToggleGroup>("toggleZone", account);
            account.toggleZone = tabs.gameObject;
            // Tab returns the toggle and hands its label back through out, so subText and detText
            // are filled in the same call.
            account.subscriptionToggle = Tab("subscriptionToggle", "Subscription", tabs, account, out account.subText);
            account.detailsToggle = Tab("detailsToggle", "Details", tabs, account, out account.detText);
            account.info = Label("info", account);

            account.subObj = Add<RectTransform>("subObj", account).gameObject;
            account.subButton = Bind(account.subObj.transform, "Subscribe", account.Subscribe);
            // subscriptionObjects holds only the Subscribe and LernMore_Open buttons; the Terms
            // and Privacy buttons under subObj go into no field.
            account.subscriptionObjects = new[] { account.subButton.gameObject, Bind(account.subObj.transform, "LernMore_Open", account.LernMore_Open).gameObject };
            Bind(account.subObj.transform, "TermsShow", account.TermsShow);
            Bind(account.subObj.transform, "PrivacyShow", account.PrivacyShow);

            account.detObj = Add<RectTransform>("detObj", account).gameObject;
            var details = account.detObj.transform;
            account.fname_filed = Input("fname_filed", details, account.SetFname);
            account.lname_filed = Input("lname_filed", details, account.SetLname);
            // Each toggle change goes straight to its handler with the new bool. No Button is
            // added here, unlike the toggles in Switch and Levels.
            account.downloads_toggle = Add<Toggle>("downloads_toggle", details);
            account.downloads_toggle.onValueChanged.AddListener(account.OnDownloads_Toggle);
            account.notifications_toggle = Add<Toggle>("notifications_toggle", details);
            account.notifications_toggle.onValueChanged.AddListener(account.OnNotifications_Toggle);
            Bind(details, "OpenEmailAndPass", account.OpenEmailAndPass);
            // The delete-account label is parented to the button that opens the deletion pop-up
            // and is kept in deleteAccountText.
            account.deleteAccountText = Label("deleteAccountText", Bind(details, "GoToDeleteTheAccountPopUp", account.GoToDeleteTheAccountPopUp));

            account.mailPassObj = Add<RectTransform>("mailPassObj", account).gameObject;
            var mailPass = account.mailPassObj.transform;
            account.email_filed = Input("email_filed", mailPass, account.SetMail);
            // The cast holds because Input sets every placeholder to a label made by Label;
            // PlaceHolder_Pass below relies on the same.
            account.PlaceHolder_Email = (Text)account.email_filed.placeholder;
            account.pass1_filed = Input("pass1_filed", mailPass, account.SetPass1);
            account.PlaceHolder_Pass = (Text)account.pass1_filed.placeholder;
            account.pass2_filed = Input("pass2_filed", mailPass, account.SetPass2);
            // fields keeps the e-mail, the first password and the second password, in that order.
            account.fields = new[] { account.email_filed, account.pass1_filed, account.pass2_filed };
            // EditButton gets true from edit_bt and false from cancel_bt, and each button is named
            // after its exact call.
            account.edit_bt = Call(mailPass, "EditButton(true)", account, "EditButton", true).gameObject;
            account.cancel_bt = Call(mailPass, "EditButton(false)", account, "EditButton", false).gameObject;
            account.update_bt = Bind(mailPass, "UpdateData", account.UpdateData);
            Bind(mailPass, "CloseEmailAndPass", account.CloseEmailAndPass);
        }

        /// <summary>A tab of the account page: a click selects it and shows its page.</summary>
        static RENVABEXToggle Tab(string name, string text, RENVABEXToggleGroup group, MyAccount account, out Text label)
        {
            // Each tab is parented to the RENVABEXToggleGroup passed in.
            var tab = Add<RENVABEXToggle>(name, group, true);
            // A Button is added on the toggle's own object, next to the RENVABEXToggle.
            tab.gameObject.AddComponent<Button>();
            label = Label("text", tab, text);
            tab.image = Add<Image>("image", tab);
            // Event gets one persistent listener to SetToggleZone with no argument, so both
            // account tabs call the same method in the same way.
            tab.Event = new UnityEvent();
            Player.AddPersistentListener(tab.Event, account, "SetToggleZone");
            return tab;
        }

        /// <summary>Section 3: the path pie and circle, the counters, the played lists, and the kid form.</summary>
        static void StatisticsSection(ParentZone_Controller zone, Statistics stats)
        {
            stats.kidName = Label("kidName", stats);
            var level = Add<LevelCompletion>("LevelCompletion", stats);
            stats.levelCompletion = level;
            // Index i names one subject throughout: 0 english, 1 math, 2 life. All six arrays have
            // three slots filled at the same i, so fill_img[1], sectionLines[1] and sectionText[1]
            // all belong to math.
            string[] subjects = { "english", "math", "life" };
            level.subjects = new GameObject[3];
            level.sectionText = new Text[3];
            level.textTransforms = new RectTransform[3];
            level.sectionLines = new RectTransform[3];
            level.fill_img = new Image[3];
            level.fill_transform = new RectTransform[3];
            for (int i = 0; i < 3; i++)
            {
                // Each subject's fill image is named after the subject. It also serves as that
                // subject's entry in subjects and, through its transform, in fill_transform.
                level.fill_img[i] = Add<Image>(subjects[i], level);
                level.fill_transform[i] = (RectTransform)level.fill_img[i].transform;
                level.subjects[i] = level.fill_img[i].gameObject;
                level.sectionLines[i] = Add<RectTransform>("sectionLine", level.fill_img[i]);
                // The section label's text is the subject name itself, and the label is parented
                // to the section line inside the fill image.
                level.sectionText[i] = Label("sectionText", level.sectionLines[i], subjects[i]);
                level.textTransforms[i] = level.sectionText[i].rectTransform;
            }
            level.percent_Text = Label("percent_Text", level);
            level.levelsCompleted_Text = Label("levelsCompleted_Text", level);
            stats.videos_text = Label("videos_text", stats);
            stats.songs_text = Label("songs_text", stats);
            stats.games_text = Label("games_text", stats);
            stats.downloads_text = Label("downloads_text", stats);
            stats.gamesContent = Add<RectTransform>("gamesContent", stats);
            stats.videosContent = Add<RectTransform>("videosContent", stats);
            stats.songsContent = Add<RectTransform>("songsContent", stats);
            stats.downloadsContent = Add<RectTransform>("downloadsContent", stats);
            // The game and video block templates are rooted at null, outside the statistics
            // section.
            stats.gameBlock_prefab = Player.AsAsset(() =>
            {
                var block = Add<GameBlock_prefab>("GameBlock", null, true);
                block.gameName = Label("gameName", block);
                block.count = Label("count", block);
                return block.gameObject;
            });
            stats.videoBlock_prefab = Player.AsAsset(() =>
            {
                var block = Add<VideoBlock_prefab>("VideoBlock", null, true);
                // VideoBlock gets a LayoutElement and a DescriptionAlignment on its description,
                // while GameBlock gets neither.
                block.gameObject.AddComponent<LayoutElement>();
                block.videoName = Label("videoName", block);
                block.time = Label("time", block);
                block.description = Label("description", block);
                block.description.gameObject.AddComponent<DescriptionAlignment>();
                block.image = Add<RawImage>("image", block);
                return block.gameObject;
            });
            // These buttons sit on the statistics section but target the zone. Following the
            // parentZones order, 4 opens the kid form and 1 returns to My Kids.
            Call(stats, "ChangeSection(4)", zone, "ChangeSection", 4);
            Call(stats, "ChangeSection(1)", zone, "ChangeSection", 1);
        }

        /// <summary>Section 4, the kid form: name, birth date, gender, subjects and levels, avatar; save, back and reset path.</summary>
        static void KidFormSection(Curriculum kid)
        {
            // The form's ScrollRect is named curriculum, and its object is also stored as the
            // Curriculum component's curriculum field.
            var form = Add<ScrollRect>("curriculum", kid);
            kid.curriculum = form.gameObject;
            kid.ContentCurriculum = Add<RectTransform>("ContentCurriculum", form);
            var content = kid.ContentCurriculum;
            // avatar is a one-element array.
            kid.avatar = new[] { Add<Image>("avatar", content) };
            // Two buttons both call OpenAvatarSelection(true) and both carry that same name.
            // avatar_Bt keeps the Button, while selcetAvatar_Bt keeps its GameObject.
            kid.avatar_Bt = Call(content, "OpenAvatarSelection(true)", kid, "OpenAvatarSelection", true);
            kid.selcetAvatar_Bt = Call(content, "OpenAvatarSelection(true)", kid, "OpenAvatarSelection", true).gameObject;
            kid.child_name = Input("child_name", content, kid.SetChildName);
            kid.fakeChildName = Label("fakeChildName", content);
            kid.age = Label("age", content);

            // The date picker is a child of the kid form rather than of content, and it keeps a
            // back reference to the form in date.curriculum.
            var date = Add<DateController>("DateController", kid);
            date.curriculum = kid;
            // The age button opens the picker, and its transform is also stored as the picker's
            // year_Bt.
            kid.age_Bt = Bind(content, "OpenDatePicker", date.OpenDatePicker);
            date.year_Bt = kid.age_Bt.transform;
            date.closeBt = new[] { Bind(date, "CloseDatePicker", date.CloseDatePicker) };
            // Each of the three wheels gets the same four parts: ctrl pointing back at the
            // DateController, a row template from WheelRow, scrolling content from WheelContent,
            // and a center marker.
            date.day = Add<DateDay>("day", date);
            date.day.ctrl = date;
            date.day.dayPrefab = WheelRow("day");
            date.day.content = WheelContent(date.day);
            date.day.center = Add<RectTransform>("center", date.day);
            date.month = Add<DateMonth>("month", date);
            date.month.ctrl = date;
            date.month.monthPrefab = WheelRow("month");
            date.month.content = WheelContent(date.month);
            date.month.center = Add<RectTransform>("center", date.month);
            date.year = Add<DateYear>("year", date);
            date.year.ctrl = date;
            date.year.yearPrefab = WheelRow("year");
            date.year.content = WheelContent(date.year);
            date.year.center = Add<RectTransform>("center", date.year);
            // The picker starts inactive.
            date.gameObject.SetActive(false);

            // Both toggles join one ToggleGroup, so turning one on turns the other off. Each
            // change also reaches SwitchBoy or SwitchGirl with the new value.
            var gender = Add<ToggleGroup>("gender", content);
            kid.boy = Add<Toggle>("boy", gender);
            kid.boy.group = gender;
            kid.boyText = Label("boyText", kid.boy, "Boy");
            kid.boy.onValueChanged.AddListener(kid.SwitchBoy);
            kid.girl = Add<Toggle>("girl", gender);
            kid.girl.group = gender;
            kid.girlText = Label("girlText", kid.girl, "Girl");
            kid.girl.onValueChanged.AddListener(kid.SwitchGirl);

            // Switch takes the setter name as a string, and a tap on the switch calls it.
            kid.englishSwitch = Switch("englishSwitch", content, kid, "SetSwitcherEnglish");
            kid.mathSwitch = Switch("mathSwitch", content, kid, "SetSwitcherMath");
            kid.lifeSwitch = Switch("lifeSwitch", content, kid, "SetSwitcherLife");
            // Levels also uses the setter name as the holder name, so the buttons read
            // SetEnglisLevel/1 through /3, SetMathLevel/1 through /3 and SetFactsOfLife/1 through
            // /3.
            kid.englishToggle = Levels("SetEnglisLevel", content, kid);
            kid.mathToggle = Levels("SetMathLevel", content, kid);
            kid.lifeToggle = Levels("SetFactsOfLife", content, kid);

            // onEdit_Bt holds the Back and Done buttons. onNonEdit_Bt and edit_text are empty
            // arrays rather than null, so a loop over them runs zero times.
            kid.onEdit_Bt = new[] { Bind(content, "BackBt", kid.BackBt).gameObject, Bind(content, "DoneOnCreateChild", kid.DoneOnCreateChild).gameObject };
            kid.onNonEdit_Bt = new GameObject[0];
            kid.edit_text = new GameObject[0];
            // doneEdit is a holder with its own DoneOnCreateChild button, separate from the one in
            // onEdit_Bt.
            kid.doneEdit = Add<RectTransform>("doneEdit", content).gameObject;
            Bind(kid.doneEdit.transform, "DoneOnCreateChild", kid.DoneOnCreateChild);
            kid.resetPath = Add<RectTransform>("resetPath", content).gameObject;
            // An Image is added on the reset button's object. The label is a sibling of the button
            // under resetPath, not a child of it.
            Bind(kid.resetPath.transform, "ShowReset_PopUp", kid.ShowReset_PopUp).gameObject.AddComponent<Image>();
            Label("resetPath_text", kid.resetPath.transform, "Reset path");

            kid.avatarSelection = Add<RectTransform>("avatarSelection", kid).gameObject;
            kid.ContentAvatar = Add<RectTransform>("ContentAvatar", kid.avatarSelection.transform);
            var avatars = Add<RectTransform>("SetAvatarId", kid.ContentAvatar);
            // There are four avatar buttons, 0 to 3. Each is named by its index and passes that
            // index, so button "2" calls SetAvatarId(2).
            kid.AvatarButtons = new Image[4];
            for (int i = 0; i < kid.AvatarButtons.Length; i++)
            {
                kid.AvatarButtons[i] = Add<Image>(i.ToString(), avatars);
                Player.AddPersistentListener(kid.AvatarButtons[i].gameObject.AddComponent<Button>().onClick, kid, "SetAvatarId", i);
                // Each avatar button holds a child Char image.
                Add<Image>("Char", kid.AvatarButtons[i]);
            }
            kid.avatarPreview = Add<Image>("avatarPreview", kid.ContentAvatar);
            kid.avatarName = Label("avatarName", kid.ContentAvatar);
            kid.avatarDescription = Label("avatarDescription", kid.ContentAvatar);
            kid.avatarDescription.gameObject.AddComponent<DescriptionAlignment>();
            Bind(kid.ContentAvatar, "SetAvatar", kid.SetAvatar);
            // The avatar selection starts inactive.
            kid.avatarSelection.SetActive(false);
        }

        /// <summary>A birth-date wheel's rows: its scroll turns them up or down, and holds the wheel's snap while dragged.</summary>
        static RectTransform WheelContent(MonoBehaviour wheel)
        {
            // The ScrollRect goes on the wheel's own object and scrolls only vertically. Its
            // content is a new child, and DragEvents hooks the wheel into the drag before the
            // content is returned.
            var scroll = wheel.gameObject.AddComponent<ScrollRect>();
            scroll.horizontal = false;
            scroll.content = Add<RectTransform>("content", wheel);
            DragEvents(scroll, wheel);
            return scroll.content;
        }

        /// <summary>A row of a birth-date wheel.</summary>
        static GameObject WheelRow(string name)
        {
            return Player.AsAsset(() =>
            {
                // A row is only a label rooted at null, named after the wheel and sized 200 by 60.
                var text = Label(name, null);
                text.rectTransform.sizeDelta = new Vector2(200, 60);
                return text.gameObject;
            });
        }

        /// <summary>A subject's on/off switch with its animation; a tap (not a change made by the form) calls the setter.</summary>
        static SwitcherAnim Switch(string name, Component parent, Curriculum kid, string method)
        {
            var toggle = Add<Toggle>(name, parent);
            // isOn is set before ChangeAnimState is added as a listener, so this starting value
            // plays no animation. The toggle and the switcher both start on, so they agree.
            toggle.isOn = true;
            var switcher = toggle.gameObject.AddComponent<SwitcherAnim>();
            switcher.isOn = true;
            switcher.fill = Add<Image>("fill", toggle);
            switcher.circle = Add<RectTransform>("circle", toggle);
            // onValueChanged fires on every change of isOn, whether from a tap or from code, so
            // the animation also follows changes the form makes itself.
            toggle.onValueChanged.AddListener(switcher.ChangeAnimState);
            // The setter hangs on the onClick of a Button on the same object, which fires only on
            // taps.
            Player.AddPersistentListener(toggle.gameObject.AddComponent<Button>().onClick, kid, method);
            return switcher;
        }

        /// <summary>A subject's level toggles 1 to 3 under a holder named after the setter, which a tap calls: click SetMathLevel/3.</summary>
        static Toggle[] Levels(string method, Component parent, Curriculum kid)
        {
            var group = Add<ToggleGroup>(method, parent);
            var toggles = new Toggle[3];
            // level runs from 1 to 3 and lands at index level - 1. For example, toggles[2] is
            // named "3", and its click calls the setter with 3.
            for (int level = 1; level <= 3; level++)
            {
                toggles[level - 1] = Add<Toggle>(level.ToString(), group);
                // All three share one ToggleGroup, so at most one level is on at a time.
                toggles[level - 1].group = group;
                Player.AddPersistentListener(toggles[level - 1].gameObject.AddComponent<Button>().onClick, kid, method, level);
            }
            return toggles;
        }

        /// <summary>Section 6: log-in, and inside it the password reset.</summary>
        static void LogInSection(LogIn login)
        {
            // The log-in side panel is the section's own object.
            login.login_SidePanel = login.gameObject;
            login.email_field = Input("email_field", login, login.GetMail);
            login.email_hold = (Text)login.email_field.placeholder;
            login.pass_field = Input("pass_field", login, login.GetPass);
            login.pass_field.inputType = InputField.InputType.Password;
            login.loginRememberMe = Add<Toggle>("loginRememberMe", login);
            Bind(login, "LogIn_Action", login.LogIn_Action);
            // The reset panel lives inside the log-in section. This button passes true, and the
            // button inside the reset panel passes false.
            Call(login, "SwitchToReset(true)", login, "SwitchToReset", true);
            var reset = Add<RectTransform>("resetPass_SidePanel", login);
            login.resetPass_SidePanel = reset.gameObject;
            // resetEmail_field is built without Input: it gets a text label but no placeholder,
            // and its end-edit goes by name to SetMail rather than through a delegate.
            login.resetEmail_field = Add<InputField>("resetEmail_field", reset, true);
            login.resetEmail_field.textComponent = Label("Text", login.resetEmail_field);
            Player.AddPersistentListener(login.resetEmail_field.onEndEdit, login, "SetMail");
            // buttons_interact is a one-element array holding the SendMail button.
            login.buttons_interact = new[] { Bind(reset, "SendMail", login.SendMail) };
            Call(reset, "SwitchToReset(false)", login, "SwitchToReset", false);
        }

        /// <summary>Section 7: sign-up; its button is enabled once the four fields are filled.</summary>
        static void SignUpSection(SignUp signup)
        {
            signup.email_field = Input("email_field", signup, signup.GetMail);
            signup.email_hold = (Text)signup.email_field.placeholder;
            signup.pass_field = Input("pass_field", signup, signup.GetPass);
            signup.pass_field.inputType = InputField.InputType.Password;
            signup.plaseHolderPass = (Text)signup.pass_field.placeholder;
            signup.fName_field = Input("fName_field", signup, signup.GetFname);
            signup.lName_field = Input("lName_field", signup, signup.GetLname);
            // all_field lists the e-mail, password, first name and last name fields, in that
            // order.
            signup.all_field = new[] { signup.email_field, signup.pass_field, signup.fName_field, signup.lName_field };
            // signUp_bt is the button that calls SignIn_Action.
            signup.signUp_bt = Bind(signup, "SignIn_Action", signup.SignIn_Action);
            // all_bt is empty rather than null.
            signup.all_bt = new Button[0];
            Bind(signup, "ShowTerms", signup.ShowTerms);
        }

        /// <summary>
        /// The alerts the zone's pages open: the kids limit, the reset-path question, and the
        /// account deletion request with its confirmation.
        /// </summary>
        static void ParentZoneAlerts(AlertsSingleton alerts)
        {
            // TextPopUp builds the kids-limit pop-up, returns its object, and hands its text back
            // through out into kidsLimit_text.
            alerts.kidsLimit_PopUp = TextPopUp(alerts, "kidsLimit_PopUp", "kidsLimit_text", "KidsLimit_PopUp_Hide", alerts.KidsLimit_PopUp_Hide, out alerts.kidsLimit_text);

            alerts.resetPath_PopUp = Add<RectTransform>("resetPath_PopUp", alerts).gameObject;
            alerts.resetPath_text = Label("resetPath_text", alerts.resetPath_PopUp.transform);
            alerts.resetPath_text.gameObject.AddComponent<DescriptionAlignment>();
            // The ResetPath button gets a second listener, so the same click runs ResetPath and
            // also hides the pop-up.
            Bind(alerts.resetPath_PopUp.transform, "ResetPath", alerts.ResetPath).onClick.AddListener(alerts.ResetPath_PopUp_Hide);
            Bind(alerts.resetPath_PopUp.transform, "ResetPath_PopUp_Hide", alerts.ResetPath_PopUp_Hide);
            alerts.resetPath_PopUp.SetActive(false);

            // The deletion request sits in a holder with a CanvasGroup, and its yes button calls
            // SendMail on the alerts.
            alerts.deleteTheAccountHolder = Add<CanvasGroup>("deleteTheAccountHolder", alerts, true).gameObject;
            var holder = alerts.deleteTheAccountHolder.transform;
            Label("text", holder);
            alerts.deleteTheAccountButtonYes = Bind(holder, "SendMail", alerts.SendMail).gameObject;
            Label("text", alerts.deleteTheAccountButtonYes.transform);
            var no = Add<Button>("deleteTheAccountButtonNo", holder);
            // The No button has no handler method: a persistent SetActive(false) on the holder
            // hides it directly.
            Player.AddPersistentListener(no.onClick, alerts.deleteTheAccountHolder, "SetActive", false);
            alerts.deleteTheAccountButtonNo = no.gameObject;
            Label("text", no);
            alerts.deleteTheAccountHolder.SetActive(false);
            // The confirmation is a separate object outside the holder, so hiding the holder
            // leaves it untouched. It also starts inactive.
            alerts.deleteTheAccountConformation = Add<RectTransform>("deleteTheAccountConformation", alerts).gameObject;
            Label("text", alerts.deleteTheAccountConformation.transform);
            alerts.deleteTheAccountConformation.SetActive(false);
        }

        /// <summary>A button that calls the method with a fixed argument, as the inspector binds it (kept on clones).</summary>
        static Button Call(Component parent, string name, Object target, string method, object argument)
        {
            var button = Add<Button>(name, parent, true);
            // The argument is passed through unchanged, so its type is what the method receives:
            // an int for ChangeSection, a bool for EditButton and a string for OnUp.
            Player.AddPersistentListener(button.onClick, target, method, argument);
            return button;
        }

        /// <summary>An input field with its text and placeholder; editing ends in the setter.</summary>
        static InputField Input(string name, Component parent, UnityAction<string> onEndEdit)
        {
            var field = Add<InputField>(name, parent, true);
            // Both the text and the placeholder come from Label, named Text and Placeholder.
            // Callers cast placeholder back to Text on that basis.
            field.textComponent = Label("Text", field);
            field.placeholder = Label("Placeholder", field);
            field.onEndEdit.AddListener(onEndEdit);
            return field;
        }
    }
}
