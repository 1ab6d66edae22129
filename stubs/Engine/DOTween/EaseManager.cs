// Stand-in for DOTween's ease functions: maps a 0..1 time fraction to a 0..1 (or overshooting) value.
using System;

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        const float HalfPi = MathF.PI / 2f;
        const float TwoPi = MathF.PI * 2f;

        public static float Evaluate(Ease ease, float t, float overshootOrAmplitude, float period)
        {
            if (t <= 0f && ease != Ease.INTERNAL_Zero)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                // A custom ease runs linear here, since no AnimationCurve or ease function reaches
                // this method, unlike DOTween, which evaluates the custom curve.
                case Ease.INTERNAL_Custom:
                    return t;
                case Ease.InSine:
                    return 1f - MathF.Cos(t * HalfPi);
                case Ease.OutSine:
                    return MathF.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.Unset:
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    {
                        float u = t - 1f;
                        return u * u * u + 1f;
                    }
                case Ease.InOutCubic:
                    {
                        if (t < 0.5f)
                        {
                            return 4f * t * t * t;
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * u * u * u + 1f;
                    }
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                    {
                        float u = t - 1f;
                        return 1f - u * u * u * u;
                    }
                case Ease.InOutQuart:
                    {
                        if (t < 0.5f)
                        {
                            return 8f * t * t * t * t;
                        }
                        float u = t - 1f;
                        return 1f - 8f * u * u * u * u;
                    }
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.OutQuint:
                    {
                        float u = t - 1f;
                        return u * u * u * u * u + 1f;
                    }
                case Ease.InOutQuint:
                    {
                        if (t < 0.5f)
                        {
                            return 16f * t * t * t * t * t;
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * u * u * u * u * u + 1f;
                    }
                case Ease.InExpo:
                    return MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo:
                    return 1f - MathF.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    return t < 0.5f
                        ? 0.5f * MathF.Pow(2f, 20f * t - 10f)
                        : 1f - 0.5f * MathF.Pow(2f, -20f * t + 10f);
                case Ease.InCirc:
                    return 1f - MathF.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    {
                        float u = t - 1f;
                        return MathF.Sqrt(1f - u * u);
                    }
                case Ease.InOutCirc:
                    {
                        if (t < 0.5f)
                        {
                            return 0.5f * (1f - MathF.Sqrt(1f - 4f * t * t));
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * (MathF.Sqrt(1f - u * u) + 1f);
                    }
                case Ease.InElastic:
                    return InElastic(t, overshootOrAmplitude, period > 0f ? period : 0.3f);
                case Ease.OutElastic:
                    return 1f - InElastic(1f - t, overshootOrAmplitude, period > 0f ? period : 0.3f);
                case Ease.InOutElastic:
                    {
                        float p = period > 0f ? period : 0.45f;
                        return t < 0.5f
                            ? 0.5f * InElastic(2f * t, overshootOrAmplitude, p)
                            : 0.5f * (2f - InElastic(2f - 2f * t, overshootOrAmplitude, p));
                    }
                case Ease.InBack:
                    return InBack(t, overshootOrAmplitude);
                case Ease.OutBack:
                    return 1f - InBack(1f - t, overshootOrAmplitude);
                case Ease.InOutBack:
                    {
                        float s = overshootOrAmplitude * 1.525f;
                        return t < 0.5f
                            ? 0.5f * InBack(2f * t, s)
                            : 0.5f * (2f - InBack(2f - 2f * t, s));
                    }
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f
                        ? 0.5f * (1f - OutBounce(1f - 2f * t))
                        : 0.5f * OutBounce(2f * t - 1f) + 0.5f;
                // The flash eases are kept as their plain counterparts: nothing is drawn here.
                case Ease.Flash:
                    return t;
                case Ease.InFlash:
                    return t * t;
                case Ease.OutFlash:
                    return -t * (t - 2f);
                case Ease.InOutFlash:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.INTERNAL_Zero:
                    return 1f;
                default:
                    return t;
            }
        }

        static float InBack(float t, float s)
        {
            return t * t * ((s + 1f) * t - s);
        }

        static float InElastic(float t, float amplitude, float period)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            float a = amplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * MathF.Asin(1f / a);
            }
            float u = t - 1f;
            return -(a * MathF.Pow(2f, 10f * u) * MathF.Sin((u - s) * TwoPi / period));
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
