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
            Add<LanguageDataSingleton>("LanguageDataSingleton");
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
            loading.fadeScreen.SetActive(false);
            var alerts = Add<AlertsSingleton>("AlertsSingleton", null, true);
            // The connection check has no DontDestroyOnLoad of its own: it lives on the alerts' object,
            // whose banner buttons carry their own labels (read while they are hidden).
            Add<CheckConnection>("CheckConnection", alerts);
            alerts.dismissButton = Label("dismissButton", alerts).gameObject.AddComponent<Button>();
            alerts.tryAgainButton = Label("tryAgainButton", alerts).gameObject.AddComponent<Button>();
            var stats = Add<StatsCanvas>("StatsCanvas", null, true);
            Add<StatsBar>("StatsBar", stats);
            AccountPopUps(alerts, stats);

            var canvas = Add<Canvas>("Canvas", null, true);
            var init = Add<Initialization>("Initialization", canvas);
            init.isDemo = true;
            init.langScrObj = Boot.Language;
            init.canvas = Add<RectTransform>("EnvironmentCanvas", canvas).gameObject;
            init.canvas.SetActive(false);
            init.expiration_PopUp = Add<RectTransform>("expiration_PopUp", canvas).gameObject;
            Label("expiration_text", init.expiration_PopUp.transform, "This version has expired.");
            init.expiration_PopUp.SetActive(false);
            Wiring.Wire();
        }
    }
}
