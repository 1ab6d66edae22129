/*
 * Starts or stops a music source together with a group of floating tweens. Start calls StopSeq, so
 * everything begins silent and paused.
 */
using UnityEngine;
using Lean.Touch;

public class ChemicalsController : MonoBehaviour {

    public FloatingAnimation[] floatAnimation;
    public AudioSource chemMusic;

	void Start () {
        StopSeq ();
	}


    public void PlaySeq(){

        // The music source is optional and is skipped when unassigned.
        if (chemMusic) {
            chemMusic.Play ();
        }

        foreach (FloatingAnimation scr in floatAnimation) {
            scr.PlayTweener ();
        }
    }

    public void StopSeq(){

        if (chemMusic) {
            chemMusic.Stop ();
        }

        foreach (FloatingAnimation scr in floatAnimation) {
            scr.PauseTweener ();
        }
    }

}
