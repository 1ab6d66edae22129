// Stand-in for DOTween's TweenSettingsExtensions: chained settings, callbacks and sequence building.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        static bool Settable(Tween t)
        {
            return t != null && t.active;
        }

        static bool NotStarted(Tween t)
        {
            return Settable(t) && !t.startupDone;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (NotStarted(t))
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (Settable(t))
            {
                t.id = id;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (Settable(t))
            {
                t.target = target;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (NotStarted(t))
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (NotStarted(t))
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (Settable(t))
            {
                t.easeType = ease;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (Settable(t))
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = overshoot;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (Settable(t))
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (NotStarted(t))
            {
                t.delay = delay < 0f ? 0f : delay;
                t.delayComplete = t.delay <= 0f;
            }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (NotStarted(t) && t is Tweener)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        // Has no effect on sequences, as in DOTween.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (NotStarted(t) && t is Tweener)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (Settable(t))
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        /// <summary>
        /// updateType is ignored in this stub; in DOTween it picks the loop that drives the tween
        /// (normal, late, fixed or manual update).
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (Settable(t))
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onPlay = action;
            }
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onPause = action;
            }
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onRewind = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Settable(t))
            {
                t.onKill = action;
            }
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            if (Settable(t))
            {
                t.onWaypointChange = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null)
            {
                s.AddTween(s.duration, t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null)
            {
                s.AddTween(s.lastInsertAt, t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null)
            {
                s.AddTween(atPosition, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null)
            {
                s.AddInterval(interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null)
            {
                s.AddCallback(s.duration, callback);
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null)
            {
                s.AddCallback(atPosition, callback);
            }
            return s;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath,
            AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            if (NotStarted(t))
            {
                t.plugOptions.isClosedPath = closePath;
                t.plugOptions.lockPositionAxis = lockPosition;
                t.plugOptions.lockRotationAxis = lockRotation;
            }
            return t;
        }
    }
}
