/*
 * Loops one smoke puff as a DOTween sequence that drifts left or right through random points while
 * growing, shrinks it near the end, then restarts from its saved start pose. PlayAnim records that
 * pose and the direction and schedules Play after a delay. Play builds a new sequence each cycle
 * and calls itself again from that sequence's OnComplete.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SmokeAnim : MonoBehaviour
{
    public Image img;

    private string direction;
    private float duration;

    private float xMoveMin = 800f;
    private float xMoveMax = 1000f;
    private float yMoveMin = -20f;
    public float yMoveMax = 300f;
    public float scaleRangeMax = 5f;

    private Transform trans;
    private Vector3 startPos;
    private Vector3 startScale;

    public void PlayAnim(string _direction, float _delay, float _duration)
    {
        this.trans = this.transform;
        this.startPos = this.trans.localPosition;
        this.startScale = this.trans.localScale;

        this.direction = _direction;
        this.duration = _duration;

        // Invoke finds Play by its name, so the method name and this string must match.
        this.Invoke("Play", _delay);
    }

    public void Play()
    {
        this.trans.localPosition = this.startPos;
        this.trans.localScale = this.startScale;


        Sequence sequence = DOTween.Sequence();

        // Left runs four legs: to x -500, then to two random points with x between -800 and -1000
        // and y between -20 and yMoveMax, then 300 further left and 100 lower.
        if (this.direction == "left")
        {
            sequence.Append(this.trans.DOLocalMoveX(-500f, this.duration, false));
            sequence.Append(this.trans.DOLocalMove(new Vector3(-1 * Random.Range(this.xMoveMin, this.xMoveMax), Random.Range(this.yMoveMin, this.yMoveMax), 0f), this.duration, false));
            Vector3 _hold = new Vector3(-1 * Random.Range(this.xMoveMin, this.xMoveMax), Random.Range(this.yMoveMin, this.yMoveMax), 0f);
            sequence.Append(this.trans.DOLocalMove(_hold, this.duration, false));
            sequence.Append(this.trans.DOLocalMove(new Vector3(_hold.x - 300f, _hold.y - 100f, 0f), this.duration, false));
        }
        else if (this.direction == "right")
        {
            // Right runs three legs mirroring the left path with one random point. Any other
            // direction string gets only the scaling.
            sequence.Append(this.trans.DOLocalMoveX(500f, this.duration, false));
            Vector3 _hold = new Vector3(Random.Range(this.xMoveMin, this.xMoveMax), Random.Range(this.yMoveMin, this.yMoveMax), 0f);
            sequence.Append(this.trans.DOLocalMove(_hold, this.duration, false));
            sequence.Append(this.trans.DOLocalMove(new Vector3(_hold.x + 300f, _hold.y - 100f, 0f), this.duration, false));
        }

        // The puff reaches a random scale between 1.5 and scaleRangeMax over the first leg.
        float targetScale = Random.Range(1.5f, this.scaleRangeMax);

        sequence.Insert(0, trans.DOScale(Vector3.one * targetScale, duration));

        // At twice the duration it shrinks to one fifth of that scale over duration / 2.5; with
        // duration 1 that spans 2 s to 2.4 s.
        sequence.Insert(2f * this.duration, trans.DOScale(Vector3.one * targetScale / 5, this.duration / 2.5f));

        // The ease applies to the sequence's whole timeline, not to each leg.
        sequence.SetEase(Ease.InQuad);
        sequence.OnComplete(Play);

    }

}
