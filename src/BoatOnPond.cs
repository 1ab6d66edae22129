/*
 * Moves a boat back and forth along local X in an endless DOTween loop and plays a one-shot sound
 * at the start of each leg. Start builds the loop and leaves it paused, and it runs only after
 * PlaySeq.
 */
using UnityEngine;
using DG.Tweening;

public class BoatOnPond : MonoBehaviour
{
    public AudioSource audioSrc;
    public AudioClip audioClp;

    Sequence shipSeq;

    void Start()
    {
        shipSeq = DOTween.Sequence();

        shipSeq.AppendCallback (() => PlaySound());
        shipSeq.Append (transform.DOLocalMoveX(1.62f, 5f).SetEase (Ease.OutQuad));

        shipSeq.AppendCallback(() => PlaySound());
        shipSeq.Append (transform.DOLocalMoveX(-1.62f, 5f).SetEase (Ease.OutQuad));

        shipSeq.AppendInterval(0.5f);

        shipSeq.SetLoops (-1, LoopType.Restart);

        StopSeq ();
    }


    void PlaySound(){
        audioSrc.PlayOneShot (audioClp);
    }

    public void PlaySeq(){
        shipSeq.Play ();
    }

    public void StopSeq(){
        // Jumps to time zero and leaves the sequence paused, so StopSeq rewinds the boat to its
        // start instead of freezing it mid-crossing.
        shipSeq.Goto (0f, false);
    }
}
