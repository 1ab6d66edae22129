/*
 * Sways an object endlessly between -6 and 6 degrees on z, starting from the side chosen by
 * goLeft, with each swing taking speed seconds.
 */
using DG.Tweening;
using UnityEngine;

public class TreesLobbyAnimation : MonoBehaviour
{
	public float speed = 2f;

	public bool goLeft;

	private void Start()
	{
		float num = -6f;
		float num2 = 6f;
		if (goLeft)
		{
			base.transform.localEulerAngles = new Vector3(0f, 0f, num);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(base.transform.DORotate(new Vector3(0f, 0f, num2), speed).SetEase(Ease.InOutQuad));
			sequence.Append(base.transform.DORotate(new Vector3(0f, 0f, num), speed).SetEase(Ease.InOutQuad));
			// With Yoyo, this there-and-back sequence plays in reverse on odd loops; it ends where
			// it began, so the swing stays continuous.
			sequence.SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			base.transform.localEulerAngles = new Vector3(0f, 0f, num2);
			Sequence sequence2 = DOTween.Sequence();
			sequence2.Append(base.transform.DORotate(new Vector3(0f, 0f, num), speed).SetEase(Ease.InOutQuad));
			sequence2.Append(base.transform.DORotate(new Vector3(0f, 0f, num2), speed).SetEase(Ease.InOutQuad));
			sequence2.SetLoops(-1, LoopType.Yoyo);
		}
	}
}
