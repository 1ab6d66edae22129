/*
 * On each enable, fades the Image in from transparent to its own alpha, first completing any
 * running tween so that alpha is final.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OnEnableFader : MonoBehaviour
{
	void OnEnable ()
    {
        Image img = GetComponent<Image>();
        img.DOKill(true);
        Color col = img.color;
        float origAlpha = col.a;
        col.a = 0;
        img.color = col;
        img.DOFade(origAlpha, 1.0f);
    }
}
