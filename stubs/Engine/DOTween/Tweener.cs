// Stand-in for DOTween's Tweener and TweenerCore: a tween that drives one value through a getter and a setter.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
            easeType = DOTween.defaultEaseType;
        }

        // Sets the value for an eased fraction of one loop; incrementalLoops is the number of
        // whole changes already added by LoopType.Incremental.
        internal abstract void Evaluate(float eased, int incrementalLoops, bool callbacks);

        internal override void ApplyAt(int loopIndex, float loopPosition, bool internalCallbacks)
        {
            if (DOTween.IsDestroyed(target))
            {
                throw new TargetMissingException();
            }
            float t = duration > 0f ? loopPosition / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            float eased = EaseManager.Evaluate(easeType, t, easeOvershootOrAmplitude, easePeriod);
            int incremental = loopType == LoopType.Incremental ? loopIndex : 0;
            Evaluate(eased, incremental, internalCallbacks);
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal TweenPlugin<T1, T2, TPlugOptions> tweenPlugin;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            TweenPlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            tweenPlugin = plugin;
        }

        internal override void Startup()
        {
            startValue = tweenPlugin.ConvertToStartValue(this, getter());
            if (isRelative)
            {
                tweenPlugin.SetRelativeEndValue(this);
            }
            tweenPlugin.SetChangeValue(this);
            if (isSpeedBased && !IsNested)
            {
                float distance = tweenPlugin.Distance(this);
                duration = duration > 0f ? distance / duration : 0f;
            }
        }

        internal override void Evaluate(float eased, int incrementalLoops, bool callbacks)
        {
            tweenPlugin.Evaluate(this, eased, incrementalLoops, callbacks);
        }
    }
}
