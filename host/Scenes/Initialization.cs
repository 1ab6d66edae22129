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
            Add<AlertsSingleton>("AlertsSingleton", null, true);
            var stats = Add<StatsCanvas>("StatsCanvas", null, true);
            var bar = Add<StatsBar>("StatsBar", stats);
            BuildLobbySingletons(stats, bar);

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

        /// <summary>The persistent objects the Lobby needs: the stats bar's parts, its switch-child panel, the connection check.</summary>
        static void BuildLobbySingletons(StatsCanvas stats, StatsBar bar)
        {
            // Avatar ids index these arrays.
            bar.avatarsRect = Many(9, i => new Vector2(200, 200));
            bar.avatarsPivot = Many(9, i => new Vector2(0.5f, 0.5f));
            var stations = ScriptableObject.CreateInstance<Configs.StationPositionDataConfig>();
            stations.Stations = new List<Configs.StationPathData>();
            for (int i = 1; i <= 180; i++) stations.Stations.Add(new Configs.StationPathData { Id = i, Position = new Vector3(i, 0, 0) });
            Player.AddResource("Configs/StationPositionData", stations);
            bar.pathBarHandler = Add<PathBarHandler>("PathBarHandler", bar);
            Bind(bar.pathBarHandler, "OnPressButton", bar.pathBarHandler.OnPressButton);
            Add<StatsPathAvatarAnimationHandler>("StatsPathAvatar", bar);
            bar.switchButton = Bind(bar, "ShowSwitch", bar.ShowSwitch);
            bar.volumeControl = Add<VolumeControl>("VolumeControl", null, true);

            // The switch-child panel: a carousel of child cards and the play button.
            bar.switchHolder = Add<RectTransform>("switchHolder", stats).gameObject;
            var spawn = bar.switchHolder.AddComponent<SpawnAndControll>();
            spawn.scroll = Add<ScrollRect>("scroll", spawn);
            spawn.content = Add<RectTransform>("content", spawn.scroll);
            spawn.scroll.content = spawn.content;
            spawn.childPrefab = Player.AsAsset(() => ChildCard("childElement"));
            spawn.createNew = Player.AsAsset(() => ChildCard("createNewElement"));
            spawn.bt_rect = (RectTransform)Bind(spawn, "SwitchChildButton", spawn.SwitchChildButton).transform;
            spawn.whoWillPlay_text = Label("whoWillPlay_text", spawn.bt_rect);
            bar.switchHolder.SetActive(false);

            // Stands in for the parents' zone until its own prefab is built.
            stats.parent_zone = Player.AsAsset(() =>
            {
                var zone = Add<ParentZone_Controller>("ParentZone", null, true);
                Wiring.Wire(zone.gameObject);
                return zone.gameObject;
            });
            stats.rtl_parent_zone = stats.parent_zone;

            Add<CheckConnection>("CheckConnection", stats);
            Add<OfflineChecker>("OfflineChecker");
        }

        /// <summary>A card of the switch-child carousel; a tap centres it.</summary>
        static GameObject ChildCard(string name)
        {
            var card = Add<ChildElement>(name, null, true);
            ((RectTransform)card.transform).sizeDelta = new Vector2(300, 300);
            card.gameObject.AddComponent<Button>().onClick.AddListener(card.SwitchChild);
            card.childName = Label("childName", card);
            card.childStatus = Label("childStatus", card);
            Wiring.Wire(card.gameObject);
            return card.gameObject;
        }
    }
}
