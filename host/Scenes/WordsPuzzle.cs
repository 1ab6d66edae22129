/*
 * Builds the word puzzle: a canvas with WordsPuzzleLogic, its grid and block parents, and hint and
 * audio buttons. A separate WordsPuzzleUI has a button that goes to GamesScene. Prefab assets are
 * built for grid slots and blocks before the rest is wired.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildWordsPuzzle()
        {
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<WordsPuzzleLogic>("WordsPuzzleLogic", canvas);
            logic.canvas = (RectTransform)canvas.transform;
            logic.gridParent = Row("gridParent", canvas, new Vector2(0, 250), new Vector2(1400, 250));
            logic.blockParent = Add<RectTransform>("blockParent", canvas);
            logic.blockParent.sizeDelta = new Vector2(1400, 400);
            logic.spawnPos = Add<RectTransform>("spawnPos", canvas);
            // Ten scale steps: 1 for the first five, then 0.9 down to 0.5 in steps of 0.1.
            logic.scaleFitter = new[] { 1f, 1f, 1f, 1f, 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f };
            logic.gridColor1 = new Color(0.31f, 0.57f, 0.96f);
            logic.gridColor2 = new Color(0.07f, 0.16f, 0.56f);
            logic.hintText = Label("hintText", canvas);
            // The ShowHint button itself carries the Image that becomes hintImg.
            logic.hintImg = Bind(canvas, "ShowHint", logic.ShowHint).gameObject.AddComponent<Image>();
            logic.song_bt = Bind(canvas, "PlayAudio", logic.PlayAudio).gameObject;
            logic.animalImage = Add<Image>("animalImage", canvas);
            logic.popUpAnim = Add<Animator>("final", canvas);
            var ui = Add<WordsPuzzleUI>("WordsPuzzleUI", canvas);
            Bind(ui, "ChangeScene", () => ui.ChangeScene("GamesScene"));
            logic.gridElement = Player.AsAsset(() =>
            {
                var grid = Add<WordGridElement>("wordGridElement", null, true);
                ((RectTransform)grid.transform).sizeDelta = new Vector2(200, 200);
                // Wire runs on the slot first, so fields left unset here, such as valueText, exist
                // before they are used below.
                Wiring.Wire(grid.gameObject);
                // An empty slot hides its letter until it is placed or hinted.
                grid.valueText.color = new Color(1, 1, 1, 0);
                grid.filledRectColor = Color.white;
                return grid.gameObject;
            });
            logic.mathBlock = Prefab<WordBlock>("wordBlock");
            GameParts(canvas);
            // Wire runs last, so only the fields left empty above are filled.
            Wiring.Wire();
        }
    }
}
