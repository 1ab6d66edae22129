using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMathPuzzle()
        {
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<MathPuzzleLogic>("MathPuzzleLogic", canvas);
            logic.canvas = (RectTransform)canvas.transform;
            logic.canvas.sizeDelta = new Vector2(1920, 1080);
            logic.gridParent = Row("gridParent", canvas, new Vector2(0, 250), new Vector2(1400, 250));
            logic.blockParent = Add<RectTransform>("blockParent", canvas);
            logic.gridColor1 = new Color(1f, 0.82f, 0.26f);
            logic.gridColor2 = new Color(0.96f, 0.51f, 0.15f);
            logic.hintText = Label("hintText", canvas);
            logic.hintImg = Bind(canvas, "ShowHint", logic.ShowHint).gameObject.AddComponent<Image>();
            logic.popUpAnim = Add<Animator>("final", canvas);
            var ui = Add<MathPuzzleUI>("MathPuzzleUI", canvas);
            Bind(ui, "ChangeScene", () => ui.ChangeScene("GamesScene"));
            logic.gridElement = Player.AsAsset(() =>
            {
                var grid = Add<GridElement>("gridElement", null, true);
                ((RectTransform)grid.transform).sizeDelta = new Vector2(200, 200);
                // The slot's group fades its value in (placed or hinted) and starts faded out.
                grid.canvasGroup = grid.gameObject.AddComponent<CanvasGroup>();
                grid.canvasGroup.alpha = 0;
                Wiring.Wire(grid.gameObject);
                return grid.gameObject;
            });
            logic.mathBlock = Prefab<MathBlock>("mathBlock");
            GameParts(canvas);
            Wiring.Wire();
        }

        /// <summary>The parts every mini-game scene holds: score, progress balls and sound channels.</summary>
        static void GameParts(Component canvas)
        {
            Add<TaskScoreLogic>("TaskScoreLogic", canvas);
            // Each child of the bar is one task ball, so its star and end marks sit beside it.
            var bar = Add<ProgressBar>("ProgressBar", canvas);
            bar.taskBallPrefab = Prefab<TaskBall>("taskBall");
            bar.star = Add<RectTransform>("star", canvas);
            bar.startPos = Add<RectTransform>("startPos", canvas);
            bar.endPos = Add<RectTransform>("endPos", canvas);
            Add<SoundManager>("SoundManager", canvas);
        }

        /// <summary>A prefab of one script, its empty fields wired as the scene loader would.</summary>
        static GameObject Prefab<T>(string name) where T : Component
        {
            return Player.AsAsset(() =>
            {
                var part = Add<T>(name, null, true);
                Wiring.Wire(part.gameObject);
                return part.gameObject;
            });
        }

        /// <summary>A row whose horizontal layout group places its children side by side.</summary>
        static RectTransform Row(string name, Component parent, Vector2 position, Vector2 size)
        {
            var row = Add<HorizontalLayoutGroup>(name, parent, true);
            row.spacing = 20;
            row.childAlignment = TextAnchor.MiddleCenter;
            var rect = (RectTransform)row.transform;
            rect.localPosition = position;
            rect.sizeDelta = size;
            return rect;
        }
    }
}
