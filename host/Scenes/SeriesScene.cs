/*
 * Builds a series page: a camera, a canvas carrying SeriesSceneLogic with its images, texts and
 * scroll body, prefab assets for rows and tiles, a back button and the media player. Wiring.Wire
 * then fills whatever is still empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildSeriesScene()
        {
            BuildSeriesPage("VideoScene");
        }

        /// <summary>A series page (or an album page, in AlbumScene): the banner, then a row of items a season; back goes to the list.</summary>
        static void BuildSeriesPage(string back)
        {
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<SeriesSceneLogic>("SeriesSceneLogic", canvas);
            logic.cam = camera;
            logic.bg = Add<Image>("bg", canvas);
            logic.tiled_bg = Add<Image>("tiled_bg", canvas);
            logic.banner_img = Add<Image>("banner_img", canvas);
            logic.loadingHolder = Add<RectTransform>("loadingHolder", canvas).gameObject;
            logic.title = Label("title", canvas);
            logic.description = Label("description", canvas);
            var body = Add<ScrollRect>("Body", canvas);
            // The scroll's content and the logic's scrollContent are one RectTransform, and
            // EndSpace starts as its only child.
            logic.scrollContent = body.content = Add<RectTransform>("ScrollContent", body);
            logic.endSpace = Add<RectTransform>("EndSpace", logic.scrollContent);
            logic.scrolBar = Add<Image>("scrolBar", body);
            logic.scrollCategory = Player.AsAsset(() => Row("ScrollCategory", null).gameObject);
            // Left-to-right and right-to-left tiles share one asset.
            logic.videoElement = logic.rtl_videoElement = Player.AsAsset(VideoTile);
            // The lambda captures back, so each page returns to the scene its caller named, here
            // VideoScene.
            Bind(canvas, "ChangeScene", () => logic.ChangeScene(back));
            BuildMediaPlayer(canvas, camera);
            Wiring.Wire();
        }
    }
}
