using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The scene builders: each does what its scene file did, then wires what is left empty.</summary>
    public static partial class Scenes
    {
        /// <summary>The game's scenes, in build order.</summary>
        static readonly string[] names =
        {
            "IntroScene", "Initialization", "EmptyLoading", "LogIn", "Lobby", "VideoScene", "SongScene",
            "SeriesScene", "AlbumScene", "GamesScene", "DownloadScene", "CharacterZone", "PathMap",
            "MathPuzzle", "WordsPuzzle", "FallingBalls", "ABCTrace", "123Trace", "ShapeTrace",
            "DinoCounting", "SnowWords", "blockLight", "TestVideo",
        };

        /// <summary>Registers every scene that has a builder (a method named Build + the scene name), in build order.</summary>
        public static void Register()
        {
            foreach (string name in names)
            {
                var method = typeof(Scenes).GetMethod("Build" + name, BindingFlags.NonPublic | BindingFlags.Static);
                if (method != null) Player.RegisterScene(name, (Action)Delegate.CreateDelegate(typeof(Action), method));
            }
        }

        static void BuildEmptyLoading()
        {
        }

        /// <summary>A new object with the component, under the parent (UI objects get a RectTransform).</summary>
        static T Add<T>(string name, Component parent = null, bool ui = false) where T : Component
        {
            var g = ui || parent != null && parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) g.transform.SetParent(parent.transform, false);
            return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)g.transform : g.AddComponent<T>();
        }

        /// <summary>A button named after the public method that the scene bound to it.</summary>
        static Button Bind(Component parent, string method, UnityEngine.Events.UnityAction action)
        {
            var b = Add<Button>(method, parent, true);
            b.onClick.AddListener(action);
            return b;
        }

        /// <summary>The scroll's drag begin and end call the script's StartDrag and EndDrag, as the scene's EventTrigger does.</summary>
        static void DragEvents(ScrollRect scroll, MonoBehaviour script)
        {
            var trigger = scroll.gameObject.AddComponent<EventTrigger>();
            foreach (var (id, method) in new[] { (EventTriggerType.BeginDrag, "StartDrag"), (EventTriggerType.EndDrag, "EndDrag") })
            {
                var entry = new EventTrigger.Entry { eventID = id };
                Player.AddPersistentListener(entry.callback, script, method);
                trigger.triggers.Add(entry);
            }
        }

        /// <summary>A hidden pop-up under the parent: its text, and the button bound to the method that hides it.</summary>
        static GameObject TextPopUp(Component parent, string name, string textName, string hide, UnityEngine.Events.UnityAction action, out Text text, string content = "")
        {
            var popUp = Add<RectTransform>(name, parent).gameObject;
            text = Label(textName, popUp.transform, content);
            Bind(popUp.transform, hide, action);
            popUp.SetActive(false);
            return popUp;
        }

        /// <summary>The dot prefab of a grown-ups' gate: one a digit, filled as it is typed.</summary>
        static GameObject DotPrefab()
        {
            return Player.AsAsset(() =>
            {
                var dot = Add<Password_Dot>("Dot", null, true);
                dot.filled = Add<RectTransform>("filled", dot).gameObject;
                dot.empty = Add<RectTransform>("empty", dot).gameObject;
                dot.filled.SetActive(false);
                return dot.gameObject;
            });
        }

        /// <summary>A UI text under the parent.</summary>
        static Text Label(string name, Component parent, string text = "")
        {
            var t = Add<Text>(name, parent, true);
            t.text = text;
            return t;
        }
    }
}
