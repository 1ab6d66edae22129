/*
 * Plays the path map through text commands and checks the stations, the avatar, the pop-ups and
 * the stub server's record of the child's progress. Each test seeds the first child's stars or
 * crowns on the stub server before the game starts, then opens the map from the Lobby. Stations
 * are tapped by number, and their games, videos, win pop-up and locks are run to the point under
 * test. StationNo, Child and Player.Show read the live scene and server state for the assertions,
 * and every test ends with AssertClean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class PathMapTests
    {
        /// <summary>Started with the saved log-in (the child's progress seeded first), the child chosen, then the map opened from the Lobby.</summary>
        static GameRun OnMap(Action<StubServer.Child> progress = null, string email = "parent@example.com", string password = "secret1")
        {
            var run = StartTests.SavedLogIn(new GameRun(), email, password);
            // Seeds the first child of the account before Start, so the map is built from this
            // progress.
            progress?.Invoke(StubServer.Get(run.Server).FindAccount(email).children[0]);
            run.Start(10);
            run.Do("click SwitchChildButton");
            run.Do("wait 6");
            // The subscribe pop-up is closed before the map is opened, because in this flow it
            // stands in front of the Lobby's PathMap button.
            run.Do("click Close_SubscribePopUp");
            run.Do("click PathMap");
            run.Do("wait 7");
            return run;
        }

        static void Done(StubServer.Child child, int upTo)
        {
            // Gives three stars to stations 1 through upTo; an upTo of zero or less seeds nothing.
            // Done(child, 4) leaves station 5 as the next one.
            for (int n = 1; n <= upTo; n++) child.stationStars[n] = 3;
        }

        /// <summary>
        /// Looks the station up through the map logic in the loaded scene, so it only works while
        /// the map is open.
        /// </summary>
        static Station StationNo(int n) => Object.FindObjectOfType<PathMapLogic>().GetStationForNo(n);

        static StubServer.Child Child(GameRun run, string email = "parent@example.com") => StubServer.Get(run.Server).FindAccount(email).children[0];

        /// <summary>Taps the station, then its pop-up's play button.</summary>
        static string PlayStation(GameRun run, int n) => run.Do("touch " + n + " 0") + run.Do("wait 5") + run.Do("click PlayLevel") + run.Do("wait 3");

        [Fact]
        public void MapTutorialStepShowsOnTheZoomEndsOnTheStationTapAndShowsOnce()
        {
            using var run = StartTests.SavedLogIn(new GameRun());
            // Saves tutorial step 1 before Start so the map tutorial is due when the map first
            // opens.
            UserData.tutorialStepReady = 1;
            UserData.Instance.SaveTutorialData();
            run.Start(10);
            run.Do("click SwitchChildButton");
            run.Do("wait 6");
            run.Do("click PathMap");
            run.Do("wait 7");
            Assert.Contains("tutorialText [Text] \"Choose your avatar\"", Player.Show());
            // Opening the map moves the saved step on to 4, and the station tap below moves it to
            // 5.
            Assert.Equal(4, PlayerPrefs.GetInt("tutorialStepReady"));

            run.Do("touch 1 0");
            run.Do("wait 5");
            Assert.Equal(1, PlayPopUp.instance.canGroup.alpha);
            Assert.Equal(5, PlayerPrefs.GetInt("tutorialStepReady"));
            run.Do("click ClosePopup");
            run.Do("click GoLobby");
            run.Do("wait 5");
            run.Do("click PathMap");
            run.Do("wait 7");
            // On the second visit the tutorial text must not come back.
            Assert.DoesNotContain("Choose your avatar", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void MapShowsTheChildsStationsAndATapZoomsToAStationAndOpensItsPopUp()
        {
            using var run = OnMap(child => { child.stationStars[1] = 3; child.stationStars[2] = 2; });
            // Stars seeded as 3 and 2 must light that many star objects, and the unseeded station
            // 3 none.
            Assert.Equal(new[] { 3, 2, 0 }, new[] { 1, 2, 3 }.Select(n => StationNo(n).stars.Count(s => s.activeSelf)));
            Assert.False(StationNo(3).closed);
            // Station 3, after the last one with stars, stays open, and station 4 is closed.
            Assert.True(StationNo(4).closed);
            // The avatar starts on station 3, and the current station text says 3 as well.
            Assert.Equal(new Vector3(3, 0, -1), AvatarMarker._instance.transform.position);
            Assert.Contains("curStationText [Text] \"3\"", Player.Show());

            run.Do("touch 1 0");
            run.Do("wait 5");
            // Tapping station 1 makes the camera choose it, moves the avatar there and fades the
            // play pop-up fully in.
            Assert.Same(StationNo(1), CameraMooving._instance.choosenStation);
            Assert.Equal(new Vector3(1, 0, -1), AvatarMarker._instance.transform.position);
            Assert.Equal(1, PlayPopUp.instance.canGroup.alpha);
            string screen = Player.Show();
            Assert.Contains("contentName [Text] \"Trace letters\"", screen);
            Assert.Contains("playGame_Bt/PlayLevel [Button]", screen);
            run.AssertClean();
        }

        [Fact]
        public void TrialAccountsStationsFromTheTrialLimitOnAskToSubscribe()
        {
            // With four stations done on the trial account, station 4 is still free and station 5
            // carries the subscribe lock.
            using var run = OnMap(child => Done(child, 4), "trial@example.com", "secret5");
            Assert.False(StationNo(4).lockUnsubscribe.activeSelf);
            Assert.True(StationNo(5).lockUnsubscribe.activeSelf);
            run.Do("touch 5 0");
            Assert.True(Subscribe_PopUp.instance.popUp.activeSelf);
            run.Do("wait 5");
            // Closes the subscribe pop-up directly on the instance, then tries to play the locked
            // station anyway.
            Subscribe_PopUp.instance.Close_SubscribePopUp();

            run.Do("click PlayLevel");
            Assert.True(Subscribe_PopUp.instance.popUp.activeSelf);
            Assert.Equal("PathMap", run.Scene);
            // Playing is refused: the subscribe pop-up shows again, the map stays loaded, the
            // pop-up still takes presses and no stars are stored for station 5.
            Assert.True(PlayPopUp.instance.canPress);
            Assert.False(Child(run, "trial@example.com").stationStars.ContainsKey(5));
            run.AssertClean();
        }

        [Fact]
        public void GameStationRunsItsGameThenTheWinPopUpCountsUpTheCrownsAndTheNextStationOpens()
        {
            using var run = OnMap(child => Done(child, 4));
            Assert.Contains("scene: FallingBalls", PlayStation(run, 5));
            foreach (string answer in new[] { "3", "4", "4" })
            {
                // Drags each answer number onto the next solution slot, waiting between drags.
                run.Do("drag number" + answer + " solutionNumber(Clone)");
                run.Do("wait 1");
            }
            run.Do("wait 6");
            Assert.Equal("PathMap", run.Scene);
            var seen = new List<string>();
            // Polls every 0.03 s, at most 300 times, until the crowns text reaches 100, and keeps
            // each value seen so the count-up can be checked.
            for (int i = 0; i < 300 && WinPopUp.instance.crowns.text != "100"; i++)
            {
                run.Do("wait 0.03");
                seen.Add(WinPopUp.instance.crowns.text);
            }
            // Seeing 50 along the way shows the crowns were counted up rather than set at once.
            Assert.Contains("50", seen);
            Assert.Contains("crowns [Text] \"100\"", Player.Show());
            Assert.Equal(3, Child(run).stationStars[5]);
            // The win must be stored on the server as three stars and 100 crowns and must also
            // reach ChildData.
            Assert.Equal(100, Child(run).crowns);
            Assert.Equal(100, ChildData.crownsNo);

            run.Do("click ClosePopup(true)");
            Assert.Contains("scoreText [Text] \"10/10\"", Player.Show());
            run.Do("wait 9");
            // After closing the win pop-up and waiting, the map moves on to station 6 and opens
            // it.
            Assert.Equal(6, Object.FindObjectOfType<PathMapLogic>().curStationNo);
            Assert.False(StationNo(6).closed);
            Assert.Contains("contentName [Text] \"Trace shapes\"", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void BlockLightStationKeepsItsTaskAndSetsUpTheStationsFirstSum()
        {
            // Eleven stations done makes station 12 the next one.
            using var run = OnMap(child => Done(child, 11));
            Assert.Contains("scene: blockLight", PlayStation(run, 12));
            // The station's task object must still exist after the scene change.
            Assert.True(StationTask._instance);
            Assert.Contains("equationText [Text] \"1 +  ? =2\"", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void LeavingAStationVideoEarlyWarnsThenScoresNoStarSoTheStationIsToReplay()
        {
            using var run = OnMap(child => Done(child, 2));
            PlayStation(run, 3);
            run.Do("click ShowControls");
            // The first close request is answered with ContinueMovie, so the video must keep
            // playing.
            run.Do("click CheckForClose");
            run.Do("click ContinueMovie");
            Assert.True(PlayVideo.instance.scrMedia.Control.IsPlaying());
            run.Do("click CheckForClose");
            // The second close request shows the warning pop-up, and CloseMovie then leaves the
            // video early.
            Assert.Contains("warningPopup/CloseMovie [Button]", Player.Show());
            run.Do("click CloseMovie");
            run.Do("wait 8");
            Assert.Contains("playText [Text] \"Replay\"", Player.Show());
            // Leaving early scores 0 stars for station 3 and offers a replay.
            Assert.Equal(0, Child(run).stationStars[3]);

            run.Do("click ClosePopup(true)");
            run.Do("wait 6");
            // With no star scored, station 4 stays closed after the pop-up is shut.
            Assert.True(StationNo(4).closed);
            Assert.Contains("contentName [Text] \"Farm friends\"", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void ItemsPopUpUnlocksTheBadgesTheChildsCrownsReach()
        {
            // Thirty crowns are expected to unlock two of the twelve items.
            using var run = OnMap(child => child.crowns = 30);
            run.Do("click ShowUnlockedItems");
            string screen = Player.Show();
            Assert.Contains("crowns_text [Text] \"30\"", screen);
            Assert.Contains("items_text [Text] \"2/12", screen);
            var badges = Badge_Ctrl.instance.badgeObj;
            // Compares each badge's status sprite with its unlock image; the first two must be
            // unlocked and the third not.
            Assert.Equal(new[] { true, true, false }, badges.Take(3).Select(b => b.status.sprite == b.unlock_img));

            run.Do("click CloseItemsPopup");
            Assert.Contains("ShowUnlockedItems [Button]", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void ResetPathFromTheParentsZoneStartsTheMapAgain()
        {
            using var run = OnMap(child => { Done(child, 3); child.crowns = 100; });
            // Three stations done puts the map at station 4 before the reset.
            Assert.Equal(4, Object.FindObjectOfType<PathMapLogic>().curStationNo);
            run.Do("click GoLobby");
            run.Do("wait 3");
            run.Do("click ShowHide_ParentZone");
            var sum = Regex.Match(Player.Show(), @"hint_text \[Text\] ""(\d+) ([-+*]) (\d+) = \?""");
            // Reads the gate's sum the same way ParentZoneTests.Answer does, with the operator
            // taken as its index in "+-*".
            int a = int.Parse(sum.Groups[1].Value), b = int.Parse(sum.Groups[3].Value), op = "+-*".IndexOf(sum.Groups[2].Value);
            foreach (char digit in (op == 0 ? a + b : op == 1 ? a - b : a * b).ToString()) run.Do("click OnUp/" + digit);
            // Goes through the zone to the kid form, resets the path, closes the zone and reopens
            // the map.
            foreach (string c in new[] { "wait 2", "click OpenMyKids", "wait 2", "click ViewProgress", "wait 2", "click ChangeSection(4)", "wait 2",
                "click ShowReset_PopUp", "click ResetPath", "wait 3", "click close_bt", "wait 2", "click PathMap", "wait 7" })
            {
                run.Do(c);
            }

            Assert.Equal("PathMap", run.Scene);
            // After the reset the map starts again at station 1 with no stars, station 2 closed,
            // the avatar on station 1 and zero crowns on the server and on screen.
            Assert.Equal(1, Object.FindObjectOfType<PathMapLogic>().curStationNo);
            Assert.Equal(0, StationNo(1).stars.Count(s => s.activeSelf));
            Assert.True(StationNo(2).closed);
            Assert.Equal(new Vector3(1, 0, -1), AvatarMarker._instance.transform.position);
            Assert.Equal(0, Child(run).crowns);
            Assert.Contains("crownsAmount [Text] \"0\"", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void AKeyStationsLockOpensAfterItsWinAndTheMapTakesInputAgain()
        {
            using var run = OnMap(child => { Done(child, 5); child.crowns = 100; });
            Assert.Contains("scene: ShapeTrace", PlayStation(run, 6));
            // Traces both shapes of the station's game.
            TracingTests.Trace(run, "circle");
            TracingTests.Trace(run, "ellipse");
            run.Do("wait 10");
            run.Do("click ClosePopup(true)");
            run.Do("wait 9");
            var lockControl = Object.FindObjectsOfType<LockAnimationController>().Single(l => l.stationNo == 6);
            // After the win, the lock on station 6 is open and touch input on the map is off while
            // it plays out.
            Assert.True(lockControl.opened);
            Assert.False(Object.FindObjectOfType<Lean.Touch.LeanTouch>().enabled);
            run.Do("wait 8");
            // After the wait the map has moved on to station 7 and shows its pop-up.
            Assert.Equal(7, Object.FindObjectOfType<PathMapLogic>().curStationNo);
            Assert.Contains("contentName [Text] \"Letter song\"", Player.Show());
            run.Do("click PlayPopUp/holder/ClosePopup");
            // Closing the pop-up turns touch input back on.
            Assert.True(Object.FindObjectOfType<Lean.Touch.LeanTouch>().enabled);
            run.AssertClean();
        }
    }
}
