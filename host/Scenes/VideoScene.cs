/*
 * Builds the video list screen from code: a camera, a canvas holding VideoSceneLogic, a Body
 * scroll whose content stacks the top carousel, the series scroll, the recommended row and an end
 * space, plus the tile templates and the way back to Lobby. BuildMediaPlayer then adds the media
 * player, with its AVPro MediaPlayer, controls, paired volume sliders, fullscreen control and
 * still-watching prompt, and calls BuildCasting for the cast controls and remote display camera.
 * Wiring.Wire is called last, after every field set here.
 */
using RenderHeads.Media.AVProVideo;
using RenderHeads.Media.AVProVideo.Demos;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Register finds this by the name "Build" + "VideoScene"; the whole screen comes from
        /// BuildMediaList.
        /// </summary>
        static void BuildVideoScene()
        {
            BuildMediaList();
        }

        /// <summary>The video list and the song list are one screen; VideoSceneLogic asks for songs in SongScene.</summary>
        static void BuildMediaList()
        {
            // This camera is handed on through BuildMediaPlayer to BuildCasting, where it becomes
            // the RemoteCameraManager's MainCamera.
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<VideoSceneLogic>("VideoSceneLogic", canvas);

            // ScrollContent is both the logic's scroll content and the Body scroll's content; the
            // rows below become its children in the order added: top carousel, series,
            // recommended, end space.
            var body = Add<ScrollRect>("Body", canvas);
            logic.scrollContent = Add<RectTransform>("ScrollContent", body);
            body.content = logic.scrollContent;

            var top = Add<TopVideoScroll>("TopScroll", logic.scrollContent);
            top.scroll = top.gameObject.AddComponent<ScrollRect>();
            // One TopContent rect is shared by the logic, the carousel and the carousel's own
            // ScrollRect through the chained assignment.
            logic.topContent = top.content = top.scroll.content = Add<RectTransform>("TopContent", top);
            top.center = Add<RectTransform>("center", top);
            top.nobContent = Add<RectTransform>("nobContent", top);
            top.nobPrefab = Player.AsAsset(() => Add<Image>("nob", null, true).gameObject);
            logic.topVideoScroll = top;

            var series = Add<ScrollRect>("SeriesScroll", logic.scrollContent);
            logic.seriesContent = series.content = Add<RectTransform>("SeriesContent", series);

            // With two arguments this calls the ScrollElement Row defined below, not the
            // four-argument Row that returns a bare layout rect.
            logic.recommendedScroll = Row("RecommendedRow", logic.scrollContent);
            logic.recommendedContent = logic.recommendedScroll.content;
            var move = logic.recommendedScroll.gameObject.AddComponent<MoveInTheRectScroll>();
            // GetComponent finds the ScrollRect that Row added to the row's own object.
            move.scrollRect = logic.recommendedScroll.GetComponent<ScrollRect>();
            move.rect = move.contner = logic.recommendedContent;
            move.buttonL = Add<Button>("buttonL", logic.recommendedScroll);
            // This code adds no entries to either button's EventTrigger.
            move.buttonL.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            move.buttonR = Add<Button>("buttonR", logic.recommendedScroll);
            move.buttonR.gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            // Added after the rows, so it is the last child of ScrollContent.
            logic.endSpace = Add<RectTransform>("EndSpace", logic.scrollContent);

            // Row creates every row with a RectTransform, so the template needs no parent.
            logic.scrollCategory = Player.AsAsset(() => Row("ScrollCategory", null).gameObject);
            // The left-to-right and right-to-left fields get the same template object, so both
            // directions use one tile layout.
            logic.videoElement = logic.rtl_videoElement = Player.AsAsset(VideoTile);
            logic.popularElement = logic.rtl_popularElement = Player.AsAsset(PromotedTile);
            logic.seriesElement = Player.AsAsset(SeriesTile);

            logic.backNavigationCanvas = Add<RectTransform>("BackNavigationCanvas", canvas).gameObject;
            BackNavigation(logic.backNavigationCanvas.transform, () => logic.ChangeScene("Lobby"));

            // Only preButton is read back from the returned player.
            var player = BuildMediaPlayer(canvas, camera);
            logic.preButton = player.preButton;
            Wiring.Wire();
        }

        /// <summary>A horizontal row: its title and the content the tiles go in.</summary>
        static ScrollElement Row(string name, Component parent)
        {
            // The ScrollRect sits on the row's own object, and its content is the same Content
            // rect stored as row.content.
            var row = Add<ScrollElement>(name, parent, true);
            var scroll = row.gameObject.AddComponent<ScrollRect>();
            row.title = Label("title", row);
            // The cast holds because Label always creates its text with a RectTransform.
            row.title_rect = (RectTransform)row.title.transform;
            row.star_rect = Add<RectTransform>("star", row);
            row.content = scroll.content = Add<RectTransform>("Content", row);
            return row;
        }

        /// <summary>A tile's text, wide enough for the names the trim measures against.</summary>
        static Text TileText(string name, Component tile)
        {
            var text = Label(name, tile);
            ((RectTransform)text.transform).sizeDelta = new Vector2(400, 40);
            return text;
        }

        /// <summary>A button of a prefab bound by method name, so each copy calls its own tile.</summary>
        static Button TileButton(Component tile, MonoBehaviour target, string method)
        {
            var button = Add<Button>(method, tile, true);
            // The button is named after the method, as with Bind, but the click goes through
            // Player.AddPersistentListener on the given target instead of a delegate.
            Player.AddPersistentListener(button.onClick, target, method);
            return button;
        }

        static GameObject VideoTile()
        {
            var tile = Add<VideoElement>("VideoElement", null, true);
            tile.gameObject.AddComponent<CanvasGroup>();
            tile.image = Add<RawImage>("image", tile);
            tile.loadingHolder = Add<RectTransform>("loadingHolder", tile).gameObject;
            tile.cartoonName = TileText("cartoonName", tile);
            tile.episodeName = TileText("episodeName", tile);
            tile.cartoonLengh = TileText("cartoonLengh", tile);
            // playImage is an Image added to the PlayVideo button's own object.
            tile.playImage = TileButton(tile, tile, "PlayVideo").gameObject.AddComponent<Image>();
            // Only the video tile has a download button; it gets its own Image.
            tile.downloadButton = TileButton(tile, tile, "DownloadMedia").gameObject;
            tile.downloadButton.AddComponent<Image>();
            Wiring.Wire(tile.gameObject);
            return tile.gameObject;
        }

        static GameObject PromotedTile()
        {
            // A promoted tile is 600 by 320 and has no download button.
            var tile = Add<PromotedElement>("PromotedElement", null, true);
            ((RectTransform)tile.transform).sizeDelta = new Vector2(600, 320);
            tile.image = Add<RawImage>("image", tile);
            tile.loadingHolder = Add<RectTransform>("loadingHolder", tile).gameObject;
            tile.cartoonName = TileText("cartoonName", tile);
            tile.episodeName = TileText("episodeName", tile);
            tile.cartoonLengh = TileText("cartoonLengh", tile);
            tile.playImage = TileButton(tile, tile, "PlayVideo").gameObject.AddComponent<Image>();
            Wiring.Wire(tile.gameObject);
            return tile.gameObject;
        }

        static GameObject SeriesTile()
        {
            // A series tile has only its image, loading holder and a GoToSeries button, and no
            // Wiring.Wire call.
            var tile = Add<SeriesElement>("SeriesElement", null, true);
            tile.image = Add<RawImage>("image", tile);
            tile.loadingHolder = Add<RectTransform>("loadingHolder", tile).gameObject;
            TileButton(tile, tile, "GoToSeries");
            return tile.gameObject;
        }

        /// <summary>
        /// The video player of the media screens: AvVideoPlayer drives it, NewVideoPlayer opens the item in the
        /// AVPro player, the demo MediaPlayerUI plays, pauses and seeks, and the casting canvas mirrors it.
        /// </summary>
        static AvVideoPlayer BuildMediaPlayer(Component canvas, Camera camera, UnityEngine.Events.UnityAction closed = null)
        {
            var av = Add<AvVideoPlayer>("AvVideoPlayer", canvas);
            // The scene's limit of videos in a row, until the server's kids_limit replaces it.
            av.MaxMoveToSee = 4;
            var newPlayer = Add<NewVideoPlayer>("NewVideoPlayer", canvas);
            av.newVideoPlayer = newPlayer;
            av.mediaPlayer = newPlayer.mediaPlayer = Add<MediaPlayer>("MediaPlayer", canvas);
            // With AutoOpen off, the AVPro MediaPlayer opens no media on start; playback waits
            // until the code opens an item.
            av.mediaPlayer.AutoOpen = false;
            var ui = Add<MediaPlayerUI>("MediaPlayerUI", canvas);
            // ui._mediaPlayer, av.mediaPlayer, newPlayer.mediaPlayer and later volume.mediaPlayer
            // all point at this one MediaPlayer.
            ui._mediaPlayer = av.mediaPlayer;
            // The thumbnail player is a second MediaPlayer, also kept from opening on start.
            ui._thumbnailMediaPlayer = Add<MediaPlayer>("ThumbnailMediaPlayer", canvas);
            ui._thumbnailMediaPlayer.AutoOpen = false;

            // The player's screen, shown while an item plays.
            var screen = Add<CanvasGroup>("VideoPlayer", canvas, true);
            // The screen starts transparent here and is also deactivated once all its children are
            // built.
            screen.alpha = 0;
            av.videoPlayer = newPlayer.videoPlayer = screen.gameObject;
            av.videoPlayerCanvas = screen;
            // FullScreen sits directly under the canvas, not inside the player's screen.
            av.fullscreen = Add<CanvasGroup>("FullScreen", canvas, true);
            var holder = Add<RectTransform>("VideoHolder", screen);
            av.videoHolder = newPlayer.videoHolder = holder.gameObject;
            av.thumbnail = newPlayer.thumbnail = Add<RectTransform>("thumbnail", holder).gameObject;
            av.thumbnail_img = newPlayer.thumbnail_img = Add<RawImage>("thumbnail_img", av.thumbnail.transform);
            newPlayer.thumbnailFull_img = Add<RawImage>("thumbnailFull_img", holder);
            newPlayer.thumbnailFull_img.gameObject.AddComponent<CanvasGroup>();
            av.loadingHolder = newPlayer.loadingHolder = Add<RectTransform>("loadingHolder", holder).gameObject;
            av.videoLodaer = newPlayer.videoLodaer = Add<RectTransform>("videoLoader", holder);
            av.videoName = newPlayer.videoName = Label("videoName", screen);
            av.episodeName = newPlayer.episodeName = Label("episodeName", screen);
            av.lengh = newPlayer.lengh = Label("lengh", screen);
            av.description = newPlayer.description = Label("description", screen);
            // Setting the description through DescriptionAlignment.SetText right-aligns it and
            // flips each wrapped line when TextsHolder reports right to left; setting text.text
            // directly skips that.
            av.description.gameObject.AddComponent<DescriptionAlignment>();
            av.curTimeText = newPlayer.curTimeText = Label("curTimeText", screen);
            av.allTimeText = newPlayer.allTimeText = Label("allTimeText", screen);
            av.progressBar = newPlayer.progressBar = Add<Slider>("progressBar", screen);

            var controls = Add<CanvasGroup>("MovieControls", screen);
            av.movieControls = controls.gameObject;
            // Play and pause go to the demo MediaPlayerUI, while previous, next, loop and close go
            // to AvVideoPlayer.
            Bind(controls, "TogglePlayPause", ui.TogglePlayPause);
            ui._sliderTime = Add<Slider>("TimeSlider", controls);
            ((RectTransform)ui._sliderTime.transform).sizeDelta = new Vector2(1000, 20);
            ui._textTime = Label("TimeText", controls);
            // A one-element array holding the OnPressPre button's object; BuildMediaList copies
            // this array to logic.preButton.
            av.preButton = new[] { Bind(controls, "OnPressPre", av.OnPressPre).gameObject };
            Bind(controls, "OnPressNext", av.OnPressNext);
            Bind(controls, "SetLoopActive", av.SetLoopActive);
            // Each loop state's normal and full-screen fields share one object, and hiding
            // loopNotActive leaves the loop-active look showing at start.
            av.loopActiveSprite = av.loopActiveFull = Add<RectTransform>("loopActive", controls).gameObject;
            av.loopNotActiveSprite = av.loopDisactiveFull = Add<RectTransform>("loopNotActive", controls).gameObject;
            av.loopNotActiveSprite.SetActive(false);
            var close = Bind(controls, "CloseVideoPlayer", av.CloseVideoPlayer);
            // BuildMediaList passes no callback, so there the close button only calls
            // CloseVideoPlayer.
            if (closed != null) close.onClick.AddListener(closed);
            var volume = Add<VolumeSlider>("VolumeSlider", controls);
            volume.volumeSlider = volume.gameObject.AddComponent<Slider>();
            // The value is set before the listener is added, so this 1, the slider's default
            // maximum, does not call OnSliderValueChanged.
            volume.volumeSlider.value = 1;
            volume.mediaPlayer = av.mediaPlayer;
            volume.volumeSlider.onValueChanged.AddListener(value => volume.OnSliderValueChanged());
            // The slide-out volume (the listener's), kept in step with the player's own volume slider.
            var listener = Add<Player_VolumeSlider>("Player_VolumeSlider", controls);
            listener.volumeSlider = Add<Slider>("volumeSlider", listener);
            ((RectTransform)listener.volumeSlider.transform).sizeDelta = new Vector2(300, 20);
            listener.volumeSlider.onValueChanged.AddListener(value => listener.OnSliderValueChanged());
            Bind(listener, "OpenSlider", listener.OpenSlider);
            Bind(listener, "MuteSound", listener.MuteSound);
            var sync = listener.gameObject.AddComponent<SetSliderValue>();
            sync.sliderOne = listener.volumeSlider;
            sync.sliderTwo = volume.volumeSlider;
            // Moving either slider calls the setter for the other, keeping the slide-out slider
            // and the player's volume slider at the same value.
            sync.sliderOne.onValueChanged.AddListener(value => sync.SetSliderTwo());
            sync.sliderTwo.onValueChanged.AddListener(value => sync.SetSliderOne());

            var fullscreen = Add<MediaPlayerFullScreenCtrlUI>("FullScreenCtrl", screen);
            fullscreen.videoPlayerUI = (RectTransform)screen.transform;
            fullscreen.videoHolder = holder;
            fullscreen.back_bt = Add<Button>("back_bt", fullscreen);
            fullscreen.back_bt.gameObject.AddComponent<Image>();
            // The FullScreen button sits with the other controls, not on the FullScreenCtrl
            // object.
            Bind(controls, "FullScreen", fullscreen.FullScreen);

            var still = Add<RectTransform>("AraYouStillWatchingScreen", screen);
            av.AraYouStillWatchingScreen = still.gameObject;
            Label("stillWatching_text", still, "Are you still watching?");
            Bind(still, "YesImStillWatching", av.YesImStillWatching);
            av.bar = Add<Image>("bar", still);
            // The prompt starts hidden; its Yes button calls YesImStillWatching.
            still.gameObject.SetActive(false);
            // Deactivated last, after every child has been created and assigned.
            screen.gameObject.SetActive(false);

            BuildCasting(canvas, camera);
            return av;
        }

        /// <summary>The casting canvas: its controller, the cast dialogs and the remote display camera, which switches itself off when casting is off.</summary>
        static void BuildCasting(Component canvas, Camera camera)
        {
            var cast = Add<CastingUIController>("CastingCanvas", canvas);
            cast.videoTumbnail = Add<RawImage>("videoTumbnail", cast);
            cast.episode_text = Label("episode_text", cast);
            cast.series_text = Label("series_text", cast);
            cast.description_text = Label("description_text", cast);
            cast.description_text.gameObject.AddComponent<DescriptionAlignment>();
            // The scroll object has a RectTransform because its parent has one, so GetComponent
            // finds it.
            cast.scrollBlock = Add<ScrollRect>("scrollBlock", cast).GetComponent<RectTransform>();
            Bind(cast, "PlayPause", cast.PlayPause);

            var dialog = Add<Google.Cast.RemoteDisplay.UI.CastControlsDialog>("CastControlsDialog", cast);
            dialog.volumeSlider = Add<Slider>("volumeSlider", dialog);
            Bind(dialog, "ShowCastDisconnectDialog", dialog.ShowCastDisconnectDialog);
            // The disconnect dialog is a child of the casting canvas, not of the controls dialog,
            // so it is hidden on its own here and deactivating the controls dialog below does not
            // affect it.
            dialog.castDisconnectDialog = Add<RectTransform>("CastDisconnectDialog", cast).gameObject;
            dialog.castDisconnectDialog.SetActive(false);
            dialog.gameObject.SetActive(false);

            var remote = Add<RemoteCameraManager>("RemoteCameraManager", canvas);
            remote.RemoteDisplayCamera = remote.gameObject.AddComponent<Camera>();
            // The remote display camera starts disabled; MainCamera is the screen's own camera.
            remote.RemoteDisplayCamera.enabled = false;
            remote.MainCamera = camera;
        }
    }
}
