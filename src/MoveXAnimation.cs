/*
 * Starts one endless tween on local X in Start. Its target, duration and start delay are each
 * drawn at random from the configured ranges.
 */
using UnityEngine;
using DG.Tweening;

public class MoveXAnimation : MonoBehaviour
{

    public float xRangeStart = 0.11f;
    public float xRangeEnd = 0.06f;

    public float durationRangeStart = 0.2f;
    public float durationRangeEnd = 0.3f;

    public float delayRangeStart;
    public float delayRangeEnd;

    public Ease easing = Ease.Linear;
    public LoopType loopT;

    public bool isRelative;

    Transform trans;

    void Start()
    {
        trans = GetComponent<Transform>();

        float xPos = trans.localPosition.x;

        // The target is the start X plus a random offset between the two range values. The delay
        // applies only before the first cycle.
        trans.DOLocalMoveX(Random.Range(xPos + xRangeStart, xPos + xRangeEnd), Random.Range(durationRangeStart, durationRangeEnd)).SetEase(easing).SetLoops(-1, loopT).SetRelative (isRelative).SetDelay (Random.Range (delayRangeStart, delayRangeEnd));
    }

}
