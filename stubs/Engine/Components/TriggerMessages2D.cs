// Stand-in for Unity's 2D trigger callbacks: once a frame, sends OnTriggerEnter2D/Stay2D/Exit2D to scripts whose colliders overlap a trigger.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal class TriggerMessages2D : MonoBehaviour
    {
        static TriggerMessages2D instance;
        static readonly Dictionary<Type, bool> receivers = new Dictionary<Type, bool>();

        // Overlapping pairs from the last frame, keyed by the two instance ids.
        readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        /// <summary>Creates the sender (kept across scene loads) unless one is alive.</summary>
        internal static void Ensure()
        {
            if (instance != null) return;
            var go = new GameObject("Physics2D Trigger Messages");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<TriggerMessages2D>();
        }

        /// <summary>
        /// Runs once per rendered frame, while Unity's 2D physics sends trigger messages from its
        /// fixed-timestep step, and no Rigidbody2D is asked for here, though Unity sends them only
        /// when at least one collider of the pair has one.
        /// </summary>
        void Update()
        {
            Collider2D[] all = FindObjectsOfType<Collider2D>();
            var listens = new bool[all.Length];
            var shapes = new Shape2D[all.Length];
            for (int i = 0; i < all.Length; i++) listens[i] = HasReceiver(all[i].gameObject);
            var now = new Dictionary<(int, int), (Collider2D a, Collider2D b)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!listens[i] && !listens[j]) continue;
                    if (a.gameObject == b.gameObject) continue;
                    shapes[i] = shapes[i] ?? a.WorldShape();
                    shapes[j] = shapes[j] ?? b.WorldShape();
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    now[key] = (a, b);
                }
            }
            foreach (var pair in touching)
            {
                if (now.ContainsKey(pair.Key)) continue;
                Send(pair.Value.a, pair.Value.b, "OnTriggerExit2D");
            }
            foreach (var pair in now)
            {
                Send(pair.Value.a, pair.Value.b, touching.ContainsKey(pair.Key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value;
        }

        /// <summary>
        /// A touching collider that is being destroyed ends its contact at once, while it still
        /// exists, as Unity's 2D physics sends OnTriggerExit2D on destroy.
        /// </summary>
        internal static void Destroying(GameObject g)
        {
            if (instance == null) return;
            foreach (var pair in new List<KeyValuePair<(int, int), (Collider2D a, Collider2D b)>>(instance.touching))
            {
                Collider2D a = pair.Value.a, b = pair.Value.b;
                if (!(a != null && a.transform.IsChildOf(g.transform)) && !(b != null && b.transform.IsChildOf(g.transform))) continue;
                instance.touching.Remove(pair.Key);
                Send(a, b, "OnTriggerExit2D");
            }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (a != null && b != null)
            {
                a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
                if (b != null && a != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
            else if (message == "OnTriggerExit2D")
            {
                // One side is gone: the survivor still hears that the contact ended.
                if (a != null) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
                if (b != null) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
        }

        static bool HasReceiver(GameObject go)
        {
            foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
            {
                Type t = m.GetType();
                if (!receivers.TryGetValue(t, out bool has))
                {
                    has = false;
                    for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    {
                        foreach (string name in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" })
                            if (k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null) has = true;
                    }
                    receivers[t] = has;
                }
                if (has) return true;
            }
            return false;
        }
    }
}
