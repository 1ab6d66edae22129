/*
 * Checks the avatar chooser reached from the Lobby. A chosen avatar is written both to the
 * StubServer account and to ChildData; with the server down, the child keeps its avatar and the
 * choice stays open.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CharacterZoneTests
    {
        /// <summary>Started with the saved log-in, the child chosen, then the avatars opened from the Lobby.</summary>
        static GameRun InCharacterZone()
        {
            // Starts from the saved log-in that StartTests.SavedLogIn prepares, with ten game
            // seconds for it to reach the Lobby.
            var run = StartTests.SavedLogIn(new GameRun()).Start(10);
            run.Do("click SwitchChildButton");
            run.Do("wait 6");
            // The subscribe pop-up is closed before the CharacterZone button is clicked.
            run.Do("click Close_SubscribePopUp");
            run.Do("click CharacterZone");
            run.Do("wait 3");
            return run;
        }

        [Fact]
        public void ChosenAvatarIsSavedOnTheServerAndForTheChildThenTheLobbyOpens()
        {
            using var run = InCharacterZone();
            // Mia and "A curious cat" are the details expected for the avatar shown first.
            string screen = Player.Show();
            Assert.Contains("avatar_name [Text] \"Mia\"", screen);
            Assert.Contains("description [Text] \"A curious cat\"", screen);

            // The joined output of the click and the wait must name the Lobby scene.
            Assert.Contains("scene: Lobby", run.Do("click SwitchCharacter(5)") + run.Do("wait 2"));
            Assert.Equal(5, StubServer.Get(run.Server).FindAccount("parent@example.com").children[0].avatar_id);
            Assert.Equal(5, ChildData.avatarId);
            run.AssertClean();
        }

        [Fact]
        public void AvatarChangeTheServerMissesKeepsTheAvatarAndTheChoiceOpen()
        {
            using var run = InCharacterZone();
            // The site goes down only after the zone has opened, so only the avatar change request
            // fails.
            StubServer.Get(run.Server).Down = true;
            run.Do("click SwitchCharacter(5)");
            run.Do("wait 2");
            Assert.Equal("CharacterZone", run.Scene);
            // The child keeps avatar 2, and the button stays enabled for another try.
            Assert.Equal(2, ChildData.avatarId);
            Assert.Contains("SwitchCharacter(5) [Button]", Player.Show());
            run.AssertClean();
        }
    }
}
