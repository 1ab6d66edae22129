// Stand-in for Unity's coroutine handles and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal object waiting;
        internal bool done, waitsEndOfFrame;
        int waitFrame;
        float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal void Finish() => Stop();

        internal void Wait(object current)
        {
            waiting = current ?? this;
            waitFrame = Time.frameCount;
            waitsEndOfFrame = current is WaitForEndOfFrame;
            if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (waiting)
            {
                case WaitForSeconds _: return Time.time >= resumeTime - 1e-4f;
                case WaitForEndOfFrame _: return endOfFrame;
                case Coroutine c when c != this: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > waitFrame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float end;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; end = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < end - 1e-4f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool doneFlag;

        public virtual bool isDone => doneFlag;

        /// <summary>
        /// Reports only 0, 0.9 or 1, where Unity reports how far the load has actually got.
        /// </summary>
        public virtual float progress => isDone ? 1f : allowSceneActivation ? 0f : 0.9f;

        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// A handler added after Complete never runs here, while Unity calls a handler added to an
        /// operation that has already finished.
        /// </summary>
        public event Action<AsyncOperation> completed;

        /// <summary>Marks the operation done and raises completed (stand-ins call it on the main thread).</summary>
        protected internal void Complete()
        {
            doneFlag = true;
            var handler = completed;
            completed = null;
            if (handler == null) return;
            try { handler(this); }
            catch (Exception e) { Player.LogException(e); }
        }
    }
}
