/*
 * Plays and pauses, as one group, the looping scale tweens of each ScaleAnimation in linesAnim;
 * Start pauses them so the lines stay still until PlaySeq is called.
 */
using DG.Tweening;
using UnityEngine;

public class PCLinesController : MonoBehaviour
{
	public ScaleAnimation[] linesAnim;

	private void Start()
	{
		StopSeq();
	}

	public void PlaySeq()
	{
		ScaleAnimation[] array = linesAnim;
		for (int i = 0; i < array.Length; i = checked(i + 1))
		{
			// scaleTweener is only assigned in ScaleAnimation.Start, so that Start must already
			// have run.
			Tweener scaleTweener = array[i].scaleTweener;
			scaleTweener.Play();
		}
	}

	public void StopSeq()
	{
		ScaleAnimation[] array = linesAnim;
		for (int i = 0; i < array.Length; i = checked(i + 1))
		{
			Tweener scaleTweener = array[i].scaleTweener;
			scaleTweener.Pause();
		}
	}
}
