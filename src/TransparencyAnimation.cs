/*
 * Loops a colour tween of a UI Image toward opaque white using loopT, after a random 1-2 s delay,
 * with a duration picked at random from the configured range.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TransparencyAnimation : MonoBehaviour
{
	public float durationRangeStart = 1f;

	public float durationRangeEnd = 2f;

	public Ease easing = Ease.Linear;

	public LoopType loopT = LoopType.Yoyo;

	private Image ourImage;

	private void Start()
	{
		ourImage = GetComponent<Image>();
		ourImage.DOColor(Color.white, UnityEngine.Random.Range(durationRangeStart, durationRangeEnd)).SetEase(easing).SetDelay(UnityEngine.Random.Range(1f, 2f))
			.SetLoops(-1, loopT);
	}
}
