// Stand-in for DOTween Pro's animation component base: inspector settings and events shared by DOTweenAnimation and DOTweenPath.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isIndependentUpdate;
        public bool isSpeedBased;
        public bool autoPlay = true;
        public bool autoKill = true;

        public UnityEvent onStart;
        public UnityEvent onPlay;
        public UnityEvent onUpdate;
        public UnityEvent onStepComplete;
        public UnityEvent onComplete;
        public UnityEvent onTweenCreated;
        public UnityEvent onRewind;

        public Tween tween;

        // Kept outside the component so that a copy made by Instantiate builds its own tween.
        static readonly ConditionalWeakTable<ABSAnimationComponent, object> created = new ConditionalWeakTable<ABSAnimationComponent, object>();

        // Builds the component's tween (null when its settings name nothing to tween).
        protected abstract Tween BuildTween();

        // The tween is made at Start, or earlier when a script controls the component first.
        internal void CreateTween()
        {
            if (created.TryGetValue(this, out _))
            {
                return;
            }
            created.Add(this, null);
            tween = null;
            Tween t = BuildTween();
            if (t == null)
            {
                return;
            }
            tween = t;
            t.SetTarget(gameObject).SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill).SetEase(easeType)
                .SetRelative(isRelative).SetSpeedBased(isSpeedBased).SetUpdate(isIndependentUpdate);
            if (!string.IsNullOrEmpty(id))
            {
                t.SetId(id);
            }
            t.OnKill(() => tween = null);
            if (onStart != null)
            {
                t.OnStart(onStart.Invoke);
            }
            if (onPlay != null)
            {
                t.OnPlay(onPlay.Invoke);
            }
            if (onUpdate != null)
            {
                t.OnUpdate(onUpdate.Invoke);
            }
            if (onStepComplete != null)
            {
                t.OnStepComplete(onStepComplete.Invoke);
            }
            if (onComplete != null)
            {
                t.OnComplete(onComplete.Invoke);
            }
            if (onRewind != null)
            {
                t.OnRewind(onRewind.Invoke);
            }
            if (!autoPlay)
            {
                t.Pause();
            }
            if (onTweenCreated != null)
            {
                onTweenCreated.Invoke();
            }
        }

        protected virtual void Start()
        {
            CreateTween();
        }

        protected virtual void OnDestroy()
        {
            if (tween != null && tween.IsActive() && ReferenceEquals(tween.target, gameObject))
            {
                tween.Kill();
            }
            tween = null;
        }

        // The controls act on every tween of this GameObject, as DOTween Pro's do.
        public void DOPlay()
        {
            CreateTween();
            DOTween.Play(gameObject);
        }

        public void DOPause()
        {
            CreateTween();
            DOTween.Pause(gameObject);
        }

        public void DORestart()
        {
            CreateTween();
            DOTween.Restart(gameObject);
        }

        public void DOComplete()
        {
            CreateTween();
            DOTween.Complete(gameObject);
        }

        public void DOKill()
        {
            CreateTween();
            DOTween.Kill(gameObject);
            tween = null;
        }
    }
}
