/*
 * Bobs the object on local Y with a single endless tween built in Awake. Its target and duration
 * are drawn once from the configured ranges. Other scripts pause, play or query this tween through
 * the public methods.
 */
using UnityEngine;
using DG.Tweening;

public class FloatingAnimation : MonoBehaviour {

    public float yRangeStart = 0.11f;
    public float yRangeEnd = 0.06f;

    public float durationRangeStart = 0.2f;
    public float durationRangeEnd = 0.3f;

    public Ease easing = Ease.Linear;
    public LoopType loopT = LoopType.Yoyo;

    Transform trans;
    public Tweener tweener;

    public bool zoomConnectedAnimation;

    void Awake () {
        trans = GetComponent<Transform> ();

        float yPos = trans.localPosition.y;

        // The target is the start Y plus a random offset between the two range values. With the
        // defaults and a start Y of 1, it falls between 1.06 and 1.11.
        tweener = trans.DOLocalMoveY (UnityEngine.Random.Range (yPos + yRangeStart, yPos + yRangeEnd), UnityEngine.Random.Range (durationRangeStart, durationRangeEnd)).SetEase (easing).SetLoops(-1, loopT);

        // Zoom-connected instances start paused and move only after PlayTweener.
        if(zoomConnectedAnimation)
            tweener.Pause ();
	}


    public bool TweenerIsPlaying(){

        return tweener.IsPlaying ();

    }

    public void PauseTweener(){
        tweener.Pause ();
    }

    public void PlayTweener(){
        tweener.Play ();
    }

}
