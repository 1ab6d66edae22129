/*
 * Plays or pauses all FloatingAnimation tweens in floatAnimations together, so one call starts or
 * stops the whole group.
 */
using UnityEngine;
using Lean.Touch;

public class LoadingAnimationController : MonoBehaviour {

    public FloatingAnimation[] floatAnimations;

    public void PlayAnimation(){
        for (int i = 0; i < floatAnimations.Length; i++) {
            floatAnimations [i].PlayTweener ();
        }
    }

    public void StopAnimation(){
        for (int i = 0; i < floatAnimations.Length; i++) {
            floatAnimations [i].PauseTweener ();
        }
    }

}
