/*
 * Makes a window sprite switch on yellow, half transparent on a coin flip, and then off. It
 * repeats forever, on for 10-14 s and off for 15-24 s, after a one-time start delay of 1-29 s.
 */
using DG.Tweening;
using UnityEngine;

public class WindowsAnimation : MonoBehaviour
{
	private void Start()
	{
		Color color = Color.yellow;
		if (UnityEngine.Random.Range(0, 2) == 1)
		{
			color.a = 0.5f;
		}
		SpriteRenderer component = GetComponent<SpriteRenderer>();
		Sequence sequence = DOTween.Sequence();
		sequence.SetDelay(UnityEngine.Random.Range(1, 30));
		sequence.Append(component.DOColor(color, 0.1f));
		sequence.AppendInterval(UnityEngine.Random.Range(10, 15));
		sequence.Append(component.DOColor(new Color(1f, 1f, 1f, 0f), 0.1f));
		sequence.AppendInterval(UnityEngine.Random.Range(15, 25));
		sequence.SetLoops(-1, LoopType.Restart);
	}
}
