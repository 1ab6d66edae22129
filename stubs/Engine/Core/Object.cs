// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() => id;

        public override string ToString() => (objectName ?? "") + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;

        public override int GetHashCode() => id;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            Player.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub, so any object is destroyed
        /// at once; Unity refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj is null || obj.destroyed) return;
            Player.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            Transform root = go.transform.root;
            Player.MoveRoot(root.gameObject, Player.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();

        public static Object FindObjectOfType(Type type) => Player.FindObjects(type, false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Player.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => Player.FindObjects(type, false).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, (position, rotation));

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
    }

    /// <summary>
    /// This stub defines only these two flags; Unity's HideFlags has more members, such as
    /// HideInHierarchy and DontSave, and they can be combined as bits.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only runs the type's constructor; Unity's CreateInstance also calls the new
        /// object's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();

        public Component GetComponent(Type type) => go.GetComponent(type);

        public Component GetComponent(string type) => go.GetComponent(type);

        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);

        public T[] GetComponents<T>() => go.GetComponents<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);

        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Player.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool awoken, started, onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            Player.StepCoroutine(c, false);
            return c;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Player.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.root == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();

        public void StopCoroutine(string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Player.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Player.CancelInvoke(this, methodName);

        public bool IsInvoking(string methodName) => Player.IsInvoking(this, methodName);

        public bool IsInvoking() => Player.IsInvoking(this, null);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal SceneData sceneData;
        Transform tr;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (var t in types) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            Player.AddRoot(this, Player.CreationScene);
        }

        internal void SwapTransform(Transform t)
        {
            components[components.IndexOf(tr)] = t;
            tr = t;
        }

        public Transform transform => tr;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public HideFlags hideFlags { get; set; }

        public GameObject gameObject => this;

        public Scene scene => new Scene(transform.root.gameObject.sceneData);

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy => !destroyed && activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            Player.ActiveChanged(this, before);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(tr is RectTransform)) Player.UpgradeToRect(this);
                return tr;
            }
            // This stub creates any requested type without checks, so a second Transform or a
            // second component marked DisallowMultipleComponent is added; Unity refuses these and
            // logs an error.
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Player.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        // The object it is called on is always searched, even when inactive; its children only while active, unless asked.
        public T GetComponentInChildren<T>(bool includeInactive) => includeInactive || activeInHierarchy ? GetComponentsInChildren<T>(includeInactive).FirstOrDefault() : GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (Transform child in g.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
            {
                var m = Player.FindMethod(c.GetType(), methodName, value == null ? -1 : 1);
                if (m == null) continue;
                found = true;
                Player.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Player.Roots())
            {
                var found = FindIn(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject g, string name)
        {
            if (!g.activeInHierarchy) return null;
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                string first = path.Split('/')[0];
                if (g.name == first)
                {
                    var t = g.transform.Find(path.Substring(first.Length).TrimStart('/'));
                    if (path == first) return g;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (name.StartsWith("/")) return null;
            }
            else if (g.name == name) return g;
            foreach (Transform child in g.transform.children.ToArray())
            {
                var found = FindIn(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, and FindWithTag gives null;
        /// Unity throws a UnityException for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Player.AllGameObjects(false).Where(g => g.tag == tag).ToArray();

        /// <summary>
        /// This stub adds only a MeshFilter and a MeshRenderer and assigns no mesh; Unity's
        /// CreatePrimitive also adds the matching collider (for example, a BoxCollider for Cube)
        /// and assigns the built-in mesh.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
    }
}
