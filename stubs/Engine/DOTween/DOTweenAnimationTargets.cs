// Stand-in for DOTween Pro's DOTweenAnimation on renderer, UI and camera targets (colour, fade, ortho size).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public partial class DOTweenAnimation
    {
        T Find<T>() where T : Component
        {
            T found = target as T;
            if (found != null)
            {
                return found;
            }
            return GetComponent<T>();
        }

        Tween BuildComponentTween()
        {
            switch (animationType)
            {
                // Only a SpriteRenderer or a UI Graphic is tried; other targets DOTween Pro can
                // colour, such as a Light or a mesh Renderer's material, give no tween here.
                case AnimationType.Color:
                    {
                        SpriteRenderer sprite = Find<SpriteRenderer>();
                        if (sprite != null)
                        {
                            return sprite.DOColor(endValueColor, duration);
                        }
                        Graphic graphic = Find<Graphic>();
                        return graphic != null ? graphic.DOColor(endValueColor, duration) : null;
                    }
                case AnimationType.Fade:
                    {
                        SpriteRenderer sprite = Find<SpriteRenderer>();
                        if (sprite != null)
                        {
                            return sprite.DOFade(endValueFloat, duration);
                        }
                        Graphic graphic = Find<Graphic>();
                        if (graphic != null)
                        {
                            return graphic.DOFade(endValueFloat, duration);
                        }
                        CanvasGroup group = Find<CanvasGroup>();
                        return group != null ? group.DOFade(endValueFloat, duration) : null;
                    }
                case AnimationType.CameraOrthoSize:
                    {
                        Camera cam = Find<Camera>();
                        return cam != null ? cam.DOOrthoSize(endValueFloat, duration) : null;
                    }
                default:
                    return null;
            }
        }
    }
}
