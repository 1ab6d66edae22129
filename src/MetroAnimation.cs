/*
 * Drives a train once along local X with a one-shot sound at the start, then waits before
 * repeating. Start builds the loop paused, and PlaySeq resumes it.
 */
using UnityEngine;
using DG.Tweening;

public class MetroAnimation : MonoBehaviour {

    public AudioSource metroAudio;
    public AudioClip metroClip;

    Sequence trainSeq;

	void Start () {

        trainSeq = DOTween.Sequence();
        trainSeq.AppendCallback(() => PlaySound());
        trainSeq.Append(transform.DOLocalMoveX(8.19f, 2.5f));
        // Random.Range(10, 10) returns 10, so the wait between runs is always ten seconds.
        trainSeq.AppendInterval((float)UnityEngine.Random.Range(10, 10));
        trainSeq.SetLoops(-1, LoopType.Restart);
        StopSeq();
	}

    void PlaySound(){

        metroAudio.PlayOneShot (metroClip);

    }


    public void PlaySeq(){
        trainSeq.Play ();
    }

    public void StopSeq(){
        // Jumps to time zero and pauses, which rewinds the train to its start.
        trainSeq.Goto (0f, false);
    }

}
