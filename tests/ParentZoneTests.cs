/*
 * Drives the game through its parents' zone by text commands and checks the screen dump, the stub
 * server's records and the saved settings after each step. Each test signs in from a saved log-in,
 * can seed the stub server's account before the game starts, picks the child in the Lobby and then
 * opens the zone by solving the grown-ups' sum. The helpers chain: InLobby starts the run, Open
 * passes the gate and runs a command list, and Do returns the same run so calls can nest. Every
 * test ends with AssertClean on the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ParentZoneTests
    {
        /// <summary>Started with a saved log-in, in the Lobby with its child chosen; the parents' zone is the Lobby's.</summary>
        static GameRun InLobby(string email = "parent@example.com", string password = "secret1", Action<StubServer.Site> seed = null, Action<Lang_ScriptableObject> language = null)
        {
            // The seed runs after the saved log-in is set up but before Start, so the game loads
            // the account exactly as seeded.
            var run = StartTests.SavedLogIn(new GameRun(), email, password);
            seed?.Invoke(StubServer.Get(run.Server));
            run.Start(10, language);
            return Do(run, "click SwitchChildButton", "wait 6");
        }

        /// <summary>
        /// Runs the commands in the order given and returns the same run, so calls can be nested,
        /// as in Do(Do(run, "wait 2"), commands).
        /// </summary>
        static GameRun Do(GameRun run, params string[] commands)
        {
            foreach (string c in commands) run.Do(c);
            return run;
        }

        /// <summary>Types the answer to the grown-ups' question shown, plus the given offset.</summary>
        static void Answer(GameRun run, int offset = 0)
        {
            // Reads the gate's question from the screen dump, which must match the form "a op b =
            // ?" with non-negative whole operands; if it is not on screen the match fails and
            // int.Parse throws.
            var sum = Regex.Match(run.Do("show"), @"hint_text \[Text\] ""(\d+) ([-+*]) (\d+) = \?""");
            int a = int.Parse(sum.Groups[1].Value), b = int.Parse(sum.Groups[3].Value);
            string op = sum.Groups[2].Value;
            // Computes the answer and clicks one key per character. For "7 * 3 = ?" with offset 1
            // this gives 22 and clicks OnUp/2 twice.
            foreach (char digit in ((op == "+" ? a + b : op == "-" ? a - b : a * b) + offset).ToString()) run.Do("click OnUp/" + digit);
        }

        /// <summary>The zone opened through its gate, then the commands.</summary>
        static GameRun Open(GameRun run, params string[] commands)
        {
            // The gate is answered straight after the click with no wait, and only afterwards does
            // the run wait for the zone to appear.
            run.Do("click ShowHide_ParentZone");
            Answer(run);
            return Do(Do(run, "wait 2"), commands);
        }

        /// <summary>
        /// Looks the account up by email on each call, so after an email change the new address
        /// must be passed in.
        /// </summary>
        static StubServer.Account Account(GameRun run, string email = "parent@example.com") => StubServer.Get(run.Server).FindAccount(email);

        /// <summary>
        /// Builds a record from key/value pairs taken two at a time; a later duplicate key
        /// overwrites an earlier one, and an odd count throws on the missing value.
        /// </summary>
        static Dictionary<string, string> Record(params string[] pairs)
        {
            var r = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) r[pairs[i]] = pairs[i + 1];
            return r;
        }

        [Fact]
        public void GateOpensTheZoneOnlyForTheRightAnswerAndTheCloseButtonShutsIt()
        {
            using var run = InLobby();
            // Captures the first question text so that after a wrong answer the test can check the
            // gate moved on to a different one.
            run.Do("click ShowHide_ParentZone");
            string question = Regex.Match(run.Do("show"), @"hint_text \[Text\] ""[^""]+""").Value;
            // An offset of 1 makes the answer wrong on purpose.
            Answer(run, 1);
            run.Do("wait 2");
            string screen = run.Do("show");
            Assert.Contains("Password/hint_text", screen);
            // After the wrong answer the password hint must still be shown, but not with the
            // earlier question.
            Assert.DoesNotContain(question, screen);

            Answer(run);
            // The output of the wait is joined with the dump so both are searched together.
            screen = run.Do("wait 2") + run.Do("show");
            Assert.DoesNotContain("hint_text", screen);
            Assert.Contains("MenuPage/mail [Text] \"Logged in as: parent@example.com\"", screen);

            Do(run, "click close_bt", "wait 2");
            Assert.DoesNotContain("MenuPage", run.Do("show"));
            // Besides the menu going from the screen, the controller's own side-panel flag must be
            // off.
            Assert.False(ParentZone_Controller._instance.sidePanel_isOn);
            run.AssertClean();
        }

        [Fact]
        public void KidStatisticsShowThePathTheGamesAndTheVideosTheServerRecorded()
        {
            using var run = InLobby(seed: site =>
            {
                var noa = site.FindAccount("parent@example.com").children[0];
                // Two stations carry stars, so the report expects 2 of 24 levels and a percent of
                // 8, since 2/24 is about 8.3 and is shown as 8.
                noa.stationStars[2] = 3;
                noa.stationStars[5] = 1;
                // Records built with Record become the one game and one video the statistics page
                // is expected to count.
                noa.gamesPlayed.Add(Record("game", "123-trace", "type", "path"));
                noa.videosWatched.Add(Record("id", "1", "time", "125400", "type", "game"));
            });
            Open(run, "click OpenMyKids", "wait 2", "click ViewProgress", "wait 2");
            string screen = run.Do("show");
            Assert.Contains("Statistics/kidName [Text] \"Noa\"", screen);
            Assert.Contains("LevelCompletion/percent_Text [Text] \"8\"", screen);
            Assert.Contains("LevelCompletion/levelsCompleted_Text [Text] \"2/24\"", screen);
            Assert.Contains("LevelCompletion/math/sectionLine/sectionText [Text] \"math\"", screen);
            // Only the math section is expected in the level completion list.
            Assert.DoesNotContain("LevelCompletion/english/", screen);
            Assert.Contains("Statistics/games_text [Text] \"1\"", screen);
            Assert.Contains("Statistics/videos_text [Text] \"1\"", screen);
            Assert.Contains("GameBlock(Clone)/count [Text] \"<color=grey>plays </color>1\"", screen);
            Assert.Contains("VideoBlock(Clone)/videoName [Text] \"Farm Friends|Morning on the farm\"", screen);
            Assert.Contains("VideoBlock(Clone)/time [Text] \"02:05<color=grey> out of </color>04:10\"", screen);
            run.AssertClean();
        }

        [Fact]
        public void KidStatsDeepLinkOpensOneTopicOfTheReportIntervalAfterTheGate()
        {
            using var run = InLobby(seed: site =>
            {
                var noa = site.FindAccount("parent@example.com").children[0];
                noa.stationStars[2] = 3;
                noa.gamesPlayed.Add(Record("game", "123-trace", "type", "path"));
                // The second game carries a time stamp from ten days back, so a week interval must
                // leave it out; the first has no time stamp and is still expected.
                noa.gamesPlayed.Add(Record("game", "shape", "type", "path", "recorded", DateTime.UtcNow.AddDays(-10).ToString("o")));
            });
            // Calls the deep link directly with the child's server id, the math topic and a week
            // interval; the gate still has to be answered before the report shows.
            ParentZone_Controller._instance.DeepLinking("KidStats", Account(run).children[0].id, "math", "week");
            Answer(run);
            string screen = run.Do("wait 2") + run.Do("show");
            Assert.Contains("LevelCompletion/percent_Text [Text] \"8\"", screen);
            // With one starred station the topic report expects 1/12, which again rounds down to a
            // percent of 8.
            Assert.Contains("LevelCompletion/levelsCompleted_Text [Text] \"1/12\"", screen);
            Assert.Contains("Statistics/games_text [Text] \"1\"", screen);
            // Exactly one block for the remaining game is expected, so a second copy of it would
            // fail the check.
            Assert.Single(Regex.Matches(screen, @"GameBlock\(Clone\)/gameName \[Text\] ""123-trace"""));
            Assert.DoesNotContain("shape", screen);
            run.AssertClean();
        }

        [Fact]
        public void CurriculumHelpAndContactShowTheServersTextsAndOpenTheirLinks()
        {
            using var run = Open(InLobby(), "click OpenCurriculumPage");
            Assert.Contains("curriculumText [Text] \"The learning path covers English, math and facts of life.\"", run.Do("show"));

            run.Do("click OpenHelpPage");
            string screen = run.Do("show");
            // Three FAQ elements are expected from the server's text.
            Assert.Equal(3, Regex.Matches(screen, @"FAQelement\(Clone\)/faq_text").Count);
            Assert.Contains("How do I contact you?", screen);
            // The GoTo link is expected to open the contact page under the test's own server
            // address.
            Assert.Contains("open url: " + run.Server + "media/pages/contact.html", run.Do("click GoTo"));

            run.Do("click OpenConactUsPage");
            Assert.Contains("open url: https://kidslearning-tv.example/", run.Do("click helpButton"));
            Assert.Contains("open url: mailto:support@learnhub-tv.example?subject=Support", run.Do("click Support"));
            run.AssertClean();
        }

        [Fact]
        public void HebrewZoneShowsItsPagesRightToLeftAndAKidsForm()
        {
            using var run = Open(InLobby(language: Host.Boot.Languages("hebrew")), "click OpenCurriculumPage");
            var curriculumText = ParentZone_Controller._instance.GetComponent<CurriculumText>().curriculumText;
            // In Hebrew the curriculum text is expected to be right-aligned and to end in ".life",
            // with the final period moved to the front of the last word.
            Assert.Equal(TextAnchor.UpperRight, curriculumText.alignment);
            Assert.EndsWith(".life", curriculumText.text);

            // Section 0 brings the menu back before the kid form (section 4) is opened.
            Do(run, "click ChangeSection(0)", "click OpenMyKids", "wait 2", "click ViewProgress", "wait 2", "click ChangeSection(4)", "wait 2");
            string screen = run.Do("show");
            Assert.Contains("child_name [InputField] \"Noa\"", screen);
            // The Hebrew form is expected to show the birthday as day.month.year, where the
            // English test expects "1 May 2018".
            Assert.Contains("ContentCurriculum/age [Text] \"1.5.2018\"", screen);
            run.AssertClean();
        }

        [Fact]
        public void FaqWithoutItsCacheFallsBackToTheBundledText()
        {
            using var run = InLobby();
            // Deletes the cached FAQ so the help page has to use the text that ships with the
            // game.
            File.Delete(Path.Combine(run.DataDir, "CachedLang", "FAQ.json"));
            Open(run, "click OpenHelpPage");
            string screen = run.Do("show");
            Assert.Equal(3, Regex.Matches(screen, @"FAQelement\(Clone\)/faq_text").Count);
            // With the fallback text the server's contact link must not appear.
            Assert.DoesNotContain("GoTo", screen);
            run.AssertClean();
        }

        [Fact]
        public void MyAccountShowsTheUnpaidAccountAndSavesItsChanges()
        {
            using var run = Open(InLobby(), "click OpenMyAccount", "wait 2");
            string screen = run.Do("show");
            Assert.Contains("MyAccount/subObj/Subscribe [Button]", screen);
            // An account that has not paid is expected to show the subscribe button and no info
            // block.
            Assert.DoesNotContain("MyAccount/info", screen);

            run.Do("click detailsToggle");
            screen = run.Do("show");
            Assert.Contains("detObj/fname_filed [InputField] \"Dana\"", screen);
            Assert.Contains("detObj/notifications_toggle [Toggle on]", screen);
            // Edits a first name, the downloads toggle, the email and both password fields, then
            // saves once with UpdateData.
            Do(run, "click downloads_toggle", "type fname_filed Dina", "click OpenEmailAndPass", "click EditButton(true)",
                "type email_filed dina@example.com", "type pass1_filed newpass1", "type pass2_filed newpass1", "click UpdateData", "wait 2");

            // The account is looked up by its new email, since the change must have reached the
            // stub server.
            var account = Account(run, "dina@example.com");
            Assert.Equal(("Dina", "Cohen", "newpass1"), (account.first_name, account.last_name, account.password));
            // The new email must be in UserData and in PlayerPrefs, and the downloads toggle must
            // be saved as 1.
            Assert.Equal(("dina@example.com", "dina@example.com", 1), (UserData.email, PlayerPrefs.GetString("email"), PlayerPrefs.GetInt("downloadsActive")));
            run.AssertClean();
        }

        [Fact]
        public void MyAccountRefusesMismatchedPasswordsAndATakenEmail()
        {
            using var run = Open(InLobby(), "click OpenMyAccount", "wait 2", "click detailsToggle", "click OpenEmailAndPass", "click EditButton(true)",
                "type pass1_filed newpass1", "type pass2_filed newpass2", "click UpdateData", "wait 1");
            // A password mismatch is reported in the first password field's placeholder.
            Assert.Contains("pass1_filed/Placeholder [Text] \"Passwords do not match\"", run.Do("show"));

            // The second email already belongs to another account on the stub server, so the save
            // must be refused.
            Do(run, "type email_filed nokids@example.com", "type pass1_filed newpass1", "type pass2_filed newpass1", "click UpdateData", "wait 1");
            Assert.Contains("email_filed/Placeholder [Text] \"This email is already in use\"", run.Do("show"));
            // After both refusals the stored email and password must still be the original ones.
            Assert.Equal(("parent@example.com", "secret1"), (Account(run).email, Account(run).password));
            run.AssertClean();
        }

        [Fact]
        public void AccountDeletionRequestIsMailedToTheMailStandIn()
        {
            using var run = Open(InLobby(), "click OpenMyAccount", "wait 2", "click detailsToggle", "click GoToDeleteTheAccountPopUp", "click SendMail");
            // Exactly one mail must have been sent, with one recipient.
            var mail = Assert.Single(StubServer.Get(run.Server).Mails);
            Assert.Equal(("app@mailer.example", "support@service.example"), (mail.from, Assert.Single(mail.to)));
            Assert.Contains("Subject: com.game.kids: User deletion request notification", mail.data);
            // Removing "=" followed by CRLF undoes quoted-printable soft line breaks, so the
            // sentence can be found even if the mail body wrapped it.
            Assert.Contains("USER NAME:  parent@example.com Want to quit", mail.data.Replace("=\r\n", ""));
            Assert.Contains("deleteTheAccountConformation/text [Text]", run.Do("show"));
            run.AssertClean();
        }

        [Fact]
        public void TermsPrivacyAndLearnMoreLoadFromTheServer()
        {
            using var run = Open(InLobby(), "click OpenMyAccount", "wait 2", "click TermsShow", "wait 2");
            Assert.Contains("Use of the app", run.Do("show"));
            Do(run, "click Terms_PopUp_Show(false)", "click PrivacyShow", "wait 2");
            Assert.Contains("What we share", run.Do("show"));
            Do(run, "click Privacy_PopUp_Show(false)", "click subObj/LernMore_Open", "wait 3");
            Assert.Contains("subscribeLernMore_PopUp/HideSubTerms [Button]", run.Do("show"));
            // Besides the texts on screen, the stub must have logged at least one request to the
            // servSettings path.
            Assert.Contains(StubServer.Get(run.Server).Requests, r => r.path == "servSettings");
            run.AssertClean();
        }

        [Fact]
        public void AddKidInTheZoneCreatesTheChildAndPlaysIt()
        {
            using var run = Open(InLobby(), "click OpenMyKids", "wait 2", "click AddKid", "wait 2",
                "type child_name Dan", "click OpenDatePicker", "wait 1", "click CloseDatePicker", "click girl", "click SetMathLevel/3",
                "click OpenAvatarSelection(true)", "click SetAvatarId/3", "click SetAvatar", "click DoneOnCreateChild", "wait 3");
            var dan = Account(run).children.Last();
            Assert.Equal(("Dan", "girl", 3, 2, 3), (dan.name, dan.gender, dan.math, dan.writing_reading, dan.avatar_id));
            // The date picker is closed without turning its wheels, so only the yyyy-MM-dd shape
            // of the birthday is checked.
            Assert.Matches(@"^\d{4}-\d{2}-\d{2}$", dan.birthday);
            // The new child must also become the one the game is playing.
            Assert.Equal((dan.id, "Dan"), (ChildData.childId, ChildData.childName));
            Assert.Contains("ChildPrefab(Clone)/child_name [Text] \"Dan\"", run.Do("show"));
            run.AssertClean();
        }

        [Fact]
        public void AddedKidIsBornOnTheDateTurnedOnTheWheels()
        {
            using var run = Open(InLobby(), "click OpenMyKids", "wait 2", "click AddKid", "wait 2", "type child_name Dan",
                "click OpenDatePicker", "wait 1", "drag year 0 560", "drag month 0 100", "drag day 0 675", "click CloseDatePicker",
                "click OpenAvatarSelection(true)", "click SetAvatarId/3", "click SetAvatar", "click DoneOnCreateChild", "wait 3");
            Assert.Equal(("Dan", "2019-03-12"), (Account(run).children.Last().name, Account(run).children.Last().birthday));
            run.AssertClean();
        }

        [Fact]
        public void KidsLimitRefusesAnotherKid()
        {
            using var run = Open(InLobby(seed: site =>
            {
                var parent = site.FindAccount("parent@example.com");
                // Three more children beside the existing one make four, which the form must
                // refuse to go beyond.
                foreach (string name in new[] { "Tom", "Lia", "Ben" }) site.AddChild(parent, name);
            }), "click OpenMyKids", "wait 2", "click AddKid", "wait 2");
            Assert.Contains("kidsLimit_text [Text] \"You have reached the limit of kids 4\"", run.Do("show"));
            Assert.DoesNotContain("child_name [InputField]", run.Do("show"));
            // The refusal must leave the count at four on the server as well.
            Assert.Equal(4, Account(run).children.Count);
            run.AssertClean();
        }

        [Fact]
        public void KidFormFilledFromTheServerSavesAnEditAndResetsThePath()
        {
            // One station is starred so that the path reset later has something to clear.
            using var run = InLobby(seed: site => site.FindAccount("parent@example.com").children[0].stationStars[1] = 3);
            Open(run, "click OpenMyKids", "wait 2", "click ViewProgress", "wait 2", "click ChangeSection(4)", "wait 2");
            string screen = run.Do("show");
            Assert.Contains("child_name [InputField] \"Noa\"", screen);
            Assert.Contains("ContentCurriculum/age [Text] \"1 May 2018\"", screen);
            Assert.Contains("gender/girl [Toggle on]", screen);

            Do(run, "type child_name Noam", "click SetMathLevel/3", "click DoneOnCreateChild", "wait 2");
            var noa = Account(run).children[0];
            // The rename and the math level are saved, and the birthday read from the server stays
            // in yyyy-MM-dd form.
            Assert.Equal(("Noam", 3, "2018-05-01"), (noa.name, noa.math, noa.birthday));
            // The child who is playing must pick up the new name too.
            Assert.Equal("Noam", ChildData.childName);
            Assert.Contains("Statistics/kidName [Text] \"Noam\"", run.Do("show"));

            Do(run, "click ChangeSection(4)", "wait 2", "click ShowReset_PopUp", "click ResetPath", "wait 3");
            // noa was read before the reset, so this checks the same child object the stub holds,
            // whose station stars must now be empty.
            Assert.Empty(noa.stationStars);
            // After the reset the playing child is back at station 1.
            Assert.Equal(1, ChildData.stationNo);
            Assert.Contains("Statistics/kidName", run.Do("show"));
            run.AssertClean();
        }

        [Fact]
        public void AnEditTheServerMissedLeavesTheNextAddedKidANewChild()
        {
            using var run = Open(InLobby(), "click OpenMyKids", "wait 2", "click ViewProgress", "wait 2", "click ChangeSection(4)", "wait 2");
            var site = StubServer.Get(run.Server);
            // While the stub is down, the rename cannot reach the server.
            site.Down = true;
            Do(run, "type child_name Noam", "click DoneOnCreateChild", "wait 2");
            site.Down = false;
            // Once the server is back up, a new child is added through the zone.
            Do(run, "wait 2", "click ChangeSection(0)", "click OpenMyKids", "wait 2", "click AddKid", "wait 2", "type child_name Dan",
                "click OpenDatePicker", "wait 1", "click CloseDatePicker", "click OpenAvatarSelection(true)", "click SetAvatarId/3",
                "click SetAvatar", "click DoneOnCreateChild", "wait 3");
            // The existing child keeps the old name and the new one is added after it, so the
            // missed edit neither renamed it nor took the new child's place.
            Assert.Equal(new[] { "Noa", "Dan" }, Account(run).children.Select(c => c.name));
            run.AssertClean();
        }

        [Fact]
        public void DeletingThePlayingKidPlaysTheNextOne()
        {
            // The seed adds a second child; deleting in edit mode removes the child who is
            // playing.
            using var run = Open(InLobby(seed: site => site.AddChild(site.FindAccount("parent@example.com"), "Tom")),
                "click OpenMyKids", "wait 2", "click ActivateEditMode", "click DeleteChild", "wait 2");
            var tom = Assert.Single(Account(run).children);
            // The remaining child becomes the playing one, and only one child card is left on
            // screen.
            Assert.Equal((tom.id, "Tom"), (ChildData.childId, ChildData.childName));
            string screen = run.Do("show");
            Assert.Single(Regex.Matches(screen, @"ChildPrefab\(Clone\)/child_name"));
            Assert.Contains("child_name [Text] \"Tom\"", screen);
            run.AssertClean();
        }

        [Fact]
        public void GuestSignsUpInTheZoneAndLogOutClearsTheSavedLogIn()
        {
            // Signs in with a guest account seeded with one child of its own.
            using var run = InLobby("solrevex_7@guest.example", "guest1", site => site.AddChild(site.AddAccount("solrevex_7@guest.example", "guest1"), "Kid"));
            Open(run);
            // A guest's zone menu is expected to show the sign-up welcome in place of the
            // logged-in email.
            Assert.Contains("MenuPage/OpenSignUp [Text] \"Welcome to the parents' zone\\n<color=#0781BD>Sign up</color>\"", run.Do("show"));
            Do(run, "click OpenSignUp", "wait 2", "type email_field ana@example.com", "type pass_field abc123",
                "type fName_field Ana", "type lName_field Levi", "click SignIn_Action", "wait 3");
            Assert.Contains("MenuPage/mail [Text] \"Logged in as: ana@example.com\"", run.Do("show"));
            Assert.Equal(("Ana", "abc123"), (Account(run, "ana@example.com").first_name, Account(run, "ana@example.com").password));

            // Logging out must send the game to the LogIn scene, zero the user id, blank the saved
            // email and drop the devices on the new account.
            Do(run, "click LogOut", "wait 4");
            Assert.Equal(("LogIn", 0, ""), (run.Scene, UserData.userId, PlayerPrefs.GetString("email")));
            Assert.Empty(Account(run, "ana@example.com").devices);

            // Static state is restored and the game started again, so the LogIn scene here shows
            // the saved log-in was cleared.
            Statics.Restore();
            run.Start(8);
            Assert.Equal("LogIn", run.Scene);
            run.AssertClean();
        }

        [Fact]
        public void GuestLogsInInTheZoneAfterAWrongPasswordIsRefused()
        {
            using var run = InLobby("solrevex_7@guest.example", "guest1", site => site.AddChild(site.AddAccount("solrevex_7@guest.example", "guest1"), "Kid"));
            // Tries a wrong password for an existing account first.
            Open(run, "click OpenLogIn", "wait 2", "type email_field parent@example.com", "type pass_field wrong1", "click LogIn_Action", "wait 2");
            Assert.Contains("LogIn/email_field/Placeholder [Text] \"Wrong email or password\"", run.Do("show"));
            // The refused log-in must leave the guest signed in.
            Assert.Equal("solrevex_7@guest.example", UserData.email);

            // With remember-me on, the right password must switch to that account, select its
            // child and save the email and password to PlayerPrefs.
            Do(run, "type email_field parent@example.com", "type pass_field secret1", "click loginRememberMe", "click LogIn_Action", "wait 3");
            Assert.Contains("MenuPage/mail [Text] \"Logged in as: parent@example.com\"", run.Do("show"));
            Assert.Equal(("Noa", "parent@example.com", "secret1"), (ChildData.childName, PlayerPrefs.GetString("email"), PlayerPrefs.GetString("pass")));
            run.AssertClean();
        }
    }
}
