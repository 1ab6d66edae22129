// Stand-in for DOTween's shortcuts on scene components: Camera ortho size, SpriteRenderer colour and fade, AudioSource volume fade.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return FloatTween(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ShortcutExtensions.ColorTween(target, () => target.color, x => target.color = x, endValue, duration, false);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.ColorTween(target, () => target.color, x => target.color = x, new Color(0f, 0f, 0f, endValue), duration, true);
        }
    }

    public static class DOTweenModuleAudio
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            if (endValue < 0f)
            {
                endValue = 0f;
            }
            else if (endValue > 1f)
            {
                endValue = 1f;
            }
            return ShortcutExtensions.FloatTween(target, () => target.volume, x => target.volume = x, endValue, duration);
        }
    }
}
