/*
 * Checks where start-up ends: without a saved log-in, with a saved one the stub server accepts or
 * refuses, past an expiry date, and when the run is built with false. SavedLogIn is shared with
 * other test files. It must run before Start, because it writes the remembered log-in that
 * start-up reads.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>A remember-me log-in saved the game's own way, as a log-in with "remember me" leaves it.</summary>
        public static GameRun SavedLogIn(GameRun run, string email = "parent@example.com", string password = "secret1")
        {
            UserData.email = email;
            UserData.pass = password;
            UserData.rememberMe = 1;
            // The static fields set above are written out through the singleton's save, as a real
            // remember-me log-in would leave them.
            UserData.Instance.SaveUserOnDrive();
            return run;
        }

        [Fact]
        public void WithoutSavedLogInStartReachesLogIn()
        {
            using var run = new GameRun().Start(8);
            Assert.Equal("LogIn", run.Scene);
            run.AssertClean();
        }

        [Fact]
        public void SavedLogInReachesLobbyWithTheServersChild()
        {
            using var run = SavedLogIn(new GameRun()).Start(10);
            Assert.Equal("Lobby", run.Scene);
            var site = StubServer.Get(run.Server);
            var account = site.FindAccount("parent@example.com");
            // The ids the game stored must be the ids of the stub server's account and of its
            // first child.
            Assert.Equal(account.id, UserData.userId);
            Assert.Equal(account.children[0].id, ChildData.childId);
            Assert.Equal("Noa", ChildData.childName);
            Assert.Contains("childName [Text] \"Noa\"", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void SavedLogInWithRefusedPasswordEndsInLogIn()
        {
            using var run = SavedLogIn(new GameRun(), password: "wrong").Start(10);
            Assert.Equal("LogIn", run.Scene);
            // A refused password leaves the user id at 0.
            Assert.Equal(0, UserData.userId);
            run.AssertClean();
        }

        [Fact]
        public void PassedExpiryDateStopsStartUpAtTheExpirationPopUp()
        {
            // The callback sets an expiry date already passed, so start-up must halt at
            // Initialization without ever sending a login request.
            using var run = SavedLogIn(new GameRun()).Start(10, l => { l.hasExpiration_date = true; l.expiration_date = "01-01-2020"; });
            Assert.Equal("Initialization", run.Scene);
            Assert.Contains("This version has expired.", Player.Show());
            Assert.DoesNotContain(StubServer.Get(run.Server).Requests, r => r.path == "login");
            run.AssertClean();
        }

        [Fact]
        public void WithTheServerDownStartUpUsesCachedConfigAndBundledTexts()
        {
            using var run = SavedLogIn(new GameRun(false));
            string bundled = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "config.json"));
            // The cached copy differs from the bundled file only in its downloadLimit, 5 changed
            // to 7, so reading 7 proves the cache was used.
            File.WriteAllText(Path.Combine(run.DataDir, "configs.json"), bundled.Replace("\"downloadLimit\":5", "\"downloadLimit\":7"));
            run.Start(10);
            Assert.Equal(7, MainConfig.Instance.downloadLimit);
            // This text comes from the bundled texts.
            Assert.Equal("Videos", TextsHolder._instance.GetTextForKey("lobby_vod"));
            Assert.Equal("Lobby", run.Scene);
            // With no cached texts either, the bundled texts stay in place.
            run.AssertClean();
        }
    }
}
