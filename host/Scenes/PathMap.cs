/*
 * Builds the path map scene in code. BuildPathMap sets up a panning, pinch-zooming orthographic
 * camera and lays out MapStations stations one world unit apart along the x axis, with locks over
 * the key stations. It places the avatar on station 1, then adds a canvas with back navigation,
 * the play, win, unlock and items pop-ups, and the video player. Station n's position, label and
 * path segment from n - 1 all derive from n, and the camera range and last-map marker derive from
 * MapStations, so changing that count moves them together. Wiring.Wire runs last, once every
 * object exists.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Touch;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Stations of the first world; station n stands at world point (n, 0).</summary>
        const int MapStations = 180;

        /// <summary>
        /// Later steps read objects built earlier: the locks are placed after the stations, and the
        /// back button is looked up right after BackNavigation creates it.
        /// </summary>
        static void BuildPathMap()
        {
            // The map camera: pan and pinch, zoom to a station, the station videos.
            var cam = Add<Camera>("Main Camera");
            // The MainCamera tag makes this the camera that Camera.main returns.
            cam.tag = "MainCamera";
            cam.orthographicSize = 15;
            // The camera starts at x 3, the column of station 3, and at z -10, in front of
            // everything placed at z 0 or -1.
            cam.transform.position = new Vector3(3, 0, -10);
            var pan = cam.gameObject.AddComponent<LeanSideCamera2D>();
            pan.Camera = cam;
            // A station zoom ends at Minimum + 2 (or + 1), the sizes the tutorial waits for.
            pan.Minimum = 3;
            // The horizontal range 0 to MapStations + 1 = 181 spans station 1 at x 1 through
            // station 180 at x 180, with one unit to spare on each side.
            pan.RefXMin = 0;
            pan.RefXMax = MapStations + 1;
            // camAnchor rides on the camera and is handed to the spawner below.
            var camAnchor = Add<Transform>("camAnchor", cam);
            Add<LeanTouch>("LeanTouch");
            Add<TouchRaycast>("TouchRaycast");
            var moving = Add<CameraMooving>("CameraMooving");
            moving.mapCam = cam;
            moving.distanceForZoomOut = 20;

            // The path: stations, key locks, the avatar and its sonar.
            var map = Add<Transform>("Map");
            var logic = Add<PathMapLogic>("PathMapLogic");
            // Stations are numbered from 1, so the list is offset by one: logic.stations[9] is
            // station "10" at x 10.
            logic.stations = Enumerable.Range(1, MapStations).Select(n => MapStation(n, map)).ToList();
            // Key stations beyond MapStations get no lock. Each lock sits at (key, 1, 0), one unit
            // above its station.
            foreach (int key in MainConfig.Instance.keyStations.Where(k => k <= MapStations)) MapLock(key, map);
            var avatar = Add<AvatarMarker>("AvatarMarker", map);
            avatar.tag = "avatarMarker";
            // The avatar starts at station 1's x and at z -1, closer to the camera than the
            // stations at z 0.
            avatar.transform.position = new Vector3(1, 0, -1);
            avatar.gameObject.AddComponent<SpriteRenderer>();
            var avatarHit = avatar.gameObject.AddComponent<CircleCollider2D>();
            // Its tap circle has the same radius as a station's, 0.4, but is raised 0.8 units
            // above the avatar's origin.
            avatarHit.offset = new Vector2(0, 0.8f);
            avatarHit.radius = 0.4f;
            avatar.avatarSprite = Add<SpriteRenderer>("avatarSprite", avatar);
            Add<StationSonar>("StationSonar", map);
            var spawner = Add<MapSpawner>("MapSpawner", map);
            spawner.camAnchor = camAnchor;
            spawner.lastMap = Add<SpriteRenderer>("lastMap", map).transform;
            // lastMap sits at the last station's x, which is 180.
            spawner.lastMap.position = new Vector3(MapStations, 0, 0);
            Add<Lorlerel.PathMap.WorldButtons>("WorldButtons");

            // What a station's task needs across scenes, and its scoring.
            Add<StationTask>("StationTask");
            Add<StationsDataHolder>("StationsDataHolder");
            Add<VideoScoreLogic>("VideoScoreLogic");

            var canvas = Add<Canvas>("Canvas", null, true);
            logic.curStationText = Label("curStationText", canvas);
            BackNavigation(canvas, logic.GoLobby);
            // The back button that BackNavigation adds is renamed GoLobby, after the handler it
            // was given.
            canvas.GetComponentInChildren<BackNavigationHandler>().PreviousButton.name = "GoLobby";
            moving.zoomButton = Add<Button>("zoomButton", canvas);
            // The tutorial locks this button while its map step runs.
            Add<Button>("LobbyButton", canvas);
            MapPlayPopUp(canvas);
            MapWinPopUp(canvas);
            MapUnlockPopUp(canvas);
            MapBadges(canvas);
            // The info pop-up starts fully transparent through its CanvasGroup.
            var info = Add<InfoPopup>("InfoPopup", canvas);
            info.canvasGr = info.gameObject.AddComponent<CanvasGroup>();
            info.canvasGr.alpha = 0;
            info.infotext = Label("infotext", info);
            Bind(info, "HideInfoPopup", info.HideInfoPopup);
            MapVideo(cam, canvas);
            Wiring.Wire();
        }

        /// <summary>A station: its sprite and tap circle, number label, three stars, key, trial lock and the path points the avatar walks to reach it.</summary>
        static Station MapStation(int n, Component map)
        {
            var station = Add<Station>(n.ToString(), map);
            station.tag = "station";
            // This sets the world position, so station n sits at x = n whatever the map's own
            // transform is.
            station.transform.position = new Vector3(n, 0, 0);
            station.spriteRender = station.gameObject.AddComponent<SpriteRenderer>();
            station.gameObject.AddComponent<CircleCollider2D>().radius = 0.4f;
            station.stationText = Add<TextMesh>("stationText", station);
            station.stationText.text = n.ToString();
            // Three hidden star sprites, star1 to star3, fill array indexes 0 to 2.
            station.stars = Enumerable.Range(1, 3).Select(i =>
            {
                var star = Add<SpriteRenderer>("star" + i, station).gameObject;
                star.SetActive(false);
                return star;
            }).ToArray();
            station.keySprite = Add<SpriteRenderer>("keyObj", station);
            station.keyObj = station.keySprite.gameObject;
            station.keyObj.SetActive(false);
            station.lockUnsubscribe = Add<SpriteRenderer>("lockUnsubscribe", station).gameObject;
            station.lockUnsubscribe.SetActive(false);
            station.pathParent = Add<Transform>("path", station);
            // The path runs from the previous station's x to this station's x: station 1 goes from
            // (0, 0, 0) to (1, 0, 0), and station 10 from x 9 to x 10.
            Add<Transform>("from", station.pathParent).position = new Vector3(n - 1, 0, 0);
            Add<Transform>("to", station.pathParent).position = new Vector3(n, 0, 0);
            return station;
        }

        /// <summary>The lock of a key station (out of tap tests); its open clip raises ActivateLockAnimation when it ends, as the scene's animation did.</summary>
        static void MapLock(int stationNo, Component map)
        {
            // A plain GameObject is parented with worldPositionStays false and only then given its
            // world position, so it lands at (stationNo, 1, 0) whatever the map's transform is.
            var go = new GameObject("lock" + stationNo);
            go.transform.SetParent(map.transform, false);
            go.transform.position = new Vector3(stationNo, 1, 0);
            go.tag = "lock";
            // Layer 2 is Unity's built-in Ignore Raycast layer.
            go.layer = 2;
            go.AddComponent<BoxCollider2D>();
            var lockControl = go.AddComponent<LockAnimationController>();
            lockControl.stationNo = stationNo;
            lockControl.lockAnimator = go.AddComponent<Animator>();
            Player.AddAnimatorTransition(lockControl.lockAnimator, "Open", "Open");
            // The event fires 2.8 seconds into the Open clip.
            Player.AddAnimationEvent(lockControl.lockAnimator, "Open", 2.8f, lockControl.ActivateLockAnimation);
            Add<SpriteRenderer>("lockSprite", lockControl);
            // Each lock's AnimationStateController is a separate object under the map, named
            // animations followed by the station number, rather than a child of the lock.
            lockControl.animControl = Add<AnimationStateController>("animations" + stationNo, map);
        }

        /// <summary>A pop-up that its animator shows and hides: the clips fade its CanvasGroup in and out.</summary>
        static CanvasGroup MapPopUp(Component popUp)
        {
            var group = popUp.gameObject.AddComponent<CanvasGroup>();
            var animator = popUp.gameObject.AddComponent<Animator>();
            Player.AddAnimatorTransition(animator, "show", "show");
            Player.AddAnimatorTransition(animator, "hide", "hide");
            // The events sit at time 0 of each clip, so alpha changes as soon as a clip starts.
            // The group also starts at 0, so each pop-up stays invisible until its show clip
            // plays.
            Player.AddAnimationEvent(animator, "show", 0, () => group.alpha = 1);
            Player.AddAnimationEvent(animator, "hide", 0, () => group.alpha = 0);
            group.alpha = 0;
            return group;
        }

        /// <summary>
        /// The station play pop-up, whose game and video holders each get a PlayLevel button
        /// calling the same method.
        /// </summary>
        static void MapPlayPopUp(Component canvas)
        {
            var pop = Add<PlayPopUp>("PlayPopUp", canvas);
            pop.canGroup = MapPopUp(pop);
            pop.holder = Add<RectTransform>("holder", pop);
            pop.contentName = Label("contentName", pop.holder);
            pop.section = Label("section", pop.holder);
            pop.childName = Label("childName", pop.holder);
            pop.rank = Label("rank", pop.holder);
            pop.level_title = (RectTransform)Label("level_title", pop.holder).transform;
            pop.level_circle = Add<RectTransform>("level_circle", pop.holder);
            pop.leveltext = Label("leveltext", pop.level_circle);
            pop.playGame_Bt = Add<RectTransform>("playGame_Bt", pop.holder).gameObject;
            Bind(pop.playGame_Bt.transform, "PlayLevel", pop.PlayLevel);
            pop.playVideo_Bt = Add<RectTransform>("playVideo_Bt", pop.holder).gameObject;
            Bind(pop.playVideo_Bt.transform, "PlayLevel", pop.PlayLevel);
            Bind(pop.holder, "ClosePopup", pop.ClosePopup);
        }

        /// <summary>
        /// The win pop-up, whose two close buttons call ClosePopup with true or false through
        /// lambdas; playText labels the true one.
        /// </summary>
        static void MapWinPopUp(Component canvas)
        {
            var win = Add<WinPopUp>("WinPopUp", canvas);
            win.canGroup = MapPopUp(win);
            win.holder = Add<RectTransform>("holder", win);
            win.stars = Enumerable.Range(1, 3).Select(i => Add<Image>("star" + i, win.holder).gameObject).ToArray();
            win.rank = Label("rank", win.holder);
            win.crowns = Label("crowns", win.holder);
            win.level_title = (RectTransform)Label("level_title", win.holder).transform;
            win.level_circle = Add<RectTransform>("level_circle", win.holder);
            win.levelText = Label("levelText", win.level_circle);
            win.playText = Label("playText", Bind(win.holder, "ClosePopup(true)", () => win.ClosePopup(true)));
            Bind(win.holder, "ClosePopup(false)", () => win.ClosePopup(false));
        }

        /// <summary>
        /// The unlock pop-up: a score label and a bar inside an 800 by 40 holder.
        /// </summary>
        static void MapUnlockPopUp(Component canvas)
        {
            var unlock = Add<UnlockPopUp>("UnlockPopUp", canvas);
            unlock.canGroup = MapPopUp(unlock);
            unlock.scoreText = Label("scoreText", unlock);
            unlock.barHold = Add<RectTransform>("barHold", unlock);
            unlock.barHold.sizeDelta = new Vector2(800, 40);
            unlock.bar = Add<RectTransform>("bar", unlock.barHold);
        }

        /// <summary>The items pop-up: a badge a threshold of MainConfig.badgeScores, unlocked by the child's crowns.</summary>
        static void MapBadges(Component canvas)
        {
            var badges = Add<Badge_Ctrl>("Badge_Ctrl", canvas);
            // Only the animator and CanvasGroup are needed here, so the returned group is dropped.
            MapPopUp(badges);
            badges.canvas = (RectTransform)canvas.transform;
            badges.scroll = Add<ScrollRect>("scroll", badges);
            badges.content = Add<RectTransform>("content", badges.scroll);
            badges.scroll.content = badges.content;
            // The badge count follows MainConfig.badgeScores; with no scores, the arrays are empty
            // and no badge is built.
            int count = MainConfig.Instance.badgeScores.Length;
            badges.menuElements = new RectTransform[count];
            badges.badgeObj = new Badge_Object[count];
            badges.menuElements_PosRef = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                var badge = Add<Badge_Object>("badge" + (i + 1), badges.content);
                // Badges sit 400 units apart starting at x 0, and the same position is stored in
                // menuElements_PosRef. For example, badge3 (i = 2) sits at x 800.
                badge.transform.localPosition = badges.menuElements_PosRef[i] = new Vector3(400 * i, 0, 0);
                badges.menuElements[i] = (RectTransform)badge.transform;
                badges.badgeObj[i] = badge;
                badge.badge_img = Add<Image>("badge_img", badge);
                badge.badge = badge.badge_img.transform;
                badge.status = Add<Image>("status", badge);
                badge.crowns = Label("crowns", badge).transform;
                // Each badge gets eight line images, line1 to line8.
                badge.lines = Enumerable.Range(1, 8).Select(l => Add<Image>("line" + l, badge)).ToArray();
            }
            badges.crowns_text = Label("crowns_text", badges);
            badges.name_text = Label("name_text", badges);
            badges.items_text = Label("items_text", badges);
            Bind(badges, "CloseItemsPopup", badges.CloseItemsPopup);
        }

        /// <summary>The station video player on the map camera, with its controls and the leave-early warning.</summary>
        static void MapVideo(Camera cam, Canvas canvas)
        {
            // PlayVideo goes on the camera object and the MediaPlayer under it, while the player
            // panel and its controls live on the canvas.
            var video = cam.gameObject.AddComponent<PlayVideo>();
            video.mainCanvas = canvas;
            video.scrMedia = Add<MediaPlayer>("MediaPlayer", cam);
            video.videoPlayer = Add<RectTransform>("videoPlayer", canvas).gameObject;
            // The player panel starts transparent, and its video object, controls, show-controls
            // button and warning all start inactive.
            video.videoPlayer.AddComponent<CanvasGroup>().alpha = 0;
            video.videoObject = Add<RectTransform>("videoObject", video.videoPlayer.transform).gameObject;
            video.videoObject.SetActive(false);
            video.movieControls = Add<RectTransform>("movieControls", video.videoPlayer.transform).gameObject;
            Bind(video.movieControls.transform, "PlayPause", video.PlayPause);
            Bind(video.movieControls.transform, "CheckForClose", video.CheckForClose);
            video.curTimeText = Label("curTimeText", video.movieControls.transform);
            video.allTimeText = Label("allTimeText", video.movieControls.transform);
            video.videoSlider = Add<Slider>("videoSlider", video.movieControls.transform);
            video._sliderVolume = Add<Slider>("sliderVolume", video.movieControls.transform);
            video.movieControls.SetActive(false);
            video.showControlsButton = Bind(video.videoPlayer.transform, "ShowControls", video.ShowControls).gameObject;
            video.showControlsButton.SetActive(false);
            video.warningPopup = Add<RectTransform>("warningPopup", video.videoPlayer.transform).gameObject;
            video.warningtext = Label("warningtext", video.warningPopup.transform);
            Bind(video.warningPopup.transform, "ContinueMovie", video.ContinueMovie);
            Bind(video.warningPopup.transform, "CloseMovie", video.CloseMovie);
            video.warningPopup.SetActive(false);
        }
    }
}
