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

        /// <summary>The GAME_HOST_MAP a person set, read once; its entries win over the host's own.</summary>
        static readonly string userHostMap = Environment.GetEnvironmentVariable("GAME_HOST_MAP");

        /// <summary>The language asset of the build, as the scenes reference it.</summary>
        public static Lang_ScriptableObject Language { get; private set; }

        /// <summary>A language asset's settings for a build in that language: "hebrew" reads right to left from the Hebrew server, "french" is the French version.</summary>
        public static Action<Lang_ScriptableObject> Languages(string languageId)
        {
            return language =>
            {
                language.languageId = languageId;
                language.isLeftToRight = languageId != "hebrew";
                if (languageId == "hebrew") language.serverURL += "he/";
            };
        }

        /// <summary>A fresh player with every scene registered, then IntroScene loaded.</summary>
        public static void Start(string serverUrl, Action<Lang_ScriptableObject> configureLanguage = null)
        {
            Player.Reset();
            ServerUrl = serverUrl;
            // The reachability check's site answers from the server, so "connected" means the server is up;
            // the code's mail host is the mail stand-in beside the server stand-in.
            string mail = StubServer.Get(serverUrl)?.SmtpUrl;
            Environment.SetEnvironmentVariable("GAME_HOST_MAP", "www.google.com=" + serverUrl + (mail == null ? "" : ",smtpout.secureserver.net=" + mail) + (string.IsNullOrEmpty(userHostMap) ? "" : "," + userHostMap));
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
