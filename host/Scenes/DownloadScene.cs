/*
 * Builds the downloads screen: a main camera, a canvas holding DownloadsScene_Logic and a scroll
 * view whose content has a ready-for-offline section, a to-download grid and a load-more button.
 * DownloadTile builds the tile prefab used for both reading directions; it starts with the small
 * play and download buttons shown and the big play button, delete button, status, lock and
 * progress bar hidden. A back button and the media player close the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildDownloadScene()
        {
            var camera = Add<Camera>("Main Camera");
            // The MainCamera tag is what Camera.main looks up.
            camera.tag = "MainCamera";
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<DownloadsScene_Logic>("DownloadsScene_Logic", canvas);
            var body = Add<ScrollRect>("Body", canvas);
            // The same content object becomes both the scroll view's content and the logic's
            // scrollContent.
            logic.scrollContent = body.content = Add<RectTransform>("ScrollContent", body);

            // The ready-for-offline section, shown once something is downloaded.
            logic.readyContent_Holder = Add<RectTransform>("ReadyHolder", logic.scrollContent);
            logic.readyContent_Holder.gameObject.AddComponent<LayoutElement>();
            logic.readyText = Label("readyText", logic.readyContent_Holder, "Ready to watch offline");
            logic.readyContent = Add<GridLayoutGroup>("ReadyContent", logic.readyContent_Holder).GetComponent<RectTransform>();
            // The ready holder is the only object in the list the logic toggles for offline
            // content.
            logic.readyOffline_Gameobjects = new[] { logic.readyContent_Holder.gameObject };

            logic.toDownloadText = Label("toDownloadText", logic.scrollContent, "To download");
            logic.toDownloadContent = Add<GridLayoutGroup>("ToDownloadContent", logic.scrollContent).GetComponent<RectTransform>();
            logic.loadMore_bt = Bind(logic.scrollContent, "LoadMore", logic.LoadMore).gameObject;
            // One prefab asset serves both the left-to-right and the right-to-left tile.
            logic.downloadElement = logic.rtl_downloadElement = Player.AsAsset(DownloadTile);
            BackNavigation(canvas, () => logic.ChangeScene("Lobby"));

            // The media player gets the scene's camera and the logic's NotPlayingMedia callback.
            BuildMediaPlayer(canvas, camera, logic.NotPlayingMedia);
            Wiring.Wire();
        }

        /// <summary>A downloads tile, laid out as one not downloaded yet: the small play and download buttons.</summary>
        static GameObject DownloadTile()
        {
            var tile = Add<DownloadsElement>("DownloadsElement", null, true);
            tile.image = Add<RawImage>("image", tile);
            tile.fadeImage = Add<Image>("fadeImage", tile).gameObject;
            tile.cartoonName = TileText("cartoonName", tile);
            tile.episodeName = TileText("episodeName", tile);
            tile.cartoonLengh = TileText("cartoonLengh", tile);
            // The big and small play buttons both call PlayVideo by name; only the small one
            // starts visible.
            tile.playButton_Big = TileButton(tile, tile, "PlayVideo").gameObject;
            tile.playButton_Big.AddComponent<Image>();
            tile.playButton_Big.SetActive(false);
            tile.playButton_Small = TileButton(tile, tile, "PlayVideo").gameObject;
            tile.playButton_Small.AddComponent<Image>();
            tile.downloadingButton = TileButton(tile, tile, "DownloadMedia").gameObject;
            tile.downloadingButton.AddComponent<Image>();
            tile.iconImage = TileButton(tile, tile, "ShowDownloading").gameObject;
            tile.iconImage.AddComponent<Image>();
            tile.deleteButton = TileButton(tile, tile, "DeleteMedia").gameObject;
            // Delete, status and lock start hidden, as for a tile not yet downloaded.
            tile.deleteButton.SetActive(false);
            tile.status = Add<RectTransform>("status", tile).gameObject;
            tile.status.SetActive(false);
            tile.lockObject = Add<RectTransform>("lockObject", tile).gameObject;
            tile.lockObject.SetActive(false);
            tile.downloadedBar_holder = Add<RectTransform>("downloadedBar_holder", tile).gameObject;
            tile.downloadedBar = Add<RectTransform>("downloadedBar", tile.downloadedBar_holder.transform);
            // The progress bar starts 200 wide and 10 high inside its holder, which is hidden
            // until a download shows it.
            tile.downloadedBar.sizeDelta = new Vector2(200, 10);
            tile.downloadedStatus = Label("downloadedStatus", tile.downloadedBar_holder.transform);
            tile.downloadedBar_holder.SetActive(false);
            Wiring.Wire(tile.gameObject);
            return tile.gameObject;
        }
    }
}
