using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The scene builders: each does what its scene file did, then wires what is left empty.</summary>
    public static partial class Scenes
    {
        /// <summary>Registers every scene, in build order.</summary>
        public static void Register()
        {
            Player.RegisterScene("IntroScene", BuildIntroScene);
            Player.RegisterScene("Initialization", BuildInitialization);
            Player.RegisterScene("EmptyLoading", () => { });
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

        /// <summary>A UI text under the parent.</summary>
        static Text Label(string name, Component parent, string text = "")
        {
            var t = Add<Text>(name, parent, true);
            t.text = text;
            return t;
        }
    }
}
