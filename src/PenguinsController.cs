/*
 * Plays or pauses a penguin's part tweens and its floating animation together; Start pauses
 * everything, so the penguin stays still until PlaySeq is called.
 */
using DG.Tweening;
using UnityEngine;

public class PenguinsController : MonoBehaviour
{
	public DOTweenAnimation[] partsAnimations;

	public FloatingAnimation floatAnimation;

	private void Start()
	{
		StopSeq();
	}

	public void PlaySeq()
	{
		DOTweenAnimation[] array = partsAnimations;
		for (int i = 0; i < array.Length; i = checked(i + 1))
		{
			array[i].DOPlay();
		}
		floatAnimation.PlayTweener();
	}

	public void StopSeq()
	{
		DOTweenAnimation[] array = partsAnimations;
		for (int i = 0; i < array.Length; i = checked(i + 1))
		{
			array[i].DOPause();
		}
		floatAnimation.PauseTweener();
	}
}
