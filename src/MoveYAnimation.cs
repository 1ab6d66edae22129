/*
 * Builds an endless sequence that moves local Y to a random target over a random duration and then
 * waits delayTime. If soundScr is assigned, the sequence also calls it.
 */
using UnityEngine;
using DG.Tweening;

public class MoveYAnimation : MonoBehaviour
{

    public float yRangeStart = 0.11f;
    public float yRangeEnd = 0.06f;

    public float durationRangeStart = 0.2f;
    public float durationRangeEnd = 0.3f;

    public Ease easing = Ease.Linear;
    public LoopType loopT;

    public float delayTime;

    public bool isRelative;

    Transform trans;

    public PlaySoundForAnim soundScr;

    void Start()
    {
        trans = GetComponent<Transform>();

        float yPos = trans.localPosition.y;
    
        Sequence moveYSeq = DOTween.Sequence ();
        moveYSeq.Append(trans.DOLocalMoveY(Random.Range(yPos + yRangeStart, yPos + yRangeEnd), Random.Range(durationRangeStart, durationRangeEnd)).SetEase(easing).SetRelative(isRelative));
        moveYSeq.AppendInterval (delayTime);
        // With a Yoyo loop type, every other cycle plays backward, including the interval, so the
        // wait comes before the move on those cycles.
        moveYSeq.SetLoops (-1, loopT);

        if (soundScr) {
            moveYSeq.AppendCallback (() => soundScr.PlaySound());
        }
    }

}
