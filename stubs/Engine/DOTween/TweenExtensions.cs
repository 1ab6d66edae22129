// Stand-in for DOTween's TweenExtensions: control and state of a single tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(true);
            }
            t.DoKill();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.DoPause();
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.DoPlay();
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t != null)
            {
                t.DoRestart(includeDelay, changeDelayTo);
            }
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null)
            {
                t.DoComplete(withCallbacks);
            }
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null)
            {
                t.DoGoto(to, andPlay);
            }
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return -1f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return -1f;
            }
            if (includeLoops || t.duration <= 0f)
            {
                return t.position;
            }
            return t.position - t.completedLoops * t.duration;
        }
    }
}
