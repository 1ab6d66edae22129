/*
 * Builds the Lobby and the back navigation that sections share. BuildLobby creates a camera and a
 * canvas carrying the Lobby component with its scroll and content. A MenuScroll then gets that
 * same ScrollRect and content, plus per-section arrays sized from lobbySections, and one 400-unit
 * button per section that jumps to its index. A WindowsHelper exit and a hidden digit keypad for
 * quitting follow, and a wiring pass runs last. BackNavigation gives a section a back button and a
 * navigation group with its own scroll of the same sections. Many fills the arrays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The Lobby's sections in MenuScroll's order; each menu button is named after the scene it opens.</summary>
        static readonly string[] lobbySections = { "PathMap", "VideoScene", "GamesScene", "SongScene", "DownloadScene", "CharacterZone" };

        static void BuildLobby()
        {
            var camera = Add<Camera>("Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            camera.tag = "MainCamera";

            var canvas = Add<Canvas>("Canvas", null, true);
            var scaler = canvas.gameObject.AddComponent<CanvasScaler>();
            var lobby = canvas.gameObject.AddComponent<global::Lobby>();
            lobby.mainCanvasScaler = scaler;
            lobby.scroll = Add<RectTransform>("scroll", canvas);
            lobby.scrollRect = lobby.scroll.gameObject.AddComponent<ScrollRect>();
            lobby.content = Add<RectTransform>("content", lobby.scroll);
            // The ScrollRect drags the same RectTransform that lobby.content and later
            // menu.content point to, so all three move one object.
            lobby.scrollRect.content = lobby.content;
            lobby.FadeColors = ScriptableObject.CreateInstance<Configs.FadeColors>();
            lobby.FadeColors.TransitionColors = new Configs.TransitionColors();

            var menu = Add<MenuScroll>("MenuScroll", canvas);
            lobby.menuScroll = menu;
            menu.scroll = lobby.scrollRect;
            DragEvents(lobby.scrollRect, menu);
            menu.content = lobby.content;
            menu.center = Add<RectTransform>("center", canvas);
            menu.ambient = Add<MusicPattern>("ambient", menu);
            // Seven sources, music0 to music6, all parented under the ambient pattern.
            menu.ambient.audioSources = Many(7, i => Add<AudioSource>("music" + i, menu.ambient));
            // n is 6, and every per-section array below is sized from it, so index i in each one
            // refers to lobbySections[i].
            int n = lobbySections.Length;
            menu.title_text = new string[n];
            menu.title_Color = new Color[n];
            menu.backgroundTitle_Color = new Color[n];
            menu.arrColors = new Sprite[n];
            menu.arrBlack = new Sprite[n];
            menu.shortcutsImage = Many(n, i => Add<Image>("shortcut" + i, menu));
            menu.points_Min = Many(n, i => Add<RectTransform>("pointMin" + i, menu));
            menu.points_Max = Many(n, i => Add<RectTransform>("pointMax" + i, menu));
            menu.soundZones = Many(n, i => Add<AudioSource>("soundZone" + i, menu).gameObject.AddComponent<LobbySoundZone>());
            menu.lobbySound = Many(n, i =>
            {
                var sound = Add<LobbySound>("lobbySound" + i, menu);
                sound.lobbySource = sound.gameObject.AddComponent<AudioSource>();
                return sound;
            });
            lobby.menuXPos = new float[n];
            menu.menuElements = Many(n, i =>
            {
                // id is this call's index, and the listener keeps it: the third button
                // (GamesScene, id 2) calls ShortCutGoTo(2).
                int id = i;
                var button = Add<Button>(lobbySections[i], lobby.content, true);
                button.onClick.AddListener(() => menu.ShortCutGoTo(id));
                // Locked on the Lobby that start-up opens, until its intro or log-in unlocks them; on
                // the Lobby come back to from a section (which unlocks nothing) they take taps.
                button.interactable = !UserData.fromInit;
                var rect = (RectTransform)button.transform;
                rect.sizeDelta = new Vector2(400, 400);
                // Buttons sit 400 apart in content; SongScene (i 3) is at x 1200, and menuXPos[3]
                // is -1200, the content shift that would bring that button to x 0.
                rect.anchoredPosition = new Vector2(400 * i, 0);
                lobby.menuXPos[i] = -400 * i;
                return rect;
            });

            // The desktop exit: a grown-up's sum before the goodbye screen and quit.
            var windows = Add<WindowsHelper>("WindowsHelper", canvas);
            windows.exitButton = Bind(windows, "ExitGame", windows.ExitGame).transform;
            var quit = Add<QuitPassword>("QuitPassword", canvas);
            windows.subPassword_PopUp = quit;
            quit.hint_text = Label("hint_text", quit);
            quit.content = Add<RectTransform>("content", quit);
            quit.dot_prefab = DotPrefab();
            // Each pass declares its own digit string, so OnUp7 passes "7". Capturing the shared
            // loop variable i would make every button see 10 once the loop ends.
            for (int i = 0; i < 10; i++)
            {
                string digit = i.ToString();
                Bind(quit, "OnUp" + digit, () => quit.OnUp(digit));
            }
            // Closing runs CloseWindows and then hides the pop-up object itself.
            Bind(quit, "CloseWindows", () =>
            {
                quit.CloseWindows();
                quit.gameObject.SetActive(false);
            });
            // The keypad starts hidden; WindowsHelper reaches it through subPassword_PopUp.
            quit.gameObject.SetActive(false);
            Wiring.Wire();
        }

        /// <summary>
        /// A section's way back: the back button (the handler's previous button) goes home; the
        /// navigation button opens the menu, whose scroll of sections (named after their scenes)
        /// opens another and whose back presses the back button.
        /// </summary>
        static void BackNavigation(Component parent, UnityEngine.Events.UnityAction home)
        {
            var handler = Add<BackNavigationHandler>("BackNavigation", parent);
            handler.ButtonsGroup = Add<CanvasGroup>("ButtonsGroup", handler);
            // The ChangeScene button runs the caller's home action and is kept as the handler's
            // PreviousButton.
            handler.PreviousButton = Bind(handler.ButtonsGroup, "ChangeScene", home);
            Bind(handler.ButtonsGroup, "OnNavigationPressed", handler.OnNavigationPressed);
            handler.NavigationGroup = Add<CanvasGroup>("NavigationGroup", handler);
            Bind(handler.NavigationGroup, "OnBackPressed", handler.OnBackPressed);
            Bind(handler.NavigationGroup, "OnNavigationClosed", handler.OnNavigationClosed);

            var scroll = Add<NavigationScrollHandler>("NavigationScroll", handler.NavigationGroup);
            scroll.ScrollRect = scroll.gameObject.AddComponent<ScrollRect>();
            scroll.ScrollRect.viewport = Add<RectTransform>("Viewport", scroll);
            scroll.ScrollRect.content = Add<RectTransform>("content", scroll.ScrollRect.viewport);
            scroll.center = Add<RectTransform>("center", scroll);
            // One FadeColors instance with empty TransitionColors is shared by all six views.
            var colors = ScriptableObject.CreateInstance<Configs.FadeColors>();
            colors.TransitionColors = new Configs.TransitionColors();
            // titles is index-aligned with lobbySections (lobby_games goes with GamesScene), so
            // both must stay at the same length, or titles[i] below runs past its end.
            string[] titles = { "lobby_path", "lobby_vod", "lobby_games", "lobby_music", "lobby_downloads", "lobby_avatar" };
            scroll.navigationScrollViews = new System.Collections.Generic.List<NavigationScrollView>(Many(lobbySections.Length, i =>
            {
                var button = Add<Button>(lobbySections[i], scroll.ScrollRect.content, true);
                ((RectTransform)button.transform).sizeDelta = new Vector2(400, 400);
                ((RectTransform)button.transform).anchoredPosition = new Vector2(400 * i, 0);
                var view = button.gameObject.AddComponent<NavigationScrollView>();
                // Each button's click goes to its own view, which carries the section index in Id.
                button.onClick.AddListener(view.OnPress);
                view.Id = i;
                view.IdForText = titles[i];
                view.FadeColors = colors;
                view.Parent = Add<RectTransform>("Parent", view);
                view.Img = Add<Image>("Img", view.Parent);
                view.Text = Label("Text", view.Parent);
                return view;
            }));
            // The navigation group starts inactive, so at first only the buttons group shows.
            handler.NavigationGroup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Calls make with 0 to count-1 in order and stores each result at its index. A count of 0
        /// gives an empty array, and a negative count throws when the array is created.
        /// </summary>
        static T[] Many<T>(int count, Func<int, T> make)
        {
            var items = new T[count];
            for (int i = 0; i < count; i++) items[i] = make(i);
            return items;
        }
    }
}
