/*
 * Tests the download scene by driving a game run through scripted click and wait steps. Each test
 * then checks three things: the screen text, the files saved in the run's data folder, and the
 * stub server's account state. Tests start either from the lobby or from Downloaded, which also
 * downloads the first item. SavedList reads the downloads list the game writes to disk, and one
 * test rewrites that file before a restart. Every test ends with run.AssertClean and disposes its
 * run through using.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DownloadsTests
    {
        /// <summary>
        /// Parses only the first line of downloads.json, so the list is expected to be saved as one
        /// JSON line; the expiry test writes it back the same way, followed by a newline.
        /// </summary>
        static LocalDownloadsJSON SavedList(GameRun run)
        {
            return JsonUtility.FromJson<LocalDownloadsJSON>(File.ReadAllLines(Path.Combine(run.DataDir, "downloads.json"))[0]);
        }

        /// <summary>In DownloadScene, the first item downloaded ("Morning on the farm", id 1).</summary>
        static GameRun Downloaded()
        {
            var run = MediaTests.InLobby();
            MediaTests.Go(run, "click DownloadScene", "wait 2", "click DownloadMedia", "wait 4");
            return run;
        }

        [Fact]
        public void DownloadedItemsAreListedReadyKeptAcrossAQuitAndPlayOffline()
        {
            using var run = MediaTests.InLobby();
            MediaTests.Go(run, "click DownloadScene", "wait 2", "click DownloadMedia", "wait 3");
            string screen = Player.Show();
            Assert.Contains("ReadyHolder/readyText [Text] \"Ready to watch offline\"", screen);
            Assert.Contains("ReadyContent/DownloadsElement(Clone)/episodeName [Text] \"Morning on the farm\"", screen);
            // The saved file must match MediaBytes for the hd path byte for byte, all MediaLength
            // (2000000) of them, because the stub builds the same bytes from the same path every
            // time.
            Assert.Equal(StubServer.Site.MediaBytes("media/videos/1_hd.mp4"), File.ReadAllBytes(Path.Combine(run.DataDir, "video1.mp4")));
            var account = StubServer.Get(run.Server).FindAccount("parent@example.com");
            // The server side must show exactly one download on the account and one downloaded
            // video on its first child, both with id "1".
            Assert.Equal("1", Assert.Single(account.downloads)["video_id"]);
            Assert.Equal("1", Assert.Single(account.children[0].videosDownloaded)["id"]);
            // A second item is downloaded before the restart, so two completed entries are
            // expected afterwards.
            MediaTests.Go(run, "click DownloadMedia[2]", "wait 4");

            run.Restart();
            // After Restart, both saved entries must be completed and have offlineAvailable equal
            // to 48.
            Assert.Equal(2, SavedList(run).downloads.Count(saved => saved.completed && saved.offlineAvailable == 48));
            MediaTests.Go(run, "click SwitchChildButton", "wait 6", "click DownloadScene", "wait 2");
            screen = Player.Show();
            Assert.Contains("ReadyContent/DownloadsElement(Clone)/episodeName [Text] \"Morning on the farm\"", screen);
            Assert.Contains("ReadyContent/DownloadsElement(Clone)/episodeName [Text] \"The letter A\"", screen);

            // Stopping the stub server closes its listener. The video must still play from its
            // local file URL, and the no-internet popup must stay hidden.
            StubServer.Stop(run.Server);
            MediaTests.Go(run, "click \"ReadyContent/DownloadsElement(Clone)/PlayVideo\"", "wait 2");
            Assert.Equal("file://" + run.DataDir + "/video1.mp4", MediaTests.Media.MediaPath.Path);
            Assert.True(MediaTests.Media.Control.IsPlaying());
            Assert.False(AlertsSingleton._instance.noInternetVideo_PopUp.activeSelf);

            // Entered with the server down, the player keeps its limit and the video plays on.
            MediaTests.Go(run, "click CloseVideoPlayer", "click ChangeScene", "wait 3", "click DownloadScene", "wait 3");
            MediaTests.Go(run, "click \"ReadyContent/DownloadsElement(Clone)/PlayVideo\"", "wait 2");
            Assert.True(MediaTests.Media.Control.IsPlaying());
            run.AssertClean();
        }

        [Fact]
        public void DeleteRemovesTheDownloadAndItsFile()
        {
            using var run = Downloaded();
            // Deleting asks for confirmation first. Only the popup's delete button removes the
            // video file, its thumbnail file and the list entry.
            MediaTests.Go(run, "click DeleteMedia");
            Assert.Contains("deleteMedia_PopUp/text [Text] \"Delete this download?\"", Player.Show());
            MediaTests.Go(run, "click DeleteMedia_PopUp_Delete");
            Assert.False(File.Exists(Path.Combine(run.DataDir, "video1.mp4")));
            Assert.False(File.Exists(Path.Combine(run.DataDir, "thumbnail1")));
            Assert.Empty(DownloadsSingleton._instance.localDownloads.downloads);
            Assert.DoesNotContain("Ready to watch offline", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void PastItsExpiryADownloadIsRemovedAtTheNextStart()
        {
            using var run = Downloaded();
            run.Do("quit");
            var list = SavedList(run);
            // Backdates the first entry's download time by one minute, written in round-trip ("O")
            // format with the invariant culture. The next start is expected to treat that entry as
            // past its expiry.
            list.downloads[0].downloadDate = System.DateTime.Now.AddMinutes(-1).ToString("O", System.Globalization.CultureInfo.InvariantCulture);
            File.WriteAllText(Path.Combine(run.DataDir, "downloads.json"), JsonUtility.ToJson(list) + "\n");

            Statics.Restore();
            run.Start(10);
            Assert.False(File.Exists(Path.Combine(run.DataDir, "video1.mp4")));
            MediaTests.Go(run, "click DownloadScene", "wait 2");
            Assert.Empty(DownloadsSingleton._instance.localDownloads.downloads);
            Assert.DoesNotContain("Ready to watch offline", Player.Show());
            run.AssertClean();
        }

        [Fact]
        public void AFailedDownloadShowsItsAlertAndIsDroppedWhenDismissed()
        {
            using var run = MediaTests.InLobby();
            // The fifth download button is expected to fail at once, leaving a single list entry
            // flagged as an error.
            MediaTests.Go(run, "click DownloadScene", "wait 2", "click DownloadMedia[5]");
            string screen = Player.Show();
            Assert.Contains("AlertsSingleton/alertText [Text] \"Downloading The letter B Download failed\"", screen);
            Assert.Contains("tryAgainButton [Text] \"Try again\"", screen);
            Assert.True(DownloadsSingleton._instance.localDownloads.downloads.Single().error);

            // Trying again brings back the same failure alert. After three more seconds the entry
            // is gone and no video5.mp4 is left on disk.
            MediaTests.Go(run, "click tryAgainButton", "wait 1");
            Assert.Contains("\"Downloading The letter B Download failed\"", Player.Show());
            MediaTests.Go(run, "wait 3");
            Assert.Empty(DownloadsSingleton._instance.localDownloads.downloads);
            Assert.False(File.Exists(Path.Combine(run.DataDir, "video5.mp4")));
            run.AssertClean();
        }

        [Fact]
        public void PastTheConfigsDiskLimitTheLimitPopUpShows()
        {
            using var run = Downloaded();
            // The first extra download stays within the limit. The second shows the limit text,
            // and three video files are then on disk, counting the one from Downloaded.
            MediaTests.Go(run, "click DownloadMedia", "wait 4");
            Assert.False(AlertsSingleton._instance.limitExceeded_PopUp.activeSelf);
            MediaTests.Go(run, "click DownloadMedia", "wait 4");
            Assert.Contains("limitText [Text] \"Download limit reached 5 Size\"", Player.Show());
            Assert.Equal(3, Directory.GetFiles(run.DataDir, "video*.mp4").Length);
            run.AssertClean();
        }
    }
}
