// Stand-in for Lean Touch's LeanTouch: turns Unity's Input touches (or the mouse) into LeanFinger objects once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanTouch : MonoBehaviour
    {
        static List<LeanFinger> fingers = new List<LeanFinger>();
        static LeanTouch known;
        static int updatedFrame = -1;

        /// <summary>Enabled LeanTouch components; the first to run in a frame updates the fingers.</summary>
        public static List<LeanTouch> Instances = new List<LeanTouch>();

        /// <summary>Longest press, in seconds, that still counts as a tap or swipe.</summary>
        public float TapThreshold = 0.2f;

        /// <summary>Least movement, in pixels, that makes a short press a swipe instead of a tap.</summary>
        public float SwipeThreshold = 50f;

        static LeanTouch()
        {
            Player.ResetHooks += () =>
            {
                fingers = new List<LeanFinger>();
                Instances.Clear();
                known = null;
                updatedFrame = -1;
            };
        }

        /// <summary>The fingers touching now, plus those released this frame. Reading it creates a LeanTouch if the scenes have none.</summary>
        public static List<LeanFinger> Fingers
        {
            get
            {
                EnsureInstance();
                return fingers;
            }
            set { fingers = value ?? new List<LeanFinger>(); }
        }

        static void EnsureInstance()
        {
            if (known != null) return;
            LeanTouch[] all = FindObjectsOfType<LeanTouch>(true);
            if (all.Length > 0)
            {
                known = all[0];
                return;
            }
            known = new GameObject("LeanTouch").AddComponent<LeanTouch>();
        }

        void OnEnable()
        {
            if (!Instances.Contains(this)) Instances.Add(this);
        }

        /// <summary>While no LeanTouch runs, the fingers keep still and carry no events.</summary>
        void OnDisable()
        {
            Instances.Remove(this);
            if (Instances.Count > 0) return;
            foreach (LeanFinger f in fingers)
            {
                f.LastScreenPosition = f.ScreenPosition;
                f.Down = f.Up = f.Tap = f.Swipe = false;
            }
        }

        void Update()
        {
            if (updatedFrame == Time.frameCount) return;
            updatedFrame = Time.frameCount;
            UpdateFingers();
        }

        void UpdateFingers()
        {
            float dt = Time.unscaledDeltaTime;
            fingers.RemoveAll(f => f.Up || !f.Set);
            foreach (LeanFinger f in fingers)
            {
                f.LastScreenPosition = f.ScreenPosition;
                f.Down = f.Tap = f.Swipe = false;
                f.seen = false;
                f.Age += dt;
            }

            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    UnityEngine.Touch t = Input.GetTouch(i);
                    Track(t.fingerId, t.position, t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
                }
            }
            else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
            {
                Track(-1, Input.mousePosition, Input.GetMouseButton(0));
            }

            foreach (LeanFinger f in fingers)
            {
                if (!f.seen && f.Set) Release(f);
            }
        }

        void Track(int index, Vector2 position, bool set)
        {
            LeanFinger finger = fingers.Find(f => f.Index == index && f.Set);
            if (finger == null)
            {
                finger = new LeanFinger { Index = index, Set = true, Down = true, StartScreenPosition = position, LastScreenPosition = position };
                fingers.Add(finger);
            }
            finger.ScreenPosition = position;
            finger.seen = true;
            if (!set) Release(finger);
        }

        void Release(LeanFinger finger)
        {
            finger.Set = false;
            finger.Up = true;
            if (finger.Age > TapThreshold) return;
            if (Vector2.Distance(finger.ScreenPosition, finger.StartScreenPosition) < SwipeThreshold) finger.Tap = true;
            else finger.Swipe = true;
        }
    }
}
