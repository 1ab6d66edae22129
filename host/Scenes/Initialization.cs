/*
 * Builds the first scene: the persistent singletons, then the Initialization canvas. Singletons
 * are added in a fixed order, and the helpers build on one another: BuildMediaSingletons fills the
 * alerts object, BuildLobbySingletons adds the stats bar's parts, the switch-child panel, the
 * subscribe pop-up, connection checks, tutorial and notifications, and Purchases looks up that
 * subscribe pop-up, so it must run after BuildLobbySingletons. The Initialization component runs
 * in demo mode with the build's language asset and its environment canvas and expiration pop-up
 * hidden. PopUp and ChildCard are small builders used by these helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildInitialization()
        {
            // The persistent singletons, in the order their Awake calls need each other.
            Add<ServerData>("ServerData");
            // The language id is parsed as a Language enum member; an id that names no member
            // falls back to english.
            Add<LanguageDataSingleton>("LanguageDataSingleton")._language = System.Enum.TryParse(Boot.Language.languageId, out Language language) ? language : Language.english;
            // The texts holder reads the same language asset that Boot built.
            Add<TextsHolder>("TextsHolder").langScrObj = Boot.Language;
            Add<MainConfig>("MainConfig");
            Add<UserReports>("UserReports");
            Add<AnalyticsSingleton>("AnalyticsSingleton");
            Add<FbAnalyticsSingleton>("FbAnalyticsSingleton");
            Add<SingleGameTasksHolder>("SingleGameTasksHolder");
            Add<FAQTextsHolder>("FAQTextsHolder");
            Add<CachedVideoDesc>("CachedVideoDesc");
            Add<CachedImages>("CachedImages");
            Add<TargetFrameRate>("TargetFrameRate");
            Add<SocialLogin>("SocialLogin");
            var loading = Add<GenericLoading>("GenericLoading", null, true);
            loading.fadeScreen = Add<RectTransform>("fadeScreen", loading).gameObject;
            loading.fadeImage = Add<Image>("fadeImage", loading.fadeScreen.transform);
            loading.fadeBack = Add<RectTransform>("fadeBack", loading.fadeScreen.transform).gameObject;
            loading.fadeBackImage = Add<Image>("fadeBackImage", loading.fadeBack.transform);
            // The fade screen starts hidden.
            loading.fadeScreen.SetActive(false);
            var alerts = Add<AlertsSingleton>("AlertsSingleton", null, true);
            BuildMediaSingletons(alerts);
            var stats = Add<StatsCanvas>("StatsCanvas", null, true);
            var bar = Add<StatsBar>("StatsBar", stats);
            // Account pop-ups are given the alerts and stats objects built just above.
            AccountPopUps(alerts, stats);
            BuildLobbySingletons(alerts, stats, bar);
            // Purchases finds the subscribe pop-up under stats, which only exists after
            // BuildLobbySingletons has run.
            Purchases(alerts, stats);
            // The parents' zone that StatsCanvas spawns, and the alerts its pages open.
            stats.parent_zone = stats.rtl_parent_zone = ParentZonePrefab();
            ParentZoneAlerts(alerts);
            // The stats bar's items button opens the map's items pop-up.
            bar.itemsButton = Bind(bar, "ShowUnlockedItems", bar.ShowUnlockedItems);

            var canvas = Add<Canvas>("Canvas", null, true);
            var init = Add<Initialization>("Initialization", canvas);
            init.isDemo = true;
            init.langScrObj = Boot.Language;
            init.canvas = Add<RectTransform>("EnvironmentCanvas", canvas).gameObject;
            // The environment canvas starts hidden, as does the expiration pop-up below.
            init.canvas.SetActive(false);
            init.expiration_PopUp = Add<RectTransform>("expiration_PopUp", canvas).gameObject;
            Label("expiration_text", init.expiration_PopUp.transform, "This version has expired.");
            init.expiration_PopUp.SetActive(false);
            Wiring.Wire();
        }

        /// <summary>The persistent objects the Lobby needs: the stats bar's parts and switch-child panel, the subscribe pop-up, the tutorial, notifications, settings and connection checks.</summary>
        static void BuildLobbySingletons(AlertsSingleton alerts, StatsCanvas stats, StatsBar bar)
        {
            // Avatar ids (0 to 12) index these arrays.
            bar.avatarsRect = Many(13, i => new Vector2(200, 200));
            bar.avatarsPivot = Many(13, i => new Vector2(0.5f, 0.5f));
            var stations = ScriptableObject.CreateInstance<Configs.StationPositionDataConfig>();
            stations.Stations = new List<Configs.StationPathData>();
            // Stations 1 to 180 are made, each placed at x equal to its id, so station 5 sits at
            // (5, 0, 0).
            for (int i = 1; i <= 180; i++) stations.Stations.Add(new Configs.StationPathData { Id = i, Position = new Vector3(i, 0, 0) });
            // The config is registered under the path Configs/StationPositionData so a resource
            // load of that path returns it.
            Player.AddResource("Configs/StationPositionData", stations);
            bar.pathBarHandler = Add<PathBarHandler>("PathBarHandler", bar);
            Bind(bar.pathBarHandler, "OnPressButton", bar.pathBarHandler.OnPressButton);
            Add<StatsPathAvatarAnimationHandler>("StatsPathAvatar", bar);
            bar.switchButton = Bind(bar, "ShowSwitch", bar.ShowSwitch);
            bar.lobbyTitle_text = Label("lobbyTitle_text", Add<RectTransform>("lobbyTitle_rect", bar));
            // The lobby title text gets a TextAlignment component on its own object.
            bar.lobbyTitle_text.gameObject.AddComponent<TextAlignment>();

            var volume = Add<VolumeControl>("VolumeControl", null, true);
            bar.volumeControl = volume;
            volume.holder = Add<RectTransform>("holder", volume).gameObject;
            Bind(volume.holder.transform, "OpenSlider", volume.OpenSlider);
            Bind(volume.holder.transform, "MuteSound", volume.MuteSound);
            volume.volumeSlider = Add<Slider>("volumeSlider", volume.holder.transform);
            // The slider's value is not passed on; OnSliderValueChanged is called with no
            // arguments on every change.
            volume.volumeSlider.onValueChanged.AddListener(v => volume.OnSliderValueChanged());
            // The slider starts non-interactable and its holder hidden.
            volume.volumeSlider.interactable = false;
            volume.holder.SetActive(false);

            // The switch-child panel: a carousel of child cards and the play button.
            bar.switchHolder = Add<RectTransform>("switchHolder", stats).gameObject;
            // The carousel component is added to the switch holder itself, with a horizontally
            // laid-out content.
            var spawn = bar.switchHolder.AddComponent<SpawnAndControll>();
            spawn.scroll = Add<ScrollRect>("scroll", spawn);
            spawn.content = Add<RectTransform>("content", spawn.scroll);
            spawn.scroll.content = spawn.content;
            spawn.content.gameObject.AddComponent<HorizontalLayoutGroup>();
            // Both prefabs come from ChildCard and differ only in their object name.
            spawn.childPrefab = Player.AsAsset(() => ChildCard("childElement"));
            spawn.createNew = Player.AsAsset(() => ChildCard("createNewElement"));
            // The play button's RectTransform is kept, and its label sits under it.
            spawn.bt_rect = (RectTransform)Bind(spawn, "SwitchChildButton", spawn.SwitchChildButton).transform;
            spawn.whoWillPlay_text = Label("whoWillPlay_text", spawn.bt_rect);
            bar.switchHolder.SetActive(false);

            BuildSubscribePopUp(stats);
            // The banner's buttons carry their own labels, found even while a banner without buttons hides them.
            alerts.dismissButton = Label("dismissButton", alerts).gameObject.AddComponent<Button>();
            alerts.tryAgainButton = Label("tryAgainButton", alerts).gameObject.AddComponent<Button>();
            alerts.noInternet_PopUp = Add<RectTransform>("noInternet_PopUp", alerts, true).gameObject;
            // The no-connection text carries a TextSetter on its label.
            Label("dwl_status_no_connection", alerts.noInternet_PopUp.transform).gameObject.AddComponent<TextSetter>();
            alerts.noInternet_PopUp.SetActive(false);
            // CheckConnection lives under the stats canvas; the other checks below are objects of
            // their own.
            Add<CheckConnection>("CheckConnection", stats);
            Add<OfflineChecker>("OfflineChecker");
            Add<SessionTimeCounter>("SessionTimeCounter");
            Add<TimerSingle>("TimerSingle");
            Add<ScreenTimeOutSlepp>("ScreenTimeOutSlepp");

            var tutorial = Add<Tutorial>("Tutorial", null, true);
            tutorial.heightCanvas = Add<Canvas>("heightCanvas", tutorial);
            tutorial.widthCanvas = Add<Canvas>("widthCanvas", tutorial);
            tutorial.professor = Add<Image>("professor", tutorial.heightCanvas).transform;
            tutorial.chatBox = Add<RectTransform>("chatBox", tutorial.heightCanvas);
            tutorial.tutorialText = Label("tutorialText", tutorial.chatBox);
            tutorial.tutorialText.gameObject.AddComponent<DescriptionAlignment>();
            Bind(tutorial.chatBox, "SkipTutorial", tutorial.SkipTutorial);
            tutorial.tap = Add<RectTransform>("tap", tutorial.widthCanvas);
            // Both tutorial canvases start hidden.
            tutorial.heightCanvas.gameObject.SetActive(false);
            tutorial.widthCanvas.gameObject.SetActive(false);

            var notifications = Add<InAppNotifications>("InAppNotifications", null, true);
            notifications.notifAnimator = notifications.gameObject.AddComponent<Animator>();
            notifications.notificationImage = Add<Image>("notificationImage", notifications);
            // Two bindings on the same image call HideNotification with true and with false.
            Bind(notifications.notificationImage, "HideNotification(true)", () => notifications.HideNotification(true));
            Bind(notifications.notificationImage, "HideNotification(false)", () => notifications.HideNotification(false));
        }

        /// <summary>The subscribe pop-up, its learn-more panel and its terms and privacy panels.</summary>
        static void BuildSubscribePopUp(StatsCanvas stats)
        {
            var sub = Add<Subscribe_PopUp>("Subscribe_PopUp", stats);
            sub.popUp = Add<RectTransform>("popUp", sub).gameObject;
            var body = sub.popUp.transform;
            // English, French and right-to-left titles each get a holder; the French one starts
            // hidden, and the right-to-left text is kept for the pop-up to fill.
            sub.eng_title = Add<RectTransform>("eng_title", body).gameObject;
            Label("title", sub.eng_title.transform, "Subscribe");
            sub.french_title = Add<RectTransform>("french_title", body).gameObject;
            Label("title", sub.french_title.transform, "Abonnez-vous");
            sub.french_title.SetActive(false);
            sub.rtl_title = Add<RectTransform>("rtl_title", body).gameObject;
            sub.rtl_title_tex = Label("rtl_title_tex", sub.rtl_title.transform);
            sub.lernMore_text = Label("lernMore_text", body);
            sub.close_bt = Bind(body, "Close_SubscribePopUp", sub.Close_SubscribePopUp).gameObject;
            sub.openParentZone_bt = Bind(body, "Open_ParentZone", sub.Open_ParentZone).gameObject;
            Bind(body, "LernMore_Open", sub.LernMore_Open);
            // The terms and privacy buttons are kept as RectTransforms, and each opens its panel
            // with true.
            sub.terms_bt = (RectTransform)Bind(body, "Terms_PopUp_Show(true)", () => sub.Terms_PopUp_Show(true)).transform;
            sub.privacy_bt = (RectTransform)Bind(body, "Privacy_PopUp_Show(true)", () => sub.Privacy_PopUp_Show(true)).transform;
            sub.popUp.SetActive(false);

            var terms = Add<TermsAndConditionsLoader>("termsPopUp", sub);
            // One label prefab asset is built for the terms panel and reused by the privacy panel.
            terms.termsText_prefab = Player.AsAsset(() => Label("termsText", null).gameObject);
            // The panels close through the pop-up's own show methods called with false.
            Bind(terms, "Terms_PopUp_Show(false)", () => sub.Terms_PopUp_Show(false));
            sub.termsPopUp = terms.gameObject;
            sub.termsPopUp.SetActive(false);
            var privacy = Add<PrivacyPolicyLoader>("privacyPopUp", sub);
            privacy.termsText_prefab = terms.termsText_prefab;
            Bind(privacy, "Privacy_PopUp_Show(false)", () => sub.Privacy_PopUp_Show(false));
            sub.privacyPopUp = privacy.gameObject;
            sub.privacyPopUp.SetActive(false);

            var learnMore = Add<SpawnSubTerms>("subscribeLernMore_PopUp", sub);
            learnMore.trial_prefab = Player.AsAsset(() =>
            {
                var row = Add<TrialElement>("trialElement", null, true);
                row.terms_text = Label("terms_text", row);
                row.element = (RectTransform)row.transform;
                Wiring.Wire(row.gameObject);
                return row.gameObject;
            });
            // Both reading directions use the same trial row prefab.
            learnMore.rtl_trial_prefab = learnMore.trial_prefab;
            // Four sprites are loaded from resources named check0 to check3.
            learnMore.check_sprites = Many(4, i => Resources.Load<Sprite>("check" + i));
            learnMore.lernMore_text = Label("lernMore_text", learnMore);
            learnMore.close_bt = Bind(learnMore, "HideSubTerms", learnMore.HideSubTerms).gameObject;
            learnMore.parentZone_bt = Bind(learnMore, "Open_ParentZone", learnMore.Open_ParentZone).gameObject;
            sub.subscribeLernMore_PopUp = learnMore.gameObject;
            // The learn-more panel starts hidden, as do the terms and privacy panels.
            sub.subscribeLernMore_PopUp.SetActive(false);
        }

        /// <summary>The downloads manager (one download at a time), and the alerts' parts that the media screens show.</summary>
        static void BuildMediaSingletons(AlertsSingleton alerts)
        {
            var downloads = Add<DownloadsSingleton>("DownloadsSingleton");
            // The fast downloader sits on the same object as the downloads manager.
            downloads.fastDownload = downloads.gameObject.AddComponent<FastDownloader>();

            alerts.notAvailable_PopUp = PopUp(alerts, "notAvailable_PopUp", "This is not available yet.");
            // Each pop-up's button calls its show method with false, which the name of the binding
            // does not show.
            Bind(alerts.notAvailable_PopUp.transform, "NotAvailable_PopUp_Show", () => alerts.NotAvailable_PopUp_Show(false));
            // With empty text no text label is made; the availabilityTime label is added instead.
            alerts.noticeAvailability_PopUp = PopUp(alerts, "noticeAvailability_PopUp", "");
            alerts.availabilityTime = Label("availabilityTime", alerts.noticeAvailability_PopUp.transform);
            Bind(alerts.noticeAvailability_PopUp.transform, "AvailabilityTime_PopUp_Hide", alerts.AvailabilityTime_PopUp_Hide);
            alerts.limitExceeded_PopUp = PopUp(alerts, "limitExceeded_PopUp", "");
            alerts.limitText = Label("limitText", alerts.limitExceeded_PopUp.transform);
            Bind(alerts.limitExceeded_PopUp.transform, "LimitExceeded_PopUp_Show", () => alerts.LimitExceeded_PopUp_Show(false));
            alerts.deleteMedia_PopUp = PopUp(alerts, "deleteMedia_PopUp", "Delete this download?");
            Bind(alerts.deleteMedia_PopUp.transform, "DeleteMedia_PopUp_Delete", alerts.DeleteMedia_PopUp_Delete);
            Bind(alerts.deleteMedia_PopUp.transform, "DeleteMedia_PopUp_Hide", alerts.DeleteMedia_PopUp_Hide);
            alerts.downloadsActive_PopUp = PopUp(alerts, "downloadsActive_PopUp", "Downloads are off. Turn them on in the parents' zone.");
            Bind(alerts.downloadsActive_PopUp.transform, "DownloadsActive_PopUp_Show", () => alerts.DownloadsActive_PopUp_Show(false));
        }

        /// <summary>A hidden pop-up with its text.</summary>
        static GameObject PopUp(Component parent, string name, string text)
        {
            var popUp = Add<RectTransform>(name, parent).gameObject;
            // Empty text adds no text child.
            if (text.Length > 0) Label("text", popUp.transform, text);
            popUp.SetActive(false);
            return popUp;
        }

        /// <summary>A card of the switch-child carousel; a tap centres it.</summary>
        static GameObject ChildCard(string name)
        {
            var card = Add<ChildElement>(name, null, true);
            ((RectTransform)card.transform).sizeDelta = new Vector2(300, 300);
            // This listener is added at run time, not as a persistent listener like the other
            // prefabs' buttons.
            card.gameObject.AddComponent<Button>().onClick.AddListener(card.SwitchChild);
            card.childName = Label("childName", card);
            card.childStatus = Label("childStatus", card);
            Wiring.Wire(card.gameObject);
            return card.gameObject;
        }

        /// <summary>In-app purchase, the Windows browser subscription, Steam and the analytics start-up.</summary>
        static void Purchases(AlertsSingleton alerts, StatsCanvas stats)
        {
            // The language asset is registered a second time, under another resource name.
            Player.AddResource("LanguageData_ScripableObject", Boot.Language);
            var iap = alerts.gameObject.AddComponent<IAPHolder>();
            // The subscribe pop-up's buy button, and the store panel it opens where purchase goes through the store.
            var sub = stats.GetComponentInChildren<Subscribe_PopUp>(true);
            // This binding relies on subscribeLernMore_PopUp having been set by
            // BuildSubscribePopUp.
            Bind(sub.subscribeLernMore_PopUp.transform, "SubscribeLernMore_PopUp_Buy", sub.SubscribeLernMore_PopUp_Buy);
            sub.goToSotre = Add<RectTransform>("goToSotre", sub).gameObject;
            Bind(sub.goToSotre.transform, "BuySubscription", iap.BuySubscription);
            Bind(sub.goToSotre.transform, "SubPassword_PopUp_Show(false)", () => sub.SubPassword_PopUp_Show(false));
            sub.goToSotre.SetActive(false);
            // The grown-up's sum before the purchase where the store panel is not used (French and Hebrew).
            var gate = Add<SubPassword>("subPassword_PopUp", sub);
            sub.subPassword_PopUp = gate.gameObject;
            gate.hint_text = Label("hint_text", gate);
            gate.content = Add<RectTransform>("content", gate);
            gate.dot_prefab = DotPrefab();
            var keys = Add<RectTransform>("OnUp", gate);
            for (int i = 0; i < 10; i++)
            {
                // The digit is copied per pass so each key's lambda calls OnUp with its own digit,
                // 0 to 9.
                string digit = i.ToString();
                Bind(keys, digit, () => gate.OnUp(digit));
            }
            gate.gameObject.SetActive(false);
            // The button the text pop-up returns through its out parameter is not kept.
            alerts.windowsStartSubscribe = TextPopUp(alerts, "windowsStartSubscribe", "text", "OnPreesShowWindowsStartSubscribe", alerts.OnPreesShowWindowsStartSubscribe, out _, "Subscribe on our website, then come back here.");
            alerts.windowsEndSubscribe = TextPopUp(alerts, "windowsEndSubscribe", "text", "OnPreesShowWindowsEndSubscribe", alerts.OnPreesShowWindowsEndSubscribe, out _, "Finished subscribing?");
            var steam = Add<SteamManager>("SteamManager");
            // Five Steam components are added to the SteamManager's object.
            foreach (var type in new[] { typeof(SteamAccountLink), typeof(SteamPurchaseManager), typeof(SteamSubscriptionManager), typeof(MicrotransactionManager), typeof(InventoryManager) })
                steam.gameObject.AddComponent(type);
            var analytics = Add<InitWithDefault>("Analytics");
            // InitWithEnvironment is looked up by name in the assembly that holds InitWithDefault
            // and added to the same object.
            analytics.gameObject.AddComponent(typeof(InitWithDefault).Assembly.GetType("InitWithEnvironment"));
            analytics.gameObject.AddComponent<FirebaseInit>();
            analytics.gameObject.AddComponent<OneSignalMain>();
            analytics.gameObject.AddComponent<GAHyperBidIntegration>();
        }
    }
}
