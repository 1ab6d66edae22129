// Stand-in for DOTween's static entry point: creates sequences and generic tweens, keeps the list of running tweens, filters them by target or id.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        public static float defaultEaseOvershootOrAmplitude = 1.70158f;
        public static float defaultEasePeriod = 0f;
        public static bool defaultAutoKill = true;
        public static bool defaultAutoPlay = true;

        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent manager;

        static DOTween()
        {
            // A fresh player drops every tween with the world they belonged to.
            Player.ResetHooks += () =>
            {
                tweens.Clear();
                manager = null;
            };
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Register(s);
            return s;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var t = new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, new FloatPlugin());
            Register(t);
            return t;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                if (complete)
                {
                    t.DoComplete(true);
                }
                if (t.active)
                {
                    t.DoKill();
                }
                count++;
            }
            return count;
        }

        public static int Pause(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                if (t.isPlaying)
                {
                    t.DoPause();
                    count++;
                }
            }
            return count;
        }

        public static int Play(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                if (!t.isPlaying && !t.isComplete)
                {
                    t.DoPlay();
                    count++;
                }
            }
            return count;
        }

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                t.DoRestart(includeDelay, changeDelayTo);
                count++;
            }
            return count;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween t in Filter(targetOrId))
            {
                if (!t.isComplete && t.loops >= 0)
                {
                    t.DoComplete(withCallbacks);
                    count++;
                }
            }
            return count;
        }

        static List<Tween> Filter(object targetOrId)
        {
            List<Tween> found = new List<Tween>();
            if (targetOrId == null)
            {
                return found;
            }
            foreach (Tween t in tweens)
            {
                if (t.active && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    found.Add(t);
                }
            }
            return found;
        }

        // Adds a new tween to the running list; the hidden manager object is made on first use.
        internal static void Register(Tween t)
        {
            if (manager == null)
            {
                // A new manager means the old one went with its world: its tweens go too.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                manager = go.AddComponent<DOTweenComponent>();
            }
            // A bool is used here, while DOTween's defaultAutoPlay is an AutoPlay enum that can
            // autoplay sequences and tweeners separately.
            t.isPlaying = defaultAutoPlay;
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void KillQuietly(Tween t)
        {
            t.Deactivate();
            tweens.Remove(t);
        }

        // True when the target is an engine object that has been destroyed.
        internal static bool IsDestroyed(object target)
        {
            Object o = target as Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal static void Update(DOTweenComponent caller, float deltaTime, float unscaledDeltaTime)
        {
            if (!ReferenceEquals(caller, manager))
            {
                return;
            }
            Tween[] running = tweens.ToArray();
            foreach (Tween t in running)
            {
                if (t.active && !t.IsNested)
                {
                    t.RootUpdate(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden object's script that moves every running tween once a frame.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(this, Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
