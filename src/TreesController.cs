/*
 * Plays or pauses, as one group, every tree part tween and every floating animation; Start pauses
 * them all, so the trees stay still until PlaySeq is called.
 */
using DG.Tweening;
using UnityEngine;

public class TreesController : MonoBehaviour
{
	public FloatingAnimation[] floatingAnimations;

	public DOTweenAnimation[] partsAnimations;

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
		FloatingAnimation[] array2 = floatingAnimations;
		// Floating animations are driven through their own PlayTweener and PauseTweener methods,
		// not through DOTween calls.
		for (int i = 0; i < array2.Length; i = checked(i + 1))
		{
			array2[i].PlayTweener();
		}
	}

	public void StopSeq()
	{
		DOTweenAnimation[] array = partsAnimations;
		for (int i = 0; i < array.Length; i = checked(i + 1))
		{
			array[i].DOPause();
		}
		FloatingAnimation[] array2 = floatingAnimations;
		for (int i = 0; i < array2.Length; i = checked(i + 1))
		{
			array2[i].PauseTweener();
		}
	}
}
