using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh data folder and server stand-in, and the game started through the host.</summary>
    public sealed class GameRun : IDisposable
    {
        public string DataDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public string Server { get; }

        public GameRun(bool serverUp = true)
        {
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
            Player.Reset();
            Server = serverUp ? StubServer.Start() : "http://127.0.0.1:9/";
        }

        /// <summary>Starts the game as the host does and runs the given game seconds.</summary>
        public GameRun Start(float seconds = 5, Action<Lang_ScriptableObject> language = null)
        {
            Boot.Start(Server, language);
            Player.Wait(seconds);
            return this;
        }

        public string Scene => SceneManager.GetActiveScene().name;

        public string Do(string command) => Commands.Run(command);

        public void AssertClean() => Assert.True(Player.Exceptions.Count == 0, string.Join("\n", Player.Exceptions));

        public void Dispose()
        {
            Player.Reset();
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }
    }
}
