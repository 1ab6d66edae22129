// Stand-in for the Unity player loop: scenes, lifecycle messages, frames, coroutines, Invoke, Destroy.
// Stand-in-only controls live here, never on Unity's own types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class SceneData
    {
        public string name;
        public int buildIndex = -1;
        public bool isLoaded = true;
        public bool live = true;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static partial class Player
    {
        /// <summary>Length of one frame in game seconds.</summary>
        public const float FrameStep = 1f / 30f;

        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
        static readonly SceneData assetScene = new SceneData { name = "Assets", live = false };
        static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData ActiveScene = new SceneData { name = "Untitled" };
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Task> tracked = new List<Task>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int building;
        static bool inFrame;

        /// <summary>Every line that Debug wrote, in order.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Every exception thrown by a script callback or coroutine.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Called with each new log line (the host prints them when asked).</summary>
        public static Action<string> LogListener;

        /// <summary>Set when the game called Application.Quit.</summary>
        public static bool QuitRequested;

        /// <summary>Longest time a frame waits for tracked web requests, in real seconds.</summary>
        public static double RequestWaitSeconds = 20;

        internal static SceneData CreationScene => assetMode > 0 ? assetScene : ActiveScene;
        static int assetMode;

        static Player()
        {
            loadedScenes.Add(ActiveScene);
        }

        // ---------- registration ----------

        /// <summary>Registers a scene builder; scenes get build indexes in registration order.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            sceneBuilders[name] = builder;
        }

        /// <summary>Registers an asset that Resources.Load returns for the path.</summary>
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary>The first registered asset of that type.</summary>
        public static Object FindAsset(Type type) => resources.Values.FirstOrDefault(type.IsInstanceOfType);

        internal static Object GetResource(string path) => resources.TryGetValue(path, out var o) ? o : null;

        internal static IEnumerable<KeyValuePair<string, Object>> AllResources => resources;

        /// <summary>Runs the action with new GameObjects created as assets (prefabs): no scene, no lifecycle.</summary>
        public static T AsAsset<T>(Func<T> create)
        {
            assetMode++;
            try { return create(); }
            finally { assetMode--; }
        }

        internal static int SceneIndex(string name) => sceneOrder.IndexOf(name);

        internal static string SceneName(int index) => index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null;

        // ---------- roots and scenes ----------

        internal static void AddRoot(GameObject g, SceneData scene)
        {
            g.sceneData = scene;
            scene.roots.Add(g);
        }

        internal static void RemoveRoot(GameObject g)
        {
            g.sceneData?.roots.Remove(g);
        }

        internal static void MoveRoot(GameObject g, SceneData scene)
        {
            if (g.sceneData == scene) return;
            RemoveRoot(g);
            AddRoot(g, scene);
        }

        internal static IEnumerable<SceneData> LiveScenes => loadedScenes.Concat(new[] { DontDestroyScene });

        internal static IEnumerable<SceneData> LoadedScenes => loadedScenes;

        /// <summary>All live root GameObjects: the loaded scenes' roots, then the DontDestroyOnLoad ones.</summary>
        public static IEnumerable<GameObject> Roots() => LiveScenes.SelectMany(s => s.roots.ToArray()).Where(g => !g.destroyed).ToArray();

        internal static bool IsLive(GameObject g)
        {
            var s = g.transform.root.gameObject.sceneData;
            return s != null && s.live && !buildingScenes.Contains(s);
        }

        static readonly HashSet<SceneData> buildingScenes = new HashSet<SceneData>();

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (var r in Roots()) Walk(r, includeInactive, list);
            return list;
        }

        static void Walk(GameObject g, bool includeInactive, List<GameObject> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.Add(g);
            foreach (var c in g.transform.children.ToArray()) Walk(c.gameObject, includeInactive, list);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllGameObjects(includeInactive).Cast<Object>();
            // As Unity: a disabled component on an active object is found too.
            return AllGameObjects(includeInactive)
                .SelectMany(g => g.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)))
                .Cast<Object>();
        }

        // ---------- lifecycle ----------

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (argCount < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argCount));
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        static void Message(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Length);
            if (m == null) return;
            object result = Call(b, m, args.Length == 0 ? null : args);
            if (result is IEnumerator routine && !b.destroyed && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
        }

        /// <summary>Logs an exception thrown by a script callback, as Unity does, and goes on.</summary>
        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            AddLog("Exception: " + e);
        }

        internal static void AddLog(string line)
        {
            Log.Add(line);
            LogListener?.Invoke(line);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (IsLive(c.gameObject) && c.gameObject.activeInHierarchy) Activate(b);
            }
        }

        internal static void Register(MonoBehaviour b) => behaviours.Add(b);

        /// <summary>Awake and OnEnable for a new live hierarchy (Instantiate).</summary>
        internal static void ActivateNew(GameObject g)
        {
            if (!IsLive(g) || !g.activeInHierarchy) return;
            var list = new List<GameObject>();
            Walk(g, false, list);
            foreach (var o in list)
                foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                    if (o.activeInHierarchy) Activate(b);
        }

        internal static void UpgradeToRect(GameObject g)
        {
            Transform old = g.transform;
            var rt = new RectTransform { go = g, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.parentTr = old.parentTr;
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = rt;
            foreach (var c in old.children) { c.parentTr = rt; rt.children.Add(c); }
            g.SwapTransform(rt);
        }

        static void Activate(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
                if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.isEnabled && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                Message(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Message(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour beh)
        {
            if (!(beh is MonoBehaviour b) || !b.awoken || b.gameObject == null || !b.gameObject.activeInHierarchy || !IsLive(b.gameObject)) return;
            if (b.isEnabled) Activate(b);
            else Deactivate(b);
        }

        internal static void ActiveChanged(GameObject g, bool before)
        {
            bool now = g.activeInHierarchy;
            if (before == now || !IsLive(g)) return;
            var list = new List<GameObject>();
            Walk(g, true, list);
            foreach (var o in list)
            {
                foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (now && o.activeInHierarchy) Activate(b);
                    else if (!now)
                    {
                        Deactivate(b);
                        foreach (var c in b.coroutines.ToArray()) c.Stop();
                    }
                }
            }
        }

        static void ActivateScene(SceneData s)
        {
            foreach (var root in s.roots.ToArray()) ActivateNew(root);
        }

        // ---------- destroy ----------

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        /// <summary>Whether Destroy was called on the object (or a parent) for this frame; Unity removes it before the frame is drawn.</summary>
        internal static bool PendingDestroy(GameObject g) =>
            destroyQueue.Any(d => d.time <= Time.time && d.obj is GameObject q && (g == q || g.transform.IsChildOf(q.transform)));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                TriggerMessages2D.Destroying(g);
                if (g.activeInHierarchy && IsLive(g))
                {
                    var list = new List<GameObject>();
                    Walk(g, false, list);
                    foreach (var o in list) foreach (var b in o.components.OfType<MonoBehaviour>()) Deactivate(b);
                }
                var all = new List<GameObject>();
                Walk(g, true, all);
                foreach (var o in all)
                {
                    foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                    {
                        foreach (var c in b.coroutines.ToArray()) c.Stop();
                        if (b.awoken) Message(b, "OnDestroy");
                    }
                }
                if (g.transform.parentTr != null) g.transform.parentTr.children.Remove(g.transform);
                else RemoveRoot(g);
                foreach (var o in all)
                {
                    foreach (var c in o.components) { c.destroyed = true; if (c is MonoBehaviour b) behaviours.Remove(b); }
                    o.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                // A Transform is silently left alone; Unity refuses to destroy a Transform too,
                // but logs an error saying so.
                if (c is Transform) return;
                if (c is MonoBehaviour b)
                {
                    if (b.gameObject.activeInHierarchy) Deactivate(b);
                    foreach (var co in b.coroutines.ToArray()) co.Stop();
                    if (b.awoken) Message(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.gameObject?.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // ---------- coroutines and invoke ----------

        internal static void StepCoroutine(Coroutine c, bool endOfFrame)
        {
            while (!c.done)
            {
                bool ready;
                try
                {
                    ready = c.waiting == null || c.Ready(endOfFrame);
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.Stop();
                    return;
                }
                if (!ready) return;
                c.waiting = null;
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.Stop();
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.Finish(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.Wait(current);
                if (current is Coroutine || current is CustomYieldInstruction || current is AsyncOperation) continue;
                return;
            }
        }

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = b, method = method, time = Time.time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour b, string method) =>
            invokes.RemoveAll(i => i.owner == (object)b && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour b, string method) =>
            invokes.Any(i => i.owner == (object)b && (method == null || i.method == method));

        // ---------- web requests ----------

        /// <summary>Frames wait (bounded) for tracked tasks, so runs are repeatable.</summary>
        public static void Track(Task t)
        {
            lock (tracked) tracked.Add(t);
        }

        static void WaitTracked()
        {
            Task[] pending;
            lock (tracked)
            {
                tracked.RemoveAll(t => t.IsCompleted);
                pending = tracked.ToArray();
            }
            if (pending.Length > 0)
            {
                try { Task.WaitAll(pending, TimeSpan.FromSeconds(RequestWaitSeconds)); }
                catch (AggregateException) { }
            }
        }

        // ---------- frames ----------

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy, scene loads.</summary>
        public static void Frame()
        {
            WaitTracked();
            inFrame = true;
            try
            {
                // Game time moves by the fixed FrameStep each frame, whatever real time passed,
                // where Unity measures the real time each frame took.
                Time.Advance(FrameStep);
                Input.BeginFrame();
                foreach (var b in LiveBehaviours())
                {
                    if (b.started || !b.isEnabled || !b.gameObject.activeInHierarchy || !b.awoken) continue;
                    b.started = true;
                    Message(b, "Start");
                }
                // FixedUpdate runs exactly once per frame, just before Update, with no timestep of
                // its own; Unity runs it zero or more times per frame on its fixed timestep.
                foreach (var b in LiveBehaviours()) if (Runs(b)) Message(b, "FixedUpdate");
                foreach (var b in LiveBehaviours()) if (Runs(b)) Message(b, "Update");
                foreach (var b in LiveBehaviours())
                    foreach (var c in b.coroutines.ToArray()) if (!c.done && !c.waitsEndOfFrame) StepCoroutine(c, false);
                foreach (var i in invokes.ToArray())
                {
                    if (i.time > Time.time || !invokes.Contains(i)) continue;
                    if (i.owner.destroyed) { invokes.Remove(i); continue; }
                    if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                    Message(i.owner, i.method);
                }
                RunAnimationEvents();
                foreach (var b in LiveBehaviours()) if (Runs(b)) Message(b, "LateUpdate");
                foreach (var b in LiveBehaviours())
                    foreach (var c in b.coroutines.ToArray()) if (!c.done && c.waitsEndOfFrame) StepCoroutine(c, true);
                foreach (var d in destroyQueue.ToArray())
                {
                    if (d.time > Time.time) continue;
                    destroyQueue.Remove(d);
                    DestroyNow(d.obj);
                }
                Time.frameCount++;
            }
            finally
            {
                inFrame = false;
            }
            ProcessLoads();
        }

        static bool Runs(MonoBehaviour b) => b.started && b.isEnabled && !b.destroyed && b.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            behaviours.ToArray().Where(b => !b.destroyed && b.gameObject != null && IsLive(b.gameObject));

        /// <summary>Runs frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameStep / 2;
            do Frame(); while (Time.unscaledTime < end && !QuitRequested);
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause on every active script.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in LiveBehaviours()) if (b.awoken && b.gameObject.activeInHierarchy) Message(b, "OnApplicationPause", paused);
        }

        /// <summary>Simulated touch: one finger down at the first screen point, through the others, up at the last.</summary>
        public static void Touch(params Vector2[] screenPoints)
        {
            if (screenPoints.Length == 0) return;
            for (int i = 0; i < screenPoints.Length; i++)
            {
                Input.SetTouch(screenPoints[i], i == 0 ? TouchPhase.Began : TouchPhase.Moved);
                Frame();
            }
            Input.SetTouch(screenPoints[screenPoints.Length - 1], TouchPhase.Ended);
            Frame();
            Input.ClearTouch();
            Frame();
        }

        // ---------- scene loading ----------

        internal static void RequestLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            pendingLoads.Add((name, mode, op));
            // A plain LoadScene made outside a frame loads at once, inside the call, and one made
            // during a frame loads as soon as that frame ends; Unity finishes a LoadScene in the
            // next frame instead.
            if (!inFrame && op == null) ProcessLoads();
        }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var p = pendingLoads[0];
                // An async load completes whole at the end of the frame that asked for it, or of
                // the first frame after allowSceneActivation turns true, where Unity spreads the
                // load over several frames; a held load also holds back every request queued after
                // it.
                if (p.op != null && !p.op.allowSceneActivation) return;
                pendingLoads.RemoveAt(0);
                LoadNow(p.name, p.mode);
                p.op?.Complete();
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loadedScenes.ToArray())
                {
                    foreach (var r in s.roots.ToArray()) DestroyNow(r);
                    s.isLoaded = false;
                    loadedScenes.Remove(s);
                    SceneManager.RaiseUnloaded(new Scene(s));
                }
                destroyQueue.RemoveAll(d => d.obj.destroyed);
            }
            var scene = new SceneData { name = name, buildIndex = SceneIndex(name) };
            var previous = ActiveScene;
            loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single) ActiveScene = scene;
            if (sceneBuilders.TryGetValue(name, out var builder))
            {
                var keepCreation = ActiveScene;
                ActiveScene = scene;
                building++;
                buildingScenes.Add(scene);
                try { builder(); }
                catch (Exception e) { LogException(e); }
                finally
                {
                    building--;
                    buildingScenes.Remove(scene);
                    if (mode != LoadSceneMode.Single) ActiveScene = keepCreation;
                }
            }
            else
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            ActivateScene(scene);
            if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveChanged(new Scene(previous), new Scene(scene));
            SceneManager.RaiseLoaded(new Scene(scene), mode);
        }

        internal static void Unload(SceneData s)
        {
            foreach (var r in s.roots.ToArray()) DestroyNow(r);
            s.isLoaded = false;
            loadedScenes.Remove(s);
            SceneManager.RaiseUnloaded(new Scene(s));
        }

        // ---------- reset (tests) ----------

        /// <summary>Destroys every object and clears time, input, logs, registries and cached prefs: a fresh player.</summary>
        public static void Reset()
        {
            foreach (var s in LiveScenes.ToArray()) foreach (var r in s.roots.ToArray()) DestroyNow(r);
            foreach (var r in assetScene.roots.ToArray()) DestroyNow(r);
            loadedScenes.Clear();
            ActiveScene = new SceneData { name = "Untitled" };
            loadedScenes.Add(ActiveScene);
            behaviours.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            animationEvents.Clear();
            pendingLoads.Clear();
            resources.Clear();
            sceneBuilders.Clear();
            sceneOrder.Clear();
            lock (tracked) tracked.Clear();
            Log.Clear();
            Exceptions.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            SceneManager.ClearEvents();
            Time.Reset();
            Input.ClearTouch();
            PlayerPrefs.Unload();
            ResetHooks?.Invoke();
        }

        /// <summary>Other stand-ins clear their own static state here.</summary>
        public static event Action ResetHooks;
    }
}
