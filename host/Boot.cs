using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>Plays the Unity player's part: registers the scene builders and loads the first scene.</summary>
    public static class Boot
    {
        /// <summary>The server's base URL that the language asset hands to the game.</summary>
        public static string ServerUrl { get; private set; }

        /// <summary>The language asset of the build, as the scenes reference it.</summary>
        public static Lang_ScriptableObject Language { get; private set; }

        /// <summary>A fresh player with every scene registered, then IntroScene loaded.</summary>
        public static void Start(string serverUrl, Action<Lang_ScriptableObject> configureLanguage = null)
        {
            Player.Reset();
            ServerUrl = serverUrl;
            Language = ScriptableObject.CreateInstance<Lang_ScriptableObject>();
            Language.name = "Lang_ScriptableObject";
            Language.languageId = "english";
            Language.isLeftToRight = true;
            Language.serverURL = serverUrl;
            Language.subscriptionId = "kids.subscription.monthly";
            configureLanguage?.Invoke(Language);
            Player.AddResource("Lang_ScriptableObject", Language);
            Scenes.Register();
            SceneManager.LoadScene("IntroScene");
        }
    }
}
