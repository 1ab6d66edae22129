// Stand-in helper shared by the store stand-ins: runs their callbacks on a later frame, as the real SDKs do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sdks.StandIn
{
    /// <summary>
    /// Queues actions that run on a later frame than the one that posted them, from a hidden object
    /// kept across scene loads, never inside the caller's stack. An action that throws is logged
    /// and the rest still run.
    /// </summary>
    internal sealed class SdkFrames : MonoBehaviour
    {
        private struct Entry
        {
            public int frame;
            public Action action;
        }

        private static SdkFrames runner;
        private static readonly List<Entry> queued = new List<Entry>();

        static SdkFrames()
        {
            Player.ResetHooks += () => queued.Clear();
        }

        public static void Post(Action action)
        {
            queued.Add(new Entry { frame = Time.frameCount, action = action });
            if (runner == null)
            {
                var go = new GameObject("[Sdk stand-in callbacks]");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                runner = go.AddComponent<SdkFrames>();
            }
        }

        void Update()
        {
            int frame = Time.frameCount;
            var due = queued.FindAll(e => e.frame < frame);
            if (due.Count == 0)
            {
                return;
            }
            queued.RemoveAll(e => e.frame < frame);
            foreach (var entry in due)
            {
                try
                {
                    entry.action();
                }
                catch (Exception e)
                {
                    Player.LogException(e);
                }
            }
        }
    }
}
