using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AccountsTests
    {
        /// <summary>
        /// Runs the commands in order on the one run and returns that same run, so a test can start
        /// and script it in a single using expression; each command's text output is dropped.
        /// </summary>
        static GameRun Do(GameRun run, params string[] commands)
        {
            foreach (string c in commands) run.Do(c);
            return run;
        }

        /// <summary>
        /// Starts a fresh run for five game seconds, opens the log-in form and submits it. The
        /// remember-me toggle is clicked only when asked, always before LogIn. The closing
        /// three-second wait gives the reply time to land before the caller checks the scene.
        /// </summary>
        static GameRun LogIn(string email, string password, bool rememberMe = false)
        {
            var run = new GameRun().Start(5);
            Do(run, "click ShowLogIn", "type loginUsername_Field " + email,
                "type loginPass_Field " + password);
            if (rememberMe) run.Do("click loginRememberMe");
            run.Do("click LogIn");
            run.Do("wait 3");
            return run;
        }

        [Fact]
        public void SignUpRegistersLogsInCreatesTheFirstChildThenLobby()
        {
            // Covers the whole sign-up path: the parent form, then the child form with birth year
            // and month, the girl toggle, math level 3 and the next step, then CreateChild. Each
            // wait lets a server reply land before the next form is used.
            using var run = Do(new GameRun().Start(5),
                "type fNameField Ana", "type lNameField Levi", "type mailField ana@example.com",
                "type passField abc123", "click Registration", "wait 2",
                "type childName Maya", "type yearFiled 2019", "type monthFiled 4", "click ToggleGirl",
                "click SetMathLevel/3", "click MoveSetp_Right", "click ToggleClick", "wait 2",
                "click CreateChild", "wait 4");

            Assert.Equal("Lobby", run.Scene);
            var account = StubServer.Get(run.Server).FindAccount("ana@example.com");
            Assert.Equal("abc123", account.password);
            // Exactly one device is recorded for the new account.
            Assert.Single(account.devices);
            var child = Assert.Single(account.children);
            // The stored child carries the form's choices: year 2019 and month 4 are saved as the
            // birthday 2019-04-01, and SetMathLevel/3 is saved as math 3. The test expects life 2
            // and avatar 1, although no step here chooses them.
            Assert.Equal(("Maya", "girl", "2019-04-01", 3, 2, 1),
                (child.name, child.gender, child.birthday, child.math, child.life, child.avatar_id));
            // The logged-in state must hold the server's own ids, so the static child and parent
            // ids have to match the records found above.
            Assert.Equal(("Maya", child.id, account.id), (ChildData.childName, ChildData.childId, UserData.userId));
            run.AssertClean();
        }

        [Fact]
        public void SignUpGoesOnWithTheLifeSubjectAlone()
        {
            // Same form as the first test, but englishToggle and mathToggle are clicked, leaving
            // life as the only subject in play.
            using var run = Do(new GameRun().Start(5),
                "type fNameField Ana", "type lNameField Levi", "type mailField ana@example.com",
                "type passField abc123", "click Registration", "wait 2",
                "type childName Maya", "type yearFiled 2019", "type monthFiled 4", "click englishToggle", "click mathToggle");
            // With life still on, the next-step button is enabled; the trailing newline keeps the
            // match from also hitting the disabled form.
            Assert.Contains("MoveSetp_Right [Button]\n", run.Do("show"));
            run.Do("click lifeToggle");
            // Clicking life as well leaves no subject, and the button turns disabled.
            Assert.Contains("MoveSetp_Right [Button disabled]", run.Do("show"));
            run.AssertClean();
        }

        [Fact]
        public void SignUpRefusesABadEmailATakenEmailAndAWeakPassword()
        {
            // ana@example has nothing after its domain name and is reported in the mail field's
            // placeholder.
            using var run = Do(new GameRun().Start(5), "type fNameField Ana", "type lNameField Levi",
                "type mailField ana@example", "type passField abc123", "click Registration", "wait 1");
            Assert.Contains("mailField/Placeholder [Text] \"Invalid email\"", run.Do("show"));

            Do(run, "type mailField parent@example.com", "type passField abc123", "click Registration", "wait 1");
            Assert.Contains("mailField/Placeholder [Text] \"This email is already in use\"", run.Do("show"));

            // A three-character password falls under the six-character minimum that the message
            // names.
            Do(run, "type mailField ana@example.com", "type passField abc", "click Registration", "wait 1");
            string screen = run.Do("show");
            Assert.Contains("passField/Placeholder [Text] \"The password needs at least 6 characters\"", screen);
            // The form stays usable after each refusal and no account is created, so the run never
            // leaves LogIn.
            Assert.Contains("Registration [Button]", screen);
            Assert.Null(StubServer.Get(run.Server).FindAccount("ana@example.com"));
            Assert.Equal("LogIn", run.Scene);
            run.AssertClean();
        }

        [Fact]
        public void LogInWithRememberMeIsSavedAndTheNextStartLogsInByItself()
        {
            // Remember-me stores the flag and the email in PlayerPrefs, which the second start
            // inside this same run reads back.
            using var run = LogIn("parent@example.com", "secret1", rememberMe: true);
            Assert.Equal("Lobby", run.Scene);
            Assert.Equal(("Noa", 1, "parent@example.com"),
                (ChildData.childName, PlayerPrefs.GetInt("rememberMe"), PlayerPrefs.GetString("email")));

            // Restore resets the game's static fields, UserData and ChildData included. The Lobby
            // and child name seen after the second Start therefore come from what was saved, not
            // from the first log-in's memory.
            Statics.Restore();
            // The game starts again with no clicks at all, and eight game seconds are given for
            // the saved log-in to finish.
            run.Start(8);
            Assert.Equal("Lobby", run.Scene);
            Assert.Equal(("Noa", "parent@example.com"), (ChildData.childName, UserData.email));
            run.AssertClean();
        }

        [Fact]
        public void LogInRefusesAWrongPasswordAndABlockedUser()
        {
            // A wrong password leaves neither a user id nor a remember-me flag behind.
            using var run = LogIn("parent@example.com", "wrong1");
            Assert.Contains("loginUsername_Field/Placeholder [Text] \"Wrong email or password\"", run.Do("show"));
            Assert.Equal(("LogIn", 0, 0), (run.Scene, UserData.userId, PlayerPrefs.GetInt("rememberMe")));

            // The blocked account's refusal comes back as the server's own text in
            // serverMessage_text, not in a field placeholder as the errors above do.
            Do(run, "type loginUsername_Field blocked@example.com", "type loginPass_Field secret4",
                "click LogIn", "wait 1");
            Assert.Contains("serverMessage_text [Text] \"This account is blocked. Please contact us.\"",
                run.Do("show"));
            Assert.Equal("LogIn", run.Scene);
            run.AssertClean();
        }

        [Fact]
        public void FullDeviceListOpensThePopUpAndDisconnectingADeviceLetsTheLogInThrough()
        {
            using var run = LogIn("full@example.com", "secret3");
            var account = StubServer.Get(run.Server).FindAccount("full@example.com");
            Assert.Contains("Device(Clone)/deviceName [Text] \"Tablet\"", run.Do("show"));
            Assert.Equal("LogIn", run.Scene);

            // Disconnecting removes the device from the site's account at once, and closing the
            // pop-up clears the list shown on screen.
            Do(run, "click DisconnectDevice", "click DevicesLimit_PopUp_Show");
            Assert.Empty(account.devices);
            Assert.DoesNotContain("Tablet", run.Do("show"));

            // The same log-in now goes through, and the one recorded device is this run's own,
            // matched by the deviceUniqueId kept in PlayerPrefs.
            Do(run, "type loginUsername_Field full@example.com", "type loginPass_Field secret3",
                "click LogIn", "wait 3");
            Assert.Equal(("Lobby", "Omer"), (run.Scene, ChildData.childName));
            Assert.Equal(PlayerPrefs.GetString("deviceUniqueId"), Assert.Single(account.devices).udid);
            run.AssertClean();
        }

        [Fact]
        public void PasswordResetAnswersALinkForAKnownEmailAndTheServersMessageForAnUnknownOne()
        {
            // Reset flow: the switch needs a second before the mail field takes input, and a known
            // email gets the link text.
            using var run = Do(new GameRun().Start(5), "click ShowLogIn", "click SwitchToReset", "wait 1",
                "type mail_field parent@example.com", "click SendMail");
            Assert.Contains("resetPassword_text [Text] \"We sent you a link to reset your password\"", run.Do("show"));

            // The pop-up is hidden and reopened so that the second answer cannot be read from the
            // first one's text.
            Do(run, "click ResetPassword_PopUp_Hide", "click SwitchToReset", "wait 1",
                "type mail_field nobody@example.com", "click SendMail");
            Assert.Contains("resetPassword_text [Text] \"No user with this email\"", run.Do("show"));
            // Both attempts reach the server, so the unknown email's message is the server's reply
            // rather than a client-side check.
            Assert.Equal(2, StubServer.Get(run.Server).Requests.Count(r => r.path == "resetPassword"));
            run.AssertClean();
        }

        [Fact]
        public void SocialSignInBehindTheGrownUpGateIsCancelledAndStaysOnLogIn()
        {
            // Facebook sign-in sits behind a grown-up gate that shows a sum such as "7 * 3 = ?".
            // The regex reads both numbers and the operator.
            using var run = Do(new GameRun().Start(5), "click FaceBookSign");
            var sum = Regex.Match(run.Do("show"), @"hint_text \[Text\] ""(\d+) ([-+*]) (\d+) = \?""");
            int a = int.Parse(sum.Groups[1].Value), b = int.Parse(sum.Groups[3].Value);
            string op = sum.Groups[2].Value;
            // The answer is worked out as the gate asks: for example, 7 * 3 gives "21", which is
            // then typed digit by digit as OnUp/2 and OnUp/1.
            string answer = (op == "+" ? a + b : op == "-" ? a - b : a * b).ToString();
            foreach (char digit in answer) run.Do("click OnUp/" + digit);

            // The gate let the sign-up through: its form waits for a sign-in that answers nothing.
            Assert.Contains("mailField [InputField disabled]", run.Do("show"));
            // Passing the gate starts nothing with the server: there is no user id, the scene is
            // still LogIn, and no request path begins with facebook.
            Assert.Equal(("LogIn", 0), (run.Scene, UserData.userId));
            Assert.DoesNotContain(StubServer.Get(run.Server).Requests, r => r.path.StartsWith("facebook"));
            run.AssertClean();
        }
    }
}
