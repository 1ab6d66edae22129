/*
 * After delay seconds, moves the object to endPosition while shrinking it to zero, with both
 * tweens starting together, then restarts from the original position and scale forever.
 */
using UnityEngine;
using DG.Tweening;

public class BallsLobbyAnimation : MonoBehaviour
{
    public float durationRange = 4f;
    public float delay;

    public Vector3 endPosition;
    public Ease easing = Ease.Linear;

    void Start()
    {
        Invoke("Animate", delay);
    }

    void Animate()
    {
        Sequence seq = DOTween.Sequence();
        seq.Insert(0, transform.DOLocalMove(endPosition, durationRange));
        seq.Insert(0, transform.DOScale(Vector3.zero, durationRange));
        seq.SetEase(easing);
        seq.SetLoops(-1, LoopType.Restart);
    }
}
