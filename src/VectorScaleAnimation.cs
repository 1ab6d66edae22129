/*
 * Loops a scale tween from the object's starting scale to scaleEnd over duration seconds, using
 * the set easing and loop type.
 */
using DG.Tweening;
using UnityEngine;

public class VectorScaleAnimation : MonoBehaviour
{
	public Vector3 scaleEnd;

	private Transform trans;

	public float duration = 0.2f;

	public Ease easing = Ease.Linear;

	public LoopType loopT = LoopType.Yoyo;

	private void Start()
	{
		trans = GetComponent<Transform>();
		trans.DOScale(scaleEnd, duration).SetEase(easing).SetLoops(-1, loopT);
	}
}
