/*
 * Builds the games screen: a main camera and a canvas with GameSceneLogic, a scroll view holding
 * one button per game id that opens that game's pop-up, and a hidden level pop-up with title,
 * description, level grid, Start and close buttons. LevelPrefab builds the level cell asset with
 * its number label and three hidden star holes, and selects the level when tapped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The game ids the games screen's buttons open, as the server names them.</summary>
        static readonly string[] gameIds =
        {
            "math-puzzle", "word-puzzle", "falling-balls", "abc-trace", "123-trace", "shape", "math-count", "snow-word", "block-light",
        };

        static void BuildGamesScene()
        {
            Add<Camera>("Main Camera").tag = "MainCamera";
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<GameSceneLogic>("GameSceneLogic", canvas);
            logic.scroll = Add<ScrollRect>("scroll", canvas);
            var open = Add<RectTransform>("OpenGamePopUp", logic.scroll);
            foreach (string id in gameIds)
            {
                // Each button is named after its id and passes it to OpenGamePopUp; the foreach
                // variable is fresh per pass, so each lambda keeps its own id.
                Bind(open, id, () => logic.OpenGamePopUp(id));
            }

            // The level pop-up: title, description, the level grid and the Start button.
            var pop = Add<Image>("gamePopUp", canvas);
            logic.gamePopUp = pop.gameObject;
            logic.bodyImage = pop;
            logic.gameTitle = Label("gameTitle", pop);
            logic.gameDescription = Label("gameDescription", pop);
            logic.gameScroll = Add<ScrollRect>("gameScroll", pop);
            logic.content = Add<RectTransform>("content", logic.gameScroll);
            var start = Bind(pop, "StartLevel", logic.StartLevel);
            logic.buttonImage = start.gameObject.AddComponent<Image>();
            logic.startButtonText = Label("startButtonText", start, "Start");
            Bind(pop, "CloseGamePopUp", logic.CloseGamePopUp);
            // Three subject colours handed to the logic as fixed RGB values.
            logic.englishColor = new Color(0.31f, 0.57f, 0.96f);
            logic.mathColor = new Color(1f, 0.82f, 0.26f);
            logic.lifeColor = new Color(0.41f, 0.72f, 0.24f);
            logic.level_prefab = Player.AsAsset(LevelPrefab);
            // The pop-up starts hidden and is opened by a game button.
            logic.gamePopUp.SetActive(false);
            BackNavigation(canvas, () => logic.ChangeScene("Lobby"));
            Wiring.Wire();
        }

        /// <summary>One level cell: its number, the four state overlays and three star holes; a tap selects it.</summary>
        static GameObject LevelPrefab()
        {
            var level = Add<LevelButton>("level", null, true);
            var button = level.gameObject.AddComponent<Button>();
            // The persistent listener calls SelectLevel by name, so copies of the prefab keep it.
            Player.AddPersistentListener(button.onClick, level, "SelectLevel");
            level.levelNumber = Label("levelNumber", level);
            level.starsHold = Add<RectTransform>("starsHold", level).gameObject;
            // Holes are named starHole1 to starHole3 and stored at indexes 0 to 2 under a star
            // holder that starts hidden.
            level.starsHole = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                level.starsHole[i] = Add<Image>("starHole" + (i + 1), level.starsHold.transform).gameObject;
            }
            level.starsHold.SetActive(false);
            Wiring.Wire(level.gameObject);
            return level.gameObject;
        }
    }
}
