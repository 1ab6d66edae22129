// Stand-in for Unity's static services: Time, Debug, Application, Screen, Input, SystemInfo, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float step)
        {
            // Time moves only by the step given, FrameStep from Player.Frame, not by measured real
            // time as in Unity, so deltaTime is always that step times timeScale.
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Player.AddLog(message?.ToString() ?? "Null");

        public static void Log(object message, Object context) => Log(message);

        public static void LogWarning(object message) => Player.AddLog("Warning: " + message);

        public static void LogWarning(object message, Object context) => LogWarning(message);

        public static void LogError(object message) => Player.AddLog("Error: " + message);

        public static void LogError(object message, Object context) => LogError(message);

        public static void LogException(Exception e) => Player.LogException(e);

        public static void DrawLine(Vector3 a, Vector3 b) { }

        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }

        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        static string dataDir;

        /// <summary>The setting GAME_DATA_DIR, or a folder in the system temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dataDir)) dataDir = Path.Combine(Path.GetTempPath(), "GameData");
                    Directory.CreateDirectory(dataDir);
                }
                return dataDir;
            }
        }

        internal static void ResetDataPath() => dataDir = null;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isEditor => false;

        public static bool isPlaying => true;

        public static int targetFrameRate { get; set; } = -1;

        public static string version => "1.0.0";

        public static string identifier => "com.game.kids";

        public static string productName => "Kids";

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>Opens nothing: the stand-in prints the address.</summary>
        public static void OpenURL(string url)
        {
            Player.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            // Nothing exits: only QuitRequested is set, which ends Player.Wait, and the exit code
            // of the other overload is ignored.
            Player.QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void Quit(int exitCode) => Quit();
    }

    public static partial class Player
    {
        /// <summary>Addresses the game asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here, though Unity's Screen.width and Screen.height can only
        /// be read.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi => 160f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => 4096;
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "Stand-in device";
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, G = 103, Q = 113, R = 114, F1 = 282, Mouse0 = 323 }

    public static class Input
    {
        static Touch? touch, lastTouch;
        static bool down, up;

        public static int touchCount => touch.HasValue ? 1 : 0;
        /// <summary>
        /// The index is ignored: the single simulated touch comes back for any index.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static string inputString => "";
        public static bool GetMouseButton(int button) => button == 0 && touch.HasValue && touch.Value.phase != TouchPhase.Ended;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        /// <summary>
        /// No key ever reads as pressed, and scroll delta and typed text always stay empty.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => false;

        internal static void SetTouch(Vector2 p, TouchPhase phase)
        {
            Vector2 delta = touch.HasValue ? p - touch.Value.position : Vector2.zero;
            touch = new Touch { fingerId = 0, position = p, deltaPosition = delta, phase = phase, tapCount = 1 };
            mousePosition = p;
            down = phase == TouchPhase.Began;
            up = phase == TouchPhase.Ended;
        }

        internal static void ClearTouch()
        {
            touch = null;
            down = up = false;
        }

        internal static void BeginFrame()
        {
            if (lastTouch.HasValue && touch.HasValue && lastTouch.Value.phase == touch.Value.phase && touch.Value.phase != TouchPhase.Began && touch.Value.phase != TouchPhase.Ended && lastTouch.Value.position == touch.Value.position)
            {
                var t = touch.Value;
                t.phase = TouchPhase.Stationary;
                touch = t;
            }
            lastTouch = touch;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        internal static void Unload()
        {
            values = null;
            Application.ResetDataPath();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every change is written to the file at once, where Unity keeps changes in memory
            // until Save is called or the app quits.
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, (long)value);

        public static void SetFloat(string key, float value) => Set(key, (double)value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && (v is double || v is long) ? Convert.ToSingle(v) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
