/*
 * Fades a sprite or UI Image to transparent white after a delay, waits one second, and repeats
 * forever. It can optionally play a random wheel clip at a varied pitch on each cycle.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LightAnimation : MonoBehaviour {

    public float animationDelay;

    SpriteRenderer lightImage;
    Image lightImageUI;
    public bool uiAnimation;

    public bool playSound;
    public AudioSource audioSource;
    public AudioClip[] wheelClips;

    /// <summary>
    /// uiAnimation decides which component is fetched, and Animate reads only that one.
    /// </summary>
    void Awake(){
        if (uiAnimation) {
            lightImageUI = GetComponent<Image> ();
        } else {
            lightImage = GetComponent<SpriteRenderer> ();
        }
    }

	void Start () {
        Invoke ("Animate", animationDelay);
	}

    void Sound(){
        audioSource.pitch = UnityEngine.Random.Range (0.95f, 1.05f);
        audioSource.PlayOneShot (wheelClips [UnityEngine.Random.Range (0, wheelClips.Length)]);
    }


    void Animate(){

        Sequence lightSequence = DOTween.Sequence ();
        if (uiAnimation) {
            lightSequence.Append (lightImageUI.DOColor(new Color(1,1,1,0), 0.5f));
        } else {
            lightSequence.Append (lightImage.DOColor(new Color(1,1,1,0), 0.5f));
        }

        // OnStepComplete fires at the end of each loop cycle, so the sound plays once per fade
        // plus interval.
        if(playSound) 
            lightSequence.OnStepComplete (() => Sound ());

        lightSequence.AppendInterval (1f);

        lightSequence.SetLoops (-1, LoopType.Restart).SetSpeedBased();
    }
}
