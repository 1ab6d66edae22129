// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's registered builders.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;

        public int buildIndex => data?.buildIndex ?? -1;

        public bool isLoaded => data != null && data.isLoaded;

        public GameObject[] GetRootGameObjects() => data?.roots.Where(g => !g.destroyed).ToArray() ?? new GameObject[0];

        internal SceneData Data => data;

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;

        public static bool operator !=(Scene a, Scene b) => a.data != b.data;

        public override bool Equals(object o) => o is Scene s && s.data == data;

        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => new Scene(Player.ActiveScene);

        public static Scene GetSceneByName(string name) => new Scene(Player.LoadedScenes.FirstOrDefault(s => s.name == name));

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(int index) => LoadScene(NameOf(index), LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Player.RequestLoad(sceneName, mode, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(NameOf(index), LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Player.RequestLoad(sceneName, mode, op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            // The scene is unloaded at once inside the call and an already completed operation is
            // returned, where Unity unloads over later frames; a scene with no data is passed over
            // and still gives a completed operation.
            if (scene.Data != null) Player.Unload(scene.Data);
            op.Complete();
            return op;
        }

        static string NameOf(int index) => Player.SceneName(index) ?? ("#" + index);

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) => Raise(sceneLoaded, s, mode);

        internal static void RaiseUnloaded(Scene s) => Raise(sceneUnloaded, s);

        internal static void RaiseActiveChanged(Scene a, Scene b) => Raise(activeSceneChanged, a, b);

        static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null) return;
            foreach (var h in handlers.GetInvocationList())
            {
                try { h.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Player.LogException(e.InnerException ?? e); }
            }
        }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
