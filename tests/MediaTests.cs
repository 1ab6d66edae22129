/*
 * End-to-end tests for the video and song screens, the series and album pages, the AVPro video
 * player and the start-up version check, driven through the host's click and wait commands.
 * InLobby saves a log-in through StartTests.SavedLogIn, lets a test change the stub server's site
 * data, turns downloads on, boots and chooses the child; Go runs commands in order. Checks read
 * the host's screen dump and log, files cached under the run's data folder, the MediaPlayer held
 * by NewVideoPlayer, and the requests and records the stub server kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MediaTests
    {
        /// <summary>Started with the saved log-in and downloads switched on (as the parents' zone saves them), the child chosen, in the Lobby.</summary>
        internal static GameRun InLobby(System.Action<StubServer.Site> seed = null)
        {
            // The log-in is written before Start so the booting game finds it on disk; the site
            // seed runs after it, still before boot.
            var run = StartTests.SavedLogIn(new GameRun());
            seed?.Invoke(StubServer.Get(run.Server));
            // The downloads flag is saved to the data folder the same way, before the game starts.
            UserData.downloadsActive = 1;
            UserData.Instance.SaveDownloadsActive();
            run.Start(10);
            Go(run, "click SwitchChildButton", "wait 6");
            return run;
        }

        internal static void Go(GameRun run, params string[] commands)
        {
            // Commands run strictly in order; their output is discarded, so a failing step only
            // shows through later asserts.
            foreach (string command in commands) run.Do(command);
        }

        /// <summary>
        /// Looked up anew on each use, so it follows whichever NewVideoPlayer the current scene
        /// holds.
        /// </summary>
        internal static MediaPlayer Media => Object.FindObjectOfType<NewVideoPlayer>().mediaPlayer;

        [Fact]
        public void VideoAndSongListsShowTheServersRows()
        {
            using var run = InLobby();
            Go(run, "click VideoScene", "wait 3");
            string screen = Player.Show();
            Assert.Contains("TopContent/PromotedElement(Clone)/episodeName [Text] \"Morning on the farm\"", screen);
            Assert.Contains("RecommendedRow/title [Text] \"Recommended for you\"", screen);
            Assert.Contains("ScrollCategory(Clone)/title [Text] \"Animals\"", screen);
            Assert.Contains("Content/VideoElement(Clone)/episodeName [Text] \"The busy hen\"", screen);
            // Counts screen lines holding a series element's GoToSeries button; three are
            // expected.
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("SeriesElement(Clone)/GoToSeries")));
            // Thumbnails are cached as prefix_id.png under CachedImages, for example the promoted
            // item promo1 as promoted_promo1.png.
            Assert.True(File.Exists(Path.Combine(run.DataDir, "CachedImages", "promoted_promo1.png")));
            Assert.True(File.Exists(Path.Combine(run.DataDir, "CachedImages", "series_series2.png")));

            // The song screen must list only its own rows, with no video titles in it.
            Go(run, "click ChangeScene", "wait 2", "click SongScene", "wait 3");
            screen = Player.Show();
            Assert.Contains("ScrollCategory(Clone)/title [Text] \"Sing Along\"", screen);
            Assert.Contains("\"Hello song\"", screen);
            Assert.DoesNotContain("Morning on the farm", screen);
            run.AssertClean();
        }
        [Fact]
        public void WithTheServerDownTheListsComeFromTheCache()
        {
            using var run = InLobby();
            // The first, online visit caches the lists and thumbnails; only then is the server
            // stopped.
            Go(run, "click VideoScene", "wait 3", "click ChangeScene", "wait 2");
            StubServer.Stop(run.Server);
            Go(run, "click VideoScene", "wait 3");
            string screen = Player.Show();
            Assert.Contains("TopContent/PromotedElement(Clone)/episodeName [Text] \"Morning on the farm\"", screen);
            Assert.Contains("ScrollCategory(Clone)/title [Text] \"Nature\"", screen);
            // The promoted and series thumbnails are read back from their cache.
            Assert.All(Object.FindObjectsOfType<PromotedElement>(), p => Assert.False(p.loadingHolder.activeSelf));
            Assert.All(Object.FindObjectsOfType<SeriesElement>(), p => Assert.False(p.loadingHolder.activeSelf));
            // The player's kids-limit request has no error path of its own: its empty reply is parsed as it is.
            Assert.All(Player.Exceptions, e => Assert.Contains("VideoPlayer.getChildCount", e.ToString()));
        }

        [Fact]
        public void ALockedItemOpensTheSubscribePopUpAndOneNotAccessibleShowsNotAvailable()
        {
            using var run = InLobby();
            // The seventh play button in the category rows belongs to a locked item.
            Go(run, "click VideoScene", "wait 3", "click \"ScrollCategory(Clone)/Content/VideoElement(Clone)/PlayVideo[7]\"");
            Assert.Contains("popUp/eng_title/title [Text] \"Subscribe\"", Player.Show());
            Go(run, "click Close_SubscribePopUp", "click \"ScrollCategory(Clone)/Content/VideoElement(Clone)/PlayVideo[3]\"");
            Assert.Contains("notAvailable_PopUp/text [Text] \"This is not available yet.\"", Player.Show());
            // An empty media path shows no video was opened.
            Assert.Equal("", Media.MediaPath.Path);
            run.AssertClean();
        }

        [Fact]
        public void SeriesAndAlbumPagesListTheirSeasons()
        {
            using var run = InLobby();
            Go(run, "click VideoScene", "wait 3", "click GoToSeries[2]", "wait 3");
            Assert.Equal("SeriesScene", run.Scene);
            string screen = Player.Show();
            Assert.Contains("Canvas/title [Text] \"Letter Land\"", screen);
            Assert.Contains("Canvas/description [Text] \"Every letter has a story.\"", screen);
            Assert.Contains("ScrollCategory(Clone)/title [Text] \"Season 1\"", screen);
            Assert.Contains("\"The letter B\"", screen);
            Assert.DoesNotContain("Morning on the farm", screen);

            // Two ChangeScene clicks lead from the series page back out before SongScene can be
            // clicked.
            Go(run, "click ChangeScene", "wait 2", "click ChangeScene", "wait 2", "click SongScene", "wait 3", "click GoToSeries", "wait 3");
            Assert.Equal("AlbumScene", run.Scene);
            screen = Player.Show();
            Assert.Contains("Canvas/title [Text] \"Sing Along\"", screen);
            Assert.Contains("\"Clap your hands\"", screen);
            // The album page is fetched as getMediaSeries with type audio and series id 4;
            // GetValueOrDefault lets requests without a type field be skipped.
            Assert.Contains(StubServer.Get(run.Server).Requests, r => r.path == "getMediaSeries" && r.form.GetValueOrDefault("type") == "audio" && r.form["id_serie"] == "4");
            run.AssertClean();
        }

        [Fact]
        public void AVideoPlaysPausesSeeksMovesOnAndReportsItsTime()
        {
            using var run = InLobby();
            Go(run, "click VideoScene", "wait 3", "click \"ScrollCategory(Clone)/Content/VideoElement(Clone)/PlayVideo\"", "wait 2");
            // The video URL is the server base plus media/videos/ and the item id, so item 1 plays
            // 1.mp4.
            Assert.Equal(run.Server + "media/videos/1.mp4", Media.MediaPath.Path);
            Assert.True(Media.Control.IsPlaying());
            Assert.Contains("VideoPlayer/description [Text] \"The animals wake up.\"", Player.Show());

            Go(run, "click TogglePlayPause");
            // While paused, the time must not change across one game second.
            double paused = Media.Control.GetCurrentTime();
            Go(run, "wait 1");
            Assert.Equal(paused, Media.Control.GetCurrentTime());
            // Clicking the slider seeks; the time must be 30 seconds to one decimal place.
            Go(run, "click TimeSlider");
            Assert.Equal(30, Media.Control.GetCurrentTime(), 1);
            Go(run, "click TogglePlayPause");
            Assert.True(Media.Control.IsPlaying());

            // Next moves to the following item, 4.mp4, and Pre returns to 1.mp4.
            Go(run, "click OnPressNext", "wait 1");
            Assert.Equal(run.Server + "media/videos/4.mp4", Media.MediaPath.Path);
            Go(run, "click OnPressPre", "wait 1");
            Assert.Equal(run.Server + "media/videos/1.mp4", Media.MediaPath.Path);

            Go(run, "click CloseVideoPlayer", "wait 1");
            // Closing the player sends one watched record, for item 1, with a time above zero.
            var watched = StubServer.Get(run.Server).Accounts[0].children[0].videosWatched;
            Assert.Equal("1", Assert.Single(watched)["id"]);
            Assert.True(int.Parse(watched[0]["time"]) > 0);
            Assert.Contains(Player.Log, l => l.StartsWith("click_promoted_shows:1 "));
            Assert.False(Media.Control.IsPlaying());
            run.AssertClean();
        }

        [Fact]
        public void OnWideScreensTheVideoOpensAndFullScreenScalesItUp()
        {
            using var run = InLobby();
            try
            {
                // The width is set before the player opens so the wide layout is used; finally
                // puts back 1920, as tests share one process.
                Screen.width = 2592;
                Go(run, "click VideoScene", "wait 3", "click \"ScrollCategory(Clone)/Content/VideoElement(Clone)/PlayVideo\"", "wait 2");
                Assert.True(Media.Control.IsPlaying());
                // An 18:9 screen.
                Screen.width = 2160;
                Go(run, "click FullScreen", "wait 1");
                // Full screen must scale the player to 77 on x, to one decimal place.
                Assert.Equal(77, Object.FindObjectOfType<MediaPlayerFullScreenCtrlUI>().videoPlayerUI.localScale.x, 1);
            }
            finally
            {
                Screen.width = 1920;
            }
            run.AssertClean();
        }

        [Fact]
        public void ThePlayersVolumeSliderSetsTheListenerAndThePlayersVolume()
        {
            using var run = InLobby();
            Go(run, "click VideoScene", "wait 3", "click \"ScrollCategory(Clone)/Content/VideoElement(Clone)/PlayVideo\"", "wait 2",
                "click OpenSlider", "click Player_VolumeSlider/volumeSlider");
            var slider = Object.FindObjectOfType<Player_VolumeSlider>();
            Assert.Equal(0.5f, AudioListener.volume);
            Assert.Equal(0.5f, Media.AudioVolume);
            Assert.Equal(slider.middleSoundSprite, slider.volumeIcon.sprite);

            // Mute drives both volumes to zero and makes the slider non-interactable.
            Go(run, "click MuteSound", "wait 3");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, Media.AudioVolume);
            Assert.False(slider.volumeSlider.interactable);
            run.AssertClean();
        }

        [Fact]
        public void PastTheKidsLimitOfVideosTheStillWatchingScreenAsksAndYesGoesOn()
        {
            using var run = InLobby(site => site.FindAccount("parent@example.com").kids_limit = 1);
            // 3.mp4 is made two seconds long so it ends within the four-second wait.
            Player.SetMediaLength(run.Server + "media/videos/3.mp4", 2);
            // With loop on, play moves from 3.mp4 to 4.mp4; past the limit of one video, the
            // still-watching screen pauses it.
            Go(run, "click VideoScene", "wait 3", "click \"RecommendedRow/Content/VideoElement(Clone)/PlayVideo\"", "click SetLoopActive", "wait 4");
            Assert.Equal(run.Server + "media/videos/4.mp4", Media.MediaPath.Path);
            Assert.Contains("AraYouStillWatchingScreen/stillWatching_text [Text] \"Are you still watching?\"", Player.Show());
            Assert.False(Media.Control.IsPlaying());

            Go(run, "click YesImStillWatching");
            Assert.True(Media.Control.IsPlaying());
            Assert.DoesNotContain("Are you still watching?", Player.Show());
            // Back to the first recommended item only.
            Go(run, "click OnPressPre", "wait 1");
            Assert.Equal(run.Server + "media/videos/3.mp4", Media.MediaPath.Path);
            run.AssertClean();
        }

        [Fact]
        public void AnOldBuildStopsAtTheUpdatePopUpWhoseButtonRuns()
        {
            // Made without InLobby: no saved log-in, so the game stops at the version check.
            var run = new GameRun();
            using (run)
            {
                // The build is expected to fall below this minimum version, which keeps it on
                // IntroScene.
                StubServer.Get(run.Server).MinAppVersion = "2.0.0";
                run.Start(8);
                Assert.Equal("IntroScene", run.Scene);
                Assert.EndsWith("solrevex/intro.mp4", Object.FindObjectOfType<UnityEngine.Video.VideoPlayer>().url);
                string screen = Player.Show();
                Assert.Contains("versionPop/versionPop_text [Text] \"A new version of the app is ready. Please update to go on playing.\"", screen);
                Assert.Contains("button_text [Text] \"Update\"", screen);
                // The update button's command output must be empty and the scene must not change.
                Assert.Equal("", run.Do("click UpdateVersion_PopUp_GoToUrl"));
                Assert.Equal("IntroScene", run.Scene);
                run.AssertClean();
            }
        }
    }
}
