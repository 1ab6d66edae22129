/*
 * Builds the letter-tracing scene from code: an orthographic camera and a canvas carrying the
 * shared game parts, a letter handler with its pencil, avatar, colliders, dots and stroke slots,
 * and the logic's on-screen controls. The handler and buttons are built and assigned first, then
 * Wiring.Wire runs, and only after that does TraceWired switch off the ColliderHelper's start and
 * end objects, which nothing in this file assigns. TraceLetterHandler adds the shape pictures only
 * when its flag is true; here it is false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Register finds this builder by reflection under the name "Build" + "ABCTrace", so
        /// renaming it drops the scene without an error.
        /// </summary>
        static void BuildABCTrace()
        {
            var canvas = TraceGameCanvas();
            var logic = Add<ABCTraceLogic>("ABCTraceLogic");
            // With false, the handler's shapes array comes out empty.
            logic.letterHandler = TraceLetterHandler(false);
            // The canvas has a RectTransform, so Add gives canvasUI one too even though ui is not
            // set, and returns that transform itself.
            logic.canvasUI = Add<RectTransform>("canvasUI", canvas).gameObject;
            logic.animalImage = Add<Image>("animalImage", logic.canvasUI.transform);
            logic.animalName = Label("animalName", logic.canvasUI.transform);
            logic.song_bt = Bind(logic.canvasUI.transform, "PlayAudio", logic.PlayAudio).gameObject;
            // The out arguments write the hint image and the pop-up animator straight into the
            // logic's fields.
            TraceGameButtons(logic.canvasUI.transform, canvas, logic.ShowHint, logic.HideHint, logic.ChangeScene, out logic.hintImg, out logic.popUpAnim);
            // Stays before TraceWired, which reads colliderHelper.start and end.
            Wiring.Wire();
            TraceWired(logic.letterHandler);
        }

        /// <summary>The camera the strokes and bubbles are touched through, and the canvas with the mini-game parts.</summary>
        static Canvas TraceGameCanvas()
        {
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            // An orthographic size of 5 shows 10 world units from bottom to top, and z -10 puts
            // the camera in front of the strokes at z 0 and 0.1.
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            camera.transform.position = new Vector3(0f, 0f, -10f);
            var canvas = Add<Canvas>("Canvas", null, true);
            GameParts(canvas);
            return canvas;
        }

        /// <summary>The letter, number or shape: handler, pencil, avatar, colliders, dots and five stroke slots (front and back).</summary>
        static LetterHandler TraceLetterHandler(bool isShape)
        {
            // For Transform, Add returns the new object's own transform instead of adding a
            // component, so root is a bare parent at the origin.
            var root = Add<Transform>("Letter");
            var handler = Add<LetterHandler>("LetterHandler", root);
            handler.isShape = isShape;
            handler.config = Add<LetterPointsConfig>("LetterPointsConfig", root);
            // Resources.Load returns null when no ConfigLetters text asset is in a Resources
            // folder.
            handler.config.text = Resources.Load<TextAsset>("ConfigLetters");
            handler.finger = Add<RealisticPencil>("RealisticPencil", root);
            handler.finger.realisticFinger = Add<LineRenderer>("line", handler.finger);
            handler.image = Add<SpriteRenderer>("Avatar", root).gameObject.AddComponent<ImageOnLetter>();
            handler.colliderHelper = Add<ColliderHelper>("ColliderHelper", root);
            handler.colliderHelper._collider = Add<PolygonCollider2D>("PathCollider", root);
            handler.letterDot = Add<LetterDot>("LetterDot", root);
            handler.letterDot.exampleDots = Player.AsAsset(() => Add<SpriteRenderer>("Dot").gameObject);
            Add<SoundSystem>("SoundSystem", root);
            handler.textMesh1 = Add<TextMesh>("Text1", root);
            handler.textMesh2 = Add<TextMesh>("Text2", root);
            handler.segments = new List<SegmentLetterRenderer>();
            handler.backSegments = new List<SegmentLetterRenderer>();
            // Slot i of segments and slot i of backSegments are made in the same pass, so both
            // lists hold five entries aligned by index.
            for (int i = 0; i < 5; i++)
            {
                handler.segments.Add(TraceSegment("Segment" + i, root, 0f));
                // Only the front strokes start hidden; the back strokes stay active.
                handler.segments[i].gameObject.SetActive(false);
                handler.backSegments.Add(TraceSegment("BackSegment" + i, root, 0.1f));
            }
            // The shape pictures, in the order ShowShape indexes them.
            string[] shapes = isShape ? new[] { "circle", "ellipse", "hexagon", "octagon", "pentagon", "rectangle", "rhombus", "square", "star", "trapezium", "triangle" } : new string[0];
            // Each name becomes one sprite object under the root, so shapes[i] keeps the order of
            // the array above, e.g. index 8 is "star".
            handler.shapes = shapes.Select(shape => Add<SpriteRenderer>(shape, root).gameObject).ToArray();
            return handler;
        }

        static SegmentLetterRenderer TraceSegment(string name, Transform parent, float z)
        {
            var segment = Add<SegmentLetterRenderer>(name, parent);
            segment.transform.position = new Vector3(0f, 0f, z);
            segment.gameObject.AddComponent<LineRenderer>();
            // Thirteen control points, named Control0 to Control12, each a child of the segment.
            segment.controlPoints = new Transform[13];
            for (int i = 0; i < segment.controlPoints.Length; i++)
            {
                segment.controlPoints[i] = Add<Transform>("Control" + i, segment);
            }
            return segment;
        }

        /// <summary>
        /// The hint button (its image turns red once the hint is ready), the way back to the games
        /// screen, and the final pop-up (shown by its animator's "final" trigger) with its own way back.
        /// </summary>
        static void TraceGameButtons(Transform ui, Canvas canvas, UnityAction showHint, UnityAction hideHint, UnityAction<string> changeScene, out Image hintImg, out Animator popUpAnim)
        {
            // The Image sits on the ShowHint button's own object, so colouring hintImg colours
            // that button.
            hintImg = Bind(ui, "ShowHint", showHint).gameObject.AddComponent<Image>();
            Bind(ui, "HideHint", hideHint);
            Bind(ui, "ChangeScene", () => changeScene("GamesScene"));
            popUpAnim = Add<Animator>("FinalPopUp", canvas);
            // The pop-up is a separate object under the canvas, outside canvasUI, and carries its
            // own button that also goes to GamesScene.
            Bind(popUpAnim, "ChangeScene", () => changeScene("GamesScene"));
        }

        /// <summary>ColliderHelper makes its own start and end circles when enabled; the blank ones wiring gave it take no hits.</summary>
        static void TraceWired(LetterHandler handler)
        {
            // Only the objects are deactivated; the references on colliderHelper stay set.
            handler.colliderHelper.start.gameObject.SetActive(false);
            handler.colliderHelper.end.gameObject.SetActive(false);
        }
    }
}
