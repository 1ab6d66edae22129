/*
 * Builds the intro scene in code. It adds a ServerData object and a canvas that holds the
 * IntroScene component, which gets a video player, one intro clip and Boot's language asset. A
 * hidden version pop-up's text and URL button are handed to IntroScene, and a wiring pass runs
 * last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildIntroScene()
        {
            Add<ServerData>("ServerData");
            var canvas = Add<Canvas>("Canvas", null, true);
            var intro = Add<IntroScene>("IntroScene", canvas);
            intro.VideoPlayer = Add<UnityEngine.Video.VideoPlayer>("VideoPlayer", canvas);
            intro.videoUrls = new[] { "intro.mp4" };
            intro.langScrObj = Boot.Language;
            var pop = Add<RectTransform>("versionPop", canvas);
            pop.gameObject.SetActive(false);
            intro.versionPop = pop.gameObject;
            intro.versionPop_text = Label("versionPop_text", pop);
            intro.versionPop_text.gameObject.AddComponent<DescriptionAlignment>();
            var button = Bind(pop, "UpdateVersion_PopUp_GoToUrl", intro.UpdateVersion_PopUp_GoToUrl);
            intro.button_text = Label("button_text", button);
            Wiring.Wire();
        }
    }
}
