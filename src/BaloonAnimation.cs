/*
 * Sends a balloon once toward a random point and can put it back. Awake stores the local start
 * position that SetStartPosition restores, and Animate tweens the world position to a random
 * nearby point over a random duration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BaloonAnimation : MonoBehaviour
{
    public float durationRangeStart;
    public float durationRangeEnd;
    public Ease easing = Ease.Linear;

    public Vector3 endPositionToStartRS;
    public Vector3 endPositionToStartRE;

    private Vector3 startPos;

    private void Awake()
    {
        startPos = transform.localPosition;
    }

    public void SetStartPosition()
    {
        transform.localPosition = startPos;
    }

    public void Animate()
    {
        // Each axis offset lies between the RE and RS values, e.g. y between 2 and 5; z is
        // unchanged.
        var randPos = transform.position + new Vector3(Random.Range(endPositionToStartRE.x, endPositionToStartRS.x), Random.Range(endPositionToStartRE.y, endPositionToStartRS.y), 0f);

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(randPos, Random.Range(durationRangeStart, durationRangeEnd)));
        seq.SetEase(easing);
    }
}
