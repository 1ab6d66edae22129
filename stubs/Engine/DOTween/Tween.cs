// Stand-in for DOTween's Tween: the shared timeline of tweeners and sequences (delay, loops, ease, callbacks, play state).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;
        public TweenCallback onPlay;
        public TweenCallback onPause;
        public TweenCallback onRewind;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback onStart;
        public TweenCallback<int> onWaypointChange;
        public float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude;
        public float easePeriod = DOTween.defaultEasePeriod;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal bool isIndependentUpdate;
        internal bool autoKill = DOTween.defaultAutoKill;

        internal bool active = true;
        internal bool isPlaying;
        internal bool isComplete;
        internal bool startupDone;
        internal bool delayComplete;
        internal bool playedOnce;
        internal float elapsedDelay;
        internal float position;
        internal int completedLoops;
        internal Sequence sequenceParent;

        internal const float TimeEpsilon = 0.0001f;

        internal bool IsNested
        {
            get { return sequenceParent != null; }
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Reads the start values (first time the tween is reached).
        internal abstract void Startup();

        // Puts the tween's values at the given loop and time inside that loop.
        internal abstract void ApplyAt(int loopIndex, float loopPosition, bool internalCallbacks);

        // Moves the tween to a time position (delay excluded, loops included) and fires the
        // callbacks that this crossing calls for.
        internal void GotoPosition(float to, bool ownCallbacks, bool internalCallbacks)
        {
            if (!active)
            {
                return;
            }
            if (!startupDone)
            {
                startupDone = true;
                Startup();
                if (ownCallbacks)
                {
                    Fire(onStart);
                    if (!active)
                    {
                        return;
                    }
                }
            }
            float full = FullDuration;
            if (to < 0f)
            {
                to = 0f;
            }
            // Sums of frame steps fall a hair short of exact ends: such a hair counts as the end.
            if (to > full - TimeEpsilon)
            {
                to = full;
            }
            int previousLoops = completedLoops;
            bool wasComplete = isComplete;
            int newLoops;
            int loopIndex;
            float loopPosition;
            bool reachedEnd;
            if (duration <= 0f)
            {
                newLoops = loops < 0 ? 1 : loops;
                loopIndex = Math.Max(newLoops - 1, 0);
                loopPosition = 0f;
                reachedEnd = loops >= 0;
            }
            else
            {
                double loopsDone = Math.Floor(to / duration);
                newLoops = loopsDone > int.MaxValue / 2 ? int.MaxValue / 2 : (int)loopsDone;
                loopPosition = to - newLoops * duration;
                loopIndex = newLoops;
                reachedEnd = loops >= 0 && to >= full;
                if (reachedEnd)
                {
                    newLoops = loops;
                    loopIndex = loops - 1;
                    loopPosition = duration;
                }
                if (loopPosition < 0f)
                {
                    loopPosition = 0f;
                }
            }
            position = to;
            ApplyAt(loopIndex, loopPosition, internalCallbacks);
            if (!active)
            {
                return;
            }
            completedLoops = newLoops;
            isComplete = reachedEnd;
            if (!ownCallbacks)
            {
                return;
            }
            Fire(onUpdate);
            int steps = Math.Min(newLoops - previousLoops, 100);
            for (int i = 0; i < steps && active; i++)
            {
                Fire(onStepComplete);
            }
            if (reachedEnd && !wasComplete && active)
            {
                Fire(onComplete);
            }
        }

        // One frame of a tween that is not inside a sequence.
        internal void RootUpdate(float deltaTime)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (DOTween.IsDestroyed(target))
            {
                DOTween.KillQuietly(this);
                return;
            }
            float dt = deltaTime * timeScale;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Fire(onPlay);
                if (!active || !isPlaying)
                {
                    return;
                }
            }
            try
            {
                GotoPosition(position + dt, true, true);
            }
            catch (TargetMissingException)
            {
                DOTween.KillQuietly(this);
                return;
            }
            catch (Exception e)
            {
                UnityEngine.Player.LogException(e);
                DOTween.KillQuietly(this);
                return;
            }
            if (active && isComplete)
            {
                isPlaying = false;
                if (autoKill)
                {
                    DoKill();
                }
            }
        }

        internal void DoPlay()
        {
            if (!active || IsNested || isPlaying || isComplete)
            {
                return;
            }
            isPlaying = true;
            if (playedOnce)
            {
                Fire(onPlay);
            }
        }

        internal void DoPause()
        {
            if (!active || IsNested || !isPlaying)
            {
                return;
            }
            isPlaying = false;
            Fire(onPause);
        }

        internal void DoKill()
        {
            if (!active)
            {
                return;
            }
            Deactivate();
            DOTween.Remove(this);
            Fire(onKill);
        }

        internal virtual void Deactivate()
        {
            active = false;
            isPlaying = false;
        }

        internal void DoComplete(bool withCallbacks)
        {
            if (!active || IsNested || loops < 0)
            {
                return;
            }
            delayComplete = true;
            playedOnce = true;
            if (!isComplete)
            {
                try
                {
                    GotoPosition(FullDuration, true, withCallbacks);
                }
                catch (TargetMissingException)
                {
                    DOTween.KillQuietly(this);
                    return;
                }
            }
            if (!active)
            {
                return;
            }
            isPlaying = false;
            if (autoKill)
            {
                DoKill();
            }
        }

        internal void DoGoto(float to, bool andPlay)
        {
            if (!active || IsNested)
            {
                return;
            }
            delayComplete = true;
            elapsedDelay = delay;
            try
            {
                GotoPosition(to, false, false);
            }
            catch (TargetMissingException)
            {
                DOTween.KillQuietly(this);
                return;
            }
            if (isComplete)
            {
                isPlaying = false;
                if (autoKill)
                {
                    DoKill();
                }
                return;
            }
            if (andPlay)
            {
                isPlaying = true;
            }
            else
            {
                isPlaying = false;
            }
        }

        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (!active || IsNested)
            {
                return;
            }
            if (changeDelayTo >= 0f)
            {
                delay = changeDelayTo;
            }
            if (startupDone)
            {
                try
                {
                    GotoPosition(0f, false, false);
                }
                catch (TargetMissingException)
                {
                    DOTween.KillQuietly(this);
                    return;
                }
                Fire(onRewind);
            }
            completedLoops = 0;
            isComplete = false;
            elapsedDelay = 0f;
            delayComplete = !includeDelay || delay <= 0f;
            isPlaying = true;
        }

        /// <summary>
        /// Every callback exception is caught and logged here; DOTween catches and logs callback
        /// errors only when safe mode is on, and otherwise lets them propagate to the caller.
        /// </summary>
        internal void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Player.LogException(e);
            }
        }

        internal void FireWaypoint(int index)
        {
            if (onWaypointChange == null)
            {
                return;
            }
            try
            {
                onWaypointChange(index);
            }
            catch (Exception e)
            {
                UnityEngine.Player.LogException(e);
            }
        }
    }

    // Thrown inside an update when a tween's target has been destroyed; the root tween is then
    // killed without a message, as DOTween's safe mode does.
    internal class TargetMissingException : Exception
    {
    }
}
