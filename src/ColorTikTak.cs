/*
 * Loops the color of a UI Image between its current color and targetColor with linear easing after
 * a delay. It uses the SpriteRenderer only when no Image is found.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ColorTikTak : MonoBehaviour {

    public Color targetColor;
    public float duration;
    public float delay;

    Image image;
    SpriteRenderer spriteRender;
	void Start () {

        image = GetComponent<Image> ();

        if (image) {

            image.DOColor (targetColor, duration).SetLoops(-1, LoopType.Yoyo).SetDelay (delay).SetEase (Ease.Linear);

            // Returning here keeps the SpriteRenderer path from running when an Image was found.
            return;
        }

        spriteRender = GetComponent<SpriteRenderer> ();

        spriteRender.DOColor (targetColor, duration).SetLoops(-1, LoopType.Yoyo).SetDelay (delay).SetEase (Ease.Linear);
	}

}
