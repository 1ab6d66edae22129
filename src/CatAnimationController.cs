/*
 * Fires one of three Animator triggers at random on a repeating timer between PlaySeq and StopSeq.
 * It also plays one-shot ear and feet clips on request.
 */
using UnityEngine;
using Lean.Touch;

public class CatAnimationController : MonoBehaviour {

    Animator catAnimator;
    public AudioSource catAudioSource;
    public AudioClip earsClip;
    public AudioClip feetClip;
	
    void Start () {
        catAnimator = GetComponent<Animator> ();
	}

    void SwitchAnimation(){

        // The integer Random.Range excludes its maximum, so the index is 0, 1 or 2, and the
        // default branch never runs.
        int animationIndex = UnityEngine.Random.Range (0, 3);

        switch (animationIndex) {

            case 0:
                catAnimator.SetTrigger ("Ear");
                break;

            case 1:
                catAnimator.SetTrigger ("Hands");
                break;

            case 2:
                catAnimator.SetTrigger ("Blink");
                break;

            default:
                break;
        }

    }

    public void PlaySeq(){
        // The first switch comes after 5 seconds and then one every 6. Calling PlaySeq again
        // without StopSeq schedules a second repeating invoke.
        InvokeRepeating ("SwitchAnimation", 5f, 6f);
    }

    public void StopSeq(){
        if (IsInvoking ("SwitchAnimation")) {
            CancelInvoke ("SwitchAnimation");
        }
    }

    public void PlayEarsSound(){

        catAudioSource.PlayOneShot (earsClip);

    }

    public void PlayFeetSound(){

        catAudioSource.PlayOneShot (feetClip);

    }
}
