/*
 * Bobs the object a few times, then drifts it up and right while shrinking it, forever. Start
 * builds one DOTween sequence from the starting local position and yoyo-loops the whole sequence,
 * so each pass plays forward and then back.
 */
using UnityEngine;
using DG.Tweening;

public class AerostatAnimation : MonoBehaviour
{
    private Transform trans;

    public float yRangeStart = 0.11f;
    public float yRangeEnd = 0.06f;
    public float durationRangeStart = 0.2f;
    public float durationRangeEnd = 0.3f;
    public int loopCount = 5;
    public float moveDuration = 3f;
    public Ease easing = Ease.Linear;

    void Start()
    {
        trans = GetComponent<Transform>();
        var intialY = trans.localPosition.y;
        var intialX = trans.localPosition.x;

        
        var duration = Random.Range(durationRangeStart, durationRangeEnd);
        
        Sequence seq = DOTween.Sequence();
        seq.Append(trans.DOLocalMoveY(Random.Range(intialY + yRangeStart, intialY + yRangeEnd), duration).SetEase(easing).SetLoops(loopCount, LoopType.Yoyo));
        seq.Append(trans.DOLocalMove(new Vector3(intialX + 4, intialY +4, trans.localPosition.z), moveDuration).SetEase(Ease.Linear));
        // Inserted at the moment the bobbing ends, because that loop lasts duration × loopCount
        // (e.g. 0.25 × 5 = 1.25 s), so the shrinking runs alongside the drift.
        seq.Insert(duration * loopCount, trans.DOScale(new Vector3(.7f, .7f, .7f), moveDuration));
        seq.AppendInterval(5f);
        seq.SetLoops(-1, LoopType.Yoyo);        
    }
}
