/*
 * Pulses a UI circle in an endless loop. It fades to white over the first quarter of animDur,
 * fades out over the rest, and scales to 1.25 over the whole span.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LocateMeAnimation : MonoBehaviour {

    public float animDur;
    public float delayDur;

    Image circleImage;

    void Awake(){
        circleImage = GetComponent<Image> ();
    }


	void Start () {

        Sequence animSeq = DOTween.Sequence ();
        animSeq.Insert (0f,circleImage.DOColor (Color.white, animDur / 4f));
        // With an animDur of 2, the fade-in runs from 0 to 0.5 seconds and the fade-out from 0.5
        // to 2 seconds.
        animSeq.Insert (animDur  / 4f,circleImage.DOColor (new Color(1,1,1,0), animDur / 4f * 3f));

        animSeq.Insert (0f,transform.DOScale (new Vector3(1.25f, 1.25f, 1.25f), animDur));

        animSeq.SetLoops (-1, LoopType.Restart);

        animSeq.AppendInterval (delayDur);

    }
	
}
