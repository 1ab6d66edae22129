using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The game's static fields as a fresh process has them, put back before each run.</summary>
    static class Statics
    {
        static List<(FieldInfo field, object value)> initial;

        static object Copy(object v) => v is Array a ? a.Clone() : v is IList l && v.GetType().IsGenericType ? Activator.CreateInstance(v.GetType(), l) : v;

        public static void Restore()
        {
            if (initial == null)
            {
                initial = typeof(UserData).Assembly.GetTypes()
                    .Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral && !f.IsInitOnly)
                    .Select(f => (f, Copy(f.GetValue(null))))
                    .ToList();
            }
            foreach (var (field, value) in initial) field.SetValue(null, Copy(value));
        }
    }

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
            Statics.Restore();
            Server = serverUp ? StubServer.Start() : "http://127.0.0.1:9/";
        }

        /// <summary>Starts the game as the host does and runs the given game seconds.</summary>
        public GameRun Start(float seconds = 5, Action<Lang_ScriptableObject> language = null)
        {
            Boot.Start(Server, language);
            Player.Wait(seconds);
            return this;
        }

        /// <summary>The host's quit, then the game started again on the same data folder and server.</summary>
        public GameRun Restart(float seconds = 10)
        {
            Do("quit");
            Player.Reset();
            Statics.Restore();
            return Start(seconds);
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
