/*
 * Builds the shape-tracing game on the shared trace canvas. ShapeTraceLogic sits at the scene
 * root, its hint, pop-up and scene buttons go under canvasUI, and TraceWired gets the handler only
 * after Wiring.Wire.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildShapeTrace()
        {
            var canvas = TraceGameCanvas();
            var logic = Add<ShapeTraceLogic>("ShapeTraceLogic");
            logic.shapeHandler = TraceLetterHandler(true);
            logic.canvasUI = Add<RectTransform>("canvasUI", canvas).gameObject;
            TraceGameButtons(logic.canvasUI.transform, canvas, logic.ShowHint, logic.HideHint, logic.ChangeScene, out logic.hintImg, out logic.popUpAnim);
            Wiring.Wire();
            TraceWired(logic.shapeHandler);
        }
    }
}
