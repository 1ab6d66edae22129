using UnityEngine;
using UnityEngine.UI;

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
            logic.hintImg = Bind(logic.canvasUI.transform, "ShowHint", logic.ShowHint).gameObject.AddComponent<Image>();
            Bind(logic.canvasUI.transform, "HideHint", logic.HideHint);
            Bind(logic.canvasUI.transform, "ChangeScene", () => logic.ChangeScene("GamesScene"));
            logic.popUpAnim = TraceFinalPopUp(canvas, () => logic.ChangeScene("GamesScene"));
            Wiring.Wire();
            TraceWired(logic.shapeHandler);
        }
    }
}
