/*
 * Builds the number tracing scene: a trace canvas, NumberTraceLogic with a twenty-box counting
 * panel, a ball prefab, four colours and the shared trace buttons. Scene-wide wiring runs before
 * TraceWired is given the letter handler.
 */
using System.Collections.Generic;
using FallingBalls;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void Build123Trace()
        {
            var canvas = TraceGameCanvas();
            var logic = Add<NumberTraceLogic>("NumberTraceLogic");
            logic.letterHandler = TraceLetterHandler(false);
            logic.canvasUI = Add<RectTransform>("canvasUI", canvas).gameObject;
            logic.downPanel = Add<RectTransform>("downPanel", canvas).gameObject;
            logic.downBoxes = new List<RectTransform>();
            // Boxes are named box0 to box19, each with an image child, in the order downBoxes
            // keeps them.
            for (int i = 0; i < 20; i++)
            {
                var box = Add<RectTransform>("box" + i, logic.downPanel.transform);
                Add<Image>("boxImage", box);
                logic.downBoxes.Add(box);
            }
            // The ball is built as an asset, not a scene object, so the logic can instantiate
            // copies of it.
            logic.downBallPrefab = Player.AsAsset(() =>
            {
                var ball = Add<DownBall>("DownBall", null, true);
                ball.ballImage = ball.gameObject.AddComponent<Image>();
                return ball.gameObject;
            });
            logic.colors = new[] { Color.red, Color.green, Color.blue, Color.yellow };
            // The shared trace buttons take the logic's hint and scene handlers and hand back the
            // hint image and pop-up animator through the out fields.
            TraceGameButtons(logic.canvasUI.transform, canvas, logic.ShowHint, logic.HideHint, logic.ChangeScene, out logic.hintImg, out logic.popUpAnim);
            Wiring.Wire();
            // TraceWired is called only after Wiring.Wire has run over the whole scene.
            TraceWired(logic.letterHandler);
        }
    }
}
