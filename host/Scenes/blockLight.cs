/*
 * Builds the block-light game. A camera and canvas are matched to the screen, and
 * BlockLightManager gets five spawn places, four set colours and a hidden win label. A Calculator
 * trigger serves as the counter the containers drop on. Cube and container prefab assets follow,
 * along with a progress bar and a sound manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildblockLight()
        {
            // The camera sees the screen-sized canvas one to one, so a dragged container follows the finger.
            var camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            // Half the screen height as orthographic size makes the camera's view span the
            // screen's pixel height in world units. On a 1920 by 1080 screen the size is 540 and
            // the camera sits at (960, 540).
            camera.orthographicSize = Screen.height / 2f;
            camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
            var canvas = Add<Canvas>("Canvas", null, true);
            // The canvas centre and size match the camera's view, one unit per pixel.
            canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);

            var manager = Add<BlockLightManager>("BlockLightManager", canvas);
            manager.canvasTransform = canvas.transform;
            // Game data starts with no questions.
            manager.gameData = new FallingBallsTasks { questions = new string[0] };
            manager.equationText = Label("equationText", canvas);
            manager.spownPlaces = new List<Transform>();
            for (int i = 0; i < 5; i++)
            {
                var place = Add<RectTransform>("spawnPlace" + (i + 1), canvas);
                // x runs -760, -380, 0, 380, 760 at y 250, five evenly spaced places above the
                // counter.
                place.localPosition = new Vector3(-760 + i * 380, 250, 0);
                manager.spownPlaces.Add(place);
            }
            manager.Set1Bg = Color.red;
            manager.Set2Bg = Color.green;
            manager.Set3Bg = Color.blue;
            manager.Set4Bg = Color.yellow;
            // All four sets share a white IC colour; only the Bg colours differ.
            manager.Set1IC = manager.Set2IC = manager.Set3IC = manager.Set4IC = Color.white;
            manager.winCanvas = Label("winCanvas", canvas, "Well done!").transform;
            manager.winCanvas.gameObject.SetActive(false);

            // The counter the containers are dropped on: a trigger that adds up what rests on it.
            var calculator = Add<Calculator>("Calculator", canvas);
            calculator.transform.localPosition = new Vector3(0, -250, 0);
            ((RectTransform)calculator.transform).sizeDelta = new Vector2(1400, 300);
            calculator.gameObject.AddComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
            var trigger = calculator.gameObject.AddComponent<BoxCollider2D>();
            // The trigger matches the counter's 1400 by 300 rect.
            trigger.size = new Vector2(1400, 300);
            trigger.isTrigger = true;
            calculator.Canvas = canvas;
            manager.cal = calculator.transform;

            // A container holds one cube per unit of its value; each cube's frame is one unit wide.
            manager.cube = Player.AsAsset(() =>
            {
                var cube = Add<Block>("cube", null, true);
                cube.frame = cube.gameObject.AddComponent<Image>();
                cube.frame.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
                cube.Bg = Add<Image>("Bg", cube).transform;
                cube.inerCircal = Add<Image>("inerCircal", cube).transform;
                Wiring.Wire(cube.gameObject);
                return cube.gameObject;
            });
            manager.container = Player.AsAsset(() =>
            {
                var container = Add<BlockContainer>("container", null, true);
                // The container's box collider keeps its default size.
                container.gameObject.AddComponent<BoxCollider2D>();
                return container.gameObject;
            });
            var bar = Add<ProgressBar>("ProgressBar", canvas);
            bar.taskBallPrefab = Prefab<TaskBall>("taskBall");
            // All three of the bar's points are the canvas transform.
            bar.star = bar.startPos = bar.endPos = canvas.transform;
            Add<SoundManager>("SoundManager", canvas);
            // Wire runs last, so everything set above is kept.
            Wiring.Wire();
        }
    }
}
