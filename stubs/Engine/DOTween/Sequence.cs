// Stand-in for DOTween's Sequence: a timeline that owns nested tweens, intervals and callbacks.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        internal readonly List<Item> items = new List<Item>();
        internal float lastInsertAt;

        int lastLoopIndex;
        float lastSeqPosition;
        // True while the timeline stands at 0 and the callbacks placed at 0 have not been called.
        bool freshStart = true;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal bool CanAdd
        {
            get { return active && !startupDone; }
        }

        internal void AddTween(float at, Tween t)
        {
            if (!CanAdd || t == null || !t.active || t.IsNested || t == this || t.startupDone)
            {
                return;
            }
            DOTween.Remove(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            // Nested tweens cannot loop forever.
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            if (at < 0f)
            {
                at = 0f;
            }
            items.Add(new Item { at = at, tween = t });
            lastInsertAt = at;
            float end = at + t.delay + t.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            if (!CanAdd)
            {
                return;
            }
            if (at < 0f)
            {
                at = 0f;
            }
            items.Add(new Item { at = at, callback = callback });
            lastInsertAt = at;
            if (at > duration)
            {
                duration = at;
            }
        }

        internal void AddInterval(float interval)
        {
            if (!CanAdd)
            {
                return;
            }
            lastInsertAt = duration;
            duration += interval;
        }

        /// <summary>
        /// Empty in this stub. DOTween's sequence startup also sorts the nested items by start
        /// time, whereas here they keep their insertion order.
        /// </summary>
        internal override void Startup()
        {
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.Deactivate();
                }
            }
        }

        internal override void ApplyAt(int loopIndex, float loopPosition, bool internalCallbacks)
        {
            float target = SequencePosition(loopIndex, loopPosition);
            bool yoyo = loopType == LoopType.Yoyo;
            if (loopIndex < lastLoopIndex)
            {
                // Going back over loops (a goto or a restart): rewind to the very start first.
                MoveChildren(lastSeqPosition, 0f, false);
                lastLoopIndex = 0;
                lastSeqPosition = 0f;
                if (!active)
                {
                    return;
                }
            }
            if (loopIndex == lastLoopIndex)
            {
                MoveChildren(lastSeqPosition, target, internalCallbacks);
            }
            else
            {
                float end = yoyo && lastLoopIndex % 2 == 1 ? 0f : duration;
                MoveChildren(lastSeqPosition, end, internalCallbacks);
                if (!active)
                {
                    return;
                }
                float start = yoyo && loopIndex % 2 == 1 ? duration : 0f;
                if (end != start)
                {
                    // Restart (and Incremental) rewinds the nested tweens without their
                    // callbacks; a Yoyo that skipped a whole pass plays it back.
                    MoveChildren(end, start, yoyo && internalCallbacks);
                    if (!active)
                    {
                        return;
                    }
                }
                MoveChildren(start, target, internalCallbacks);
            }
            lastLoopIndex = loopIndex;
            lastSeqPosition = target;
        }

        float SequencePosition(int loopIndex, float loopPosition)
        {
            if (duration <= 0f)
            {
                return 0f;
            }
            float p = loopPosition;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                p = duration - p;
            }
            if (easeType != Ease.Linear)
            {
                p = EaseManager.Evaluate(easeType, p / duration, easeOvershootOrAmplitude, easePeriod) * duration;
            }
            if (p < 0f)
            {
                p = 0f;
            }
            if (p > duration)
            {
                p = duration;
            }
            return p;
        }

        // Moves the timeline from one position to another: nested tweens that the move crosses
        // are updated in time order, and callbacks on the way are called.
        void MoveChildren(float from, float to, bool callbacks)
        {
            if (to >= from)
            {
                bool includeFrom = from <= 0f && freshStart;
                if (callbacks || to > 0f)
                {
                    freshStart = false;
                }
                for (int i = 0; i < items.Count && active; i++)
                {
                    Item item = items[i];
                    if (item.tween == null)
                    {
                        if (callbacks && item.at <= to && (item.at > from || (includeFrom && item.at >= from)))
                        {
                            Fire(item.callback);
                        }
                        continue;
                    }
                    Tween t = item.tween;
                    float start = item.at + t.delay;
                    float end = start + t.FullDuration;
                    if (start > to + TimeEpsilon || end < from)
                    {
                        continue;
                    }
                    if (end == from && t.startupDone && t.isComplete && !includeFrom)
                    {
                        continue;
                    }
                    t.GotoPosition(to - start, callbacks, callbacks);
                }
            }
            else
            {
                if (to <= 0f)
                {
                    freshStart = !callbacks;
                }
                for (int i = items.Count - 1; i >= 0 && active; i--)
                {
                    Item item = items[i];
                    if (item.tween == null)
                    {
                        if (callbacks && item.at >= to && item.at < from)
                        {
                            Fire(item.callback);
                        }
                        continue;
                    }
                    Tween t = item.tween;
                    float start = item.at + t.delay;
                    float end = start + t.FullDuration;
                    if (!t.startupDone || start > from || end < to)
                    {
                        continue;
                    }
                    if (start == from && t.position <= 0f)
                    {
                        continue;
                    }
                    t.GotoPosition(to - start, false, false);
                }
            }
        }
    }
}
