// Stand-in for DOTween Pro's DOTweenAnimation: builds one tween from its inspector settings.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public partial class DOTweenAnimation : ABSAnimationComponent
    {
        /// <summary>
        /// Only these kinds exist here; DOTween Pro also offers others, such as Text and the shake
        /// and punch position or rotation kinds, which have no member in this stub.
        /// </summary>
        public enum AnimationType
        {
            None,
            Move,
            LocalMove,
            Rotate,
            LocalRotate,
            Scale,
            Color,
            Fade,
            PunchScale,
            UIWidthHeight,
            CameraOrthoSize
        }

        public AnimationType animationType;
        public Component target;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);
        public bool optionalBool0;
        public float optionalFloat0;
        public int optionalInt0;
        public RotateMode optionalRotationMode = RotateMode.Fast;

        protected override Tween BuildTween()
        {
            Transform tr = target as Transform;
            if (tr == null)
            {
                tr = transform;
            }
            switch (animationType)
            {
                case AnimationType.Move:
                    return tr.DOMove(endValueV3, duration, optionalBool0);
                case AnimationType.LocalMove:
                    return tr.DOLocalMove(endValueV3, duration, optionalBool0);
                case AnimationType.Rotate:
                    return tr.DORotate(endValueV3, duration, optionalRotationMode);
                case AnimationType.LocalRotate:
                    return tr.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                case AnimationType.Scale:
                    return tr.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                case AnimationType.PunchScale:
                    return tr.DOPunchScale(endValueV3, duration, optionalInt0, optionalFloat0);
                case AnimationType.UIWidthHeight:
                    {
                        RectTransform rt = tr as RectTransform;
                        if (rt == null)
                        {
                            return null;
                        }
                        return rt.DOSizeDelta(optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2, duration);
                    }
                default:
                    return BuildComponentTween();
            }
        }
    }
}
