/*
 * Spins the object one full turn on z every 40 s, in two 180-degree halves, forever.
 */
using DG.Tweening;
using UnityEngine;

public class WheelAnimation : MonoBehaviour
{
	private void Start()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(base.transform.DORotate(new Vector3(0f, 0f, 180f), 20f).SetEase(Ease.Linear));
		sequence.Append(base.transform.DORotate(new Vector3(0f, 0f, 360f), 20f).SetEase(Ease.Linear));
		sequence.SetLoops(-1);
	}
}
