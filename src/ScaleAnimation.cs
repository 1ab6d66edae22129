/*
 * Gives an object an endless pulsing scale tween whose target size and duration are picked at
 * random once, and exposes it as scaleTweener so controllers can pause and play it.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleAnimation : MonoBehaviour
{
	public bool onlyXScale = false;

	private Transform trans;

	public float scaleRangeStart = 0.11f;

	public float scaleRangeEnd = 0.06f;

	public float durationRangeStart = 0.2f;

	public float durationRangeEnd = 0.3f;

	public Ease easing = Ease.Linear;

	public LoopType loopT = LoopType.Yoyo;

	public bool stopOnStart = false;

	public Tweener scaleTweener;

	private void Start()
	{
		trans = GetComponent<Transform>();
		float x = trans.localScale.x;
		// The target is offset from the current x scale; with x 1 and the defaults it lands
		// between 1.06 and 1.11. With onlyXScale, y and z go to 1 rather than keep their current
		// values.
		float num = UnityEngine.Random.Range(x + scaleRangeStart, x + scaleRangeEnd);
		if (onlyXScale)
		{
			scaleTweener = trans.DOScale(new Vector3(num, 1f, 1f), UnityEngine.Random.Range(durationRangeStart, durationRangeEnd)).SetEase(easing).SetLoops(-1, loopT);
		}
		else
		{
			scaleTweener = trans.DOScale(new Vector3(num, num, num), UnityEngine.Random.Range(durationRangeStart, durationRangeEnd)).SetEase(easing).SetLoops(-1, loopT);
		}
		if (stopOnStart)
		{
			scaleTweener.Pause();
		}
	}
}
