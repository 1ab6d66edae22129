/*
 * Builds the falling balls game: FallingBlocksLogic, FallingBallsUI and ClueLogic on one canvas,
 * sharing a single solution row. The logic gets twenty counting boxes and its ball and number-slot
 * prefabs, the UI gets the falling ball prefab, three flasks and a menu button, and the clue side
 * gets a clue button and the draggable digit prefab that each of the ten panel digits spawns into
 * one shared parent.
 */
using System.Collections.Generic;
using FallingBalls;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildFallingBalls()
        {
            var canvas = Add<Canvas>("Canvas", null, true);
            var logic = Add<FallingBlocksLogic>("FallingBlocksLogic", canvas);
            var ui = Add<FallingBallsUI>("FallingBallsUI", canvas);
            var clue = Add<ClueLogic>("ClueLogic", canvas);
            // The three components hold the same row object, so a change made through any of them
            // is seen by all.
            logic.solutionBlock = ui.solutionBlock = clue.solutionBlock = Row("solutionBlock", canvas, new Vector2(0, -100), new Vector2(600, 200));
            logic.colors = new[] { Color.red, Color.green, Color.blue, Color.yellow };

            // The counting boxes under the flasks; child 0 of each box is its empty slot.
            logic.downPanel = Add<RectTransform>("downPanel", canvas).gameObject;
            logic.downBoxes = new List<RectTransform>();
            for (int i = 0; i < 20; i++)
            {
                // Boxes are named box1 to box20 and keep that order in downBoxes.
                var box = Add<RectTransform>("box" + (i + 1), logic.downPanel.transform);
                Add<Image>("slot", box);
                logic.downBoxes.Add(box);
            }
            // The down ball comes from the shared Prefab helper rather than an inline builder.
            logic.downBallPrefab = Prefab<DownBall>("downBall");
            logic.solutionNumberPrefab = Player.AsAsset(() =>
            {
                var slot = Add<SolutionNumber>("solutionNumber", null, true);
                slot.gameObject.AddComponent<Image>();
                return slot.gameObject;
            });

            ui.fallingBallPrefab = Player.AsAsset(() =>
            {
                var ball = Add<FallingBall>("fallingBall", null, true);
                ball.rectTrans = (RectTransform)ball.transform;
                // The falling ball gets a 2D box collider on its own object.
                ball.gameObject.AddComponent<BoxCollider2D>();
                Wiring.Wire(ball.gameObject);
                return ball.gameObject;
            });
            ui.flask1 = Add<RectTransform>("flask1", canvas);
            ui.flask2 = Add<RectTransform>("flask2", canvas);
            ui.flask3 = Add<RectTransform>("flask3", canvas);
            Bind(ui, "GoMenu", ui.GoMenu);

            // The clue button, and the digits 0-9 that are dragged into the solution slots.
            clue.clueImage = Bind(clue, "UseClue", clue.UseClue).gameObject.AddComponent<Image>();
            clue.dragableNumberPrefab = Player.AsAsset(() =>
            {
                var number = Add<DragableNumber>("dragableNumber", null, true);
                number.rectTrans = (RectTransform)number.transform;
                number.blockImage = number.gameObject.AddComponent<Image>();
                Wiring.Wire(number.gameObject);
                return number.gameObject;
            });
            var numbers = Add<RectTransform>("numbers", canvas);
            var panel = Add<RectTransform>("panel", canvas);
            // Digits 0 to 9 each show their number, drop copies into the same numbers parent, and
            // share one draggable prefab.
            for (int i = 0; i < 10; i++)
            {
                var digit = Add<PanelNumber>("number" + i, panel);
                digit.numberText = Label("digit", digit, i.ToString());
                digit.numberParent = numbers;
                digit.dragablePrefab = clue.dragableNumberPrefab;
            }
            GameParts(canvas);
            Wiring.Wire();
        }
    }
}
