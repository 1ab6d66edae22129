/*
 * Exercises the Lobby once a saved log-in has picked a child: section scenes and the way back,
 * tutorial steps, the stats bar, child switching, volume, the exit gate, language builds,
 * connection loss, long pauses, and the subscription and notification pop-ups. InLobby lets a test
 * seed the StubServer site and choose a language before the game starts, then taps the child
 * switch. Results are read from object names in Player.Show output, from static fields and
 * PlayerPrefs, and from the requests the site logged.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LobbyTests
    {
        /// <summary>Started with the saved log-in, the child chosen in the switch panel and the Lobby's intro done.</summary>
        static GameRun InLobby(Action<StubServer.Site> seed = null, Action<Lang_ScriptableObject> language = null)
        {
            // SavedLogIn only prepares the run and does not start the game, so the seed acts on
            // the site before any request is made.
            var run = StartTests.SavedLogIn(new GameRun());
            // The seed runs before Start, so the children, stars and tutorial step it sets are
            // what the game loads.
            seed?.Invoke(StubServer.Get(run.Server));
            run.Start(10, language);
            // The switch-child tap picks the child, and the six-second wait covers the Lobby's
            // intro.
            run.Do("click SwitchChildButton");
            run.Do("wait 6");
            return run;
        }

        /// <summary>Once the section scene is in, its back button: its ChangeScene("Lobby").</summary>
        static void BackToLobby(GameRun run)
        {
            // Waits three seconds for the section scene to load, presses its ChangeScene button,
            // then waits three more for the Lobby.
            run.Do("wait 3");
            run.Do("click ChangeScene");
            run.Do("wait 3");
        }

        /// <summary>
        /// Fails with an exception if no object has that name, so it is used only where the named
        /// object must already be on screen.
        /// </summary>
        static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

        [Fact]
        public void LobbyOpensEachSectionAndComesBack()
        {
            using var run = InLobby();
            string[] sections = { "VideoScene", "GamesScene", "SongScene", "DownloadScene" };
            // Each section button opens its scene and sets Lobby.menuIndex to that section's place
            // in the list, from 1 for VideoScene to 4 for DownloadScene.
            for (int i = 0; i < sections.Length; i++)
            {
                Assert.Contains("scene: " + sections[i], run.Do("click " + sections[i]) + run.Do("wait 3"));
                Assert.Equal(i + 1, Lobby.menuIndex);
                // Opening the navigation menu hides the stats bar, and leaving the section with
                // back shows it again in the Lobby.
                run.Do("click OnNavigationPressed");
                Assert.False(StatsBar.instance.IsAppeared);
                run.Do("click OnBackPressed");
                run.Do("wait 3");
                Assert.Equal("Lobby", run.Scene);
                Assert.True(StatsBar.instance.IsAppeared);
            }
            // After the last return, the session timer names the Lobby as its session.
            Assert.Equal("Lobby", SessionTimeCounter._instance.sessionName);

            // The navigation menu's scroll goes from one section to another.
            run.Do("click VideoScene");
            run.Do("wait 3");
            run.Do("click OnNavigationPressed");
            // From the menu opened inside VideoScene, tapping GamesScene goes straight there and
            // sets menuIndex to 2.
            Assert.Contains("scene: GamesScene", run.Do("click GamesScene") + run.Do("wait 3"));
            Assert.Equal(2, Lobby.menuIndex);
            run.AssertClean();
        }

        [Fact]
        public void SwitchChildTutorialShowsOnceAndEndsOnTheSwitchTap()
        {
            using var run = InLobby(site =>
            {
                // A second child and tutorial step 7 are saved before start, so the step's message
                // can show after the first trip out and back.
                site.AddChild(site.FindAccount("parent@example.com"), "Tom");
                UserData.tutorialStepReady = 7;
                UserData.Instance.SaveTutorialData();
            });
            run.Do("click VideoScene");
            BackToLobby(run);
            Assert.Contains("tutorialText [Text] \"Have fun!\"", Player.Show());
            // Showing the message moves the saved step on to 8.
            Assert.Equal(8, UserData.tutorialStepReady);

            // The first switch tap ends the tutorial and saves step 0; a second ShowSwitch tap
            // follows before the run leaves the Lobby.
            run.Do("click ShowSwitch");
            Assert.Equal(0, PlayerPrefs.GetInt("tutorialStepReady"));
            run.Do("click ShowSwitch");
            run.Do("click VideoScene");
            BackToLobby(run);
            // With the step at 0, the same trip no longer brings the message back.
            Assert.DoesNotContain("Have fun!", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void FirstChildsTutorialSwipesTheLobbyLeftAndRightThenOpensTheMap()
        {
            // A brand-new account and child start the tutorial at its first step; the child form's
            // subject toggles are left untouched.
            using var run = new GameRun().Start(5);
            foreach (string command in new[] { "type fNameField Ana", "type lNameField Levi", "type mailField ana@example.com",
                "type passField abc123", "click Registration", "wait 2", "type childName Maya", "type yearFiled 2019", "type monthFiled 4",
                "click MoveSetp_Right", "click ToggleClick", "wait 2", "click CreateChild", "wait 6", "click HideSubTerms", "wait 6" })
                run.Do(command);
            Assert.Contains("tutorialText [Text] \"Welcome! Let's start\"", Player.Show());
            Assert.Contains("scroll/content/PathMap [Button disabled]", Player.Show());

            // A drag of -9500 moves the scroll content far to one side and advances the tutorial
            // text; a drag of 9500 brings it back and advances it again.
            run.Do("drag scroll/content -9500 0");
            Assert.Contains("tutorialText [Text] \"This is your path\"", Player.Show());
            run.Do("drag scroll/content 9500 0");
            Assert.Contains("tutorialText [Text] \"Tap a station to play\"", Player.Show());
            // While the tutorial points at the map, other stations such as VideoScene stay
            // disabled.
            Assert.Contains("scroll/content/VideoScene [Button disabled]", Player.Show());

            Assert.Contains("scene: PathMap", run.Do("click PathMap") + run.Do("wait 3"));
            // Opening the map saves tutorial step 2.
            Assert.Equal(2, PlayerPrefs.GetInt("tutorialStepReady"));
            run.AssertClean();
        }

        [Fact]
        public void StatsBarShowsTheChildsStationAndCrowns()
        {
            using var run = InLobby(site =>
            {
                var noa = site.FindAccount("parent@example.com").children[0];
                noa.crowns = 40;
                noa.stationStars[1] = 3;
                noa.stationStars[2] = 2;
            });
            string screen = Player.Show();
            Assert.Contains("childName [Text] \"Noa\"", screen);
            // These are the values the bar is expected to show for this seed: 3 on the left, 180
            // on the right, and 40 out of 50 crowns.
            Assert.Contains("leftText [Text] \"3\"", screen);
            Assert.Contains("rightText [Text] \"180\"", screen);
            Assert.Contains("crownsLabel [Text] \"40/50\"", screen);
            var bar = StatsBar.instance;
            // The avatar sprite, the right badge and the avatar marker's anchored position of (80,
            // 50) are checked as the values this seed should give.
            Assert.Equal("Avatar2", bar.avatar.sprite.name);
            Assert.Equal("Object3", bar.rightBadgeImage.sprite.name);
            Assert.Equal(new Vector2(80, 50), ((RectTransform)bar.pathBarHandler.transform.Find("_avatarTr")).anchoredPosition);
            run.AssertClean();
        }

        [Fact]
        public void SwitchPanelMakesTheTappedChildThePlayingOne()
        {
            // Tom is added with avatar 3, which the switch must carry over into ChildData.
            using var run = InLobby(site => site.AddChild(site.FindAccount("parent@example.com"), "Tom", 3));
            run.Do("click ShowSwitch");
            var cards = StatsBar.instance.switchHolder.GetComponentsInChildren<ChildElement>();
            // The panel's first card has an empty name, followed by one card per child in account
            // order.
            Assert.Equal(new[] { "", "Noa", "Tom" }, cards.Select(c => c.child_name).ToArray());
            Assert.Contains("whoWillPlay_text [Text] \"Play with Noa\"", Player.Show());

            // Index [2] picks the third childElement(Clone), which is Tom's card.
            run.Do("click childElement(Clone)[2]");
            run.Do("wait 2");
            Assert.Equal("Tom", ChildData.childName);
            Assert.Equal(3, ChildData.avatarId);
            Assert.Contains("childName [Text] \"Tom\"", Player.Show());
            // After the switch, the panel is closed and the bar shows Tom.
            Assert.False(StatsBar.instance.switchHolder.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void VolumeSliderOpensMutesAndClosesItself()
        {
            using var run = InLobby();
            // OpenSlider makes the slider usable; MuteSound then sets the listener volume to 0 and
            // swaps in the no-sound icon.
            run.Do("click OpenSlider");
            Assert.True(StatsBar.instance.volumeControl.volumeSlider.interactable);
            run.Do("click MuteSound");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(StatsBar.instance.volumeControl.noSoundSprite, StatsBar.instance.volumeControl.volumeIcon.sprite);
            // Three idle seconds later the slider locks again, and the never-sleep screen setting
            // holds throughout.
            run.Do("wait 3");
            Assert.False(StatsBar.instance.volumeControl.volumeSlider.interactable);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
            run.AssertClean();
        }

        /// <summary>The answer to the grown-up's sum that the open gate shows.</summary>
        internal static string Answer()
        {
            // Splits hint_text on spaces: for example, "12 - 5 = ?" gives 12, "-" and 5, and the
            // method returns "7". Any operator other than + or - is treated as *.
            string[] parts = Find<Text>("hint_text").text.Split(' ');
            int a = int.Parse(parts[0]), b = int.Parse(parts[2]);
            return (parts[1] == "+" ? a + b : parts[1] == "-" ? a - b : a * b).ToString(CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ExitGateQuitsOnlyOnTheRightAnswer()
        {
            using var run = InLobby();
            run.Do("click ExitGame");
            // Each digit is replaced by the next one, with 9 wrapping to 0, so "21" is entered as
            // OnUp3 then OnUp2, a wrong answer that must not quit.
            foreach (char digit in Answer()) run.Do("click OnUp" + (digit - '0' + 1) % 10);
            Assert.False(Player.QuitRequested);

            // After the wrong try, the gate still accepts the correct digits and asks the player
            // to quit.
            foreach (char digit in Answer()) run.Do("click OnUp" + digit);
            Assert.True(Player.QuitRequested);
            run.AssertClean();
        }

        [Fact]
        public void HebrewBuildShowsTheHebrewTextsFlippedAndRightAligned()
        {
            // The language asset is chosen before start. The text holder returns the Hebrew entry
            // for lobby_vod, while the on-screen title is two phrases, each passed through
            // FlipText.FlipString, joined by a space.
            using var run = InLobby(language: Host.Boot.Languages("hebrew"));
            Assert.Equal("סרטונים", TextsHolder._instance.GetTextForKey("lobby_vod", false));
            Assert.Contains("rtl_title_tex [Text] \"" + FlipText.FlipString("נסו שוב!") + " " + FlipText.FlipString("כל הכבוד!") + "\"", Player.Show());
            // Neither the English nor the French subscribe title is shown, and the lobby title is
            // right-aligned.
            Assert.DoesNotContain("\"Subscribe\"", Player.Show());
            Assert.DoesNotContain("Abonnez-vous", Player.Show());
            Assert.Equal(TextAnchor.MiddleRight, StatsBar.instance.lobbyTitle_text.alignment);
            run.AssertClean();
        }

        [Fact]
        public void FrenchBuildShowsTheFrenchTitle()
        {
            // The French build shows its own title object and keeps the lobby title left-aligned.
            using var run = InLobby(language: Host.Boot.Languages("french"));
            Assert.Contains("french_title/title [Text] \"Abonnez-vous\"", Player.Show());
            Assert.DoesNotContain("\"Subscribe\"", Player.Show());
            Assert.Equal(TextAnchor.MiddleLeft, StatsBar.instance.lobbyTitle_text.alignment);
            run.AssertClean();
        }

        [Fact]
        public void WithTheServerDownTheAlertShowsAndTheRetryLoopRecovers()
        {
            using var run = InLobby();
            var site = StubServer.Get(run.Server);
            // With the site down, opening the switch panel shows the no-connection pop-up instead,
            // and the connection is marked as not established.
            site.Down = true;
            run.Do("click ShowSwitch");
            Assert.Contains("noInternet_PopUp/dwl_status_no_connection [Text] \"No connection\"", Player.Show());
            Assert.False(StatsBar.instance.switchHolder.activeSelf);
            Assert.False(CheckConnection.instance.connectionEstablished);

            // Bringing the site back is enough: within two game seconds the retry loop sets both
            // flags with no further tap.
            site.Down = false;
            run.Do("wait 2");
            Assert.True(CheckConnection.instance.connected);
            Assert.True(CheckConnection.instance.connectionEstablished);
            run.AssertClean();
        }

        /// <summary>The app in the background for ten minutes, as its saved exit time tells.</summary>
        static void LongPause(GameRun run)
        {
            // The exit time is written between pausing and resuming, so on resume the app sees ten
            // minutes gone.
            Player.Pause(true);
            PlayerPrefs.SetString("exitTime", DateTime.Now.AddMinutes(-10).ToString());
            Player.Pause(false);
            run.Do("wait 3");
        }

        [Fact]
        public void LongPauseReturnsToTheLobbyAndItsSwitchPanel()
        {
            using var run = InLobby();
            // From inside a section scene, the long pause sends the app back to the Lobby with the
            // switch panel open.
            run.Do("click VideoScene");
            run.Do("wait 3");
            LongPause(run);
            Assert.Equal("Lobby", run.Scene);
            Assert.True(StatsBar.instance.switchHolder.activeSelf);
            run.AssertClean();
        }

        [Fact]
        public void LongPauseLeavesTheLogInScene()
        {
            // Before any log-in, the long pause leaves the app on LogIn.
            using var run = new GameRun().Start(8);
            LongPause(run);
            Assert.Equal("LogIn", run.Scene);
            run.AssertClean();
        }

        [Fact]
        public void UnpaidAccountGetsTheSubscribePopUpWithLearnMoreTermsAndPrivacy()
        {
            using var run = InLobby();
            string screen = Player.Show();
            Assert.Contains("eng_title/title [Text] \"Subscribe\"", screen);
            Assert.Contains("popUp/Close_SubscribePopUp [Button]", screen);
            // The subscription status is requested for the logged-in parent, with id_parent
            // matching UserData.userId.
            Assert.Contains(StubServer.Get(run.Server).Requests, r => r.path == "getSubscriptionStatus" && r.form["id_parent"] == UserData.userId.ToString());

            // The sequence is learn-more, then the terms pop-up opened and closed, then privacy.
            // The privacy view is built from termsText(Clone) items and must no longer carry the
            // terms text.
            run.Do("click LernMore_Open");
            Assert.Contains("terms_text [Text] \"Every learning game\"", Player.Show());
            run.Do("click HideSubTerms");
            run.Do("click Terms_PopUp_Show(true)");
            Assert.Contains("Terms of use", Player.Show());
            run.Do("click Terms_PopUp_Show(false)");
            run.Do("click Privacy_PopUp_Show(true)");
            Assert.Contains("termsText(Clone) [Text]", Player.Show());
            Assert.DoesNotContain("Terms of use", Player.Show());
            // Closing the pop-up removes the subscribe title.
            run.Do("click Close_SubscribePopUp");
            Assert.DoesNotContain("\"Subscribe\"", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void NotificationTapFollowsItsDeepLink()
        {
            using var run = InLobby();
            // Six more seconds let the notification show; hiding it with true follows its link to
            // series 1 in SeriesScene.
            run.Do("wait 6");
            Assert.True(InAppNotifications._instance.notifAnimator.GetBool("Show"));
            run.Do("click HideNotification(true)");
            run.Do("wait 3");
            Assert.Equal("SeriesScene", run.Scene);
            Assert.Equal(1, SeriesSceneLogic.idSeries);
            // The tap is reported with the notification's id, and its image is cached as
            // notification1.png under the data folder's CachedImages.
            Assert.Contains(StubServer.Get(run.Server).Requests, r => r.path == "clickedNotification" && r.form["id_notification"] == "1");
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(run.DataDir, "CachedImages", "notification1.png")));
            run.AssertClean();
        }

        [Fact]
        public void ANotificationsShowLimitHoldsFromOneStartToTheNext()
        {
            // One run is restarted three times on the same data folder and server, so whatever the
            // game saved about shown notifications carries from one start to the next.
            using var run = StartTests.SavedLogIn(new GameRun()).Start(10);
            var shown = new System.Collections.Generic.List<string>();
            for (int start = 1; start <= 4; start++)
            {
                if (start > 1) run.Restart();
                run.Do("click SwitchChildButton");
                // Twelve seconds give the notification time to show. The skip then reports its id,
                // and the last skippedNotification request is the one from this start.
                run.Do("wait 12");
                run.Do("click HideNotification(false)");
                shown.Add(StubServer.Get(run.Server).Requests.Last(r => r.path == "skippedNotification").form["id_notification"]);
            }
            // The server sends notification 1 (shown at most twice) and 2 (once), each start shows the next.
            Assert.Equal(new[] { "1", "2", "1" }, shown.Take(3));
            // Over all four starts, notification 2 is shown exactly once.
            Assert.Equal(1, shown.Count(id => id == "2"));
            run.AssertClean();
        }

        [Fact]
        public void NotificationSkipIsReportedAndTutorialStepsHoldNotificationsBack()
        {
            using (var run = InLobby())
            {
                // A skip with false keeps the app in the Lobby, and the skip is still sent to the
                // server.
                run.Do("wait 6");
                run.Do("click HideNotification(false)");
                Assert.Equal("Lobby", run.Scene);
                Assert.Contains(StubServer.Get(run.Server).Requests, r => r.path == "skippedNotification");
            }
            using (var run = InLobby(site =>
            {
                // Tutorial step 7, saved before start, keeps the notification hidden and sends no
                // request whose path ends in Notification.
                UserData.tutorialStepReady = 7;
                UserData.Instance.SaveTutorialData();
            }))
            {
                run.Do("wait 6");
                Assert.False(InAppNotifications._instance.notifAnimator.GetBool("Show"));
                Assert.DoesNotContain(StubServer.Get(run.Server).Requests, r => r.path.EndsWith("Notification"));
            }
        }
    }
}
