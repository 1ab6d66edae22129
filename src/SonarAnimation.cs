/*
 * After startDelay seconds, starts an endless 3 s loop that stretches the object to a fixed scale
 * while fading circleImage to transparent, then snaps back.
 */
using DG.Tweening;
using UnityEngine;

public class SonarAnimation : MonoBehaviour
{
	public SpriteRenderer circleImage;

	public float startDelay;

	private void Start()
	{
		Invoke("StartSeq", startDelay);
	}

	private void StartSeq()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(base.transform.DOScale(new Vector3(0.46f, 0.28f, 1f), 3f).SetEase(Ease.OutSine));
		sequence.Insert(0f, circleImage.DOColor(new Color(1f, 1f, 1f, 0f), 3f).SetEase(Ease.OutSine));
		sequence.SetLoops(-1, LoopType.Restart);
	}
}
