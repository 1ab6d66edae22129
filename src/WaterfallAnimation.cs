/*
 * Moves the object 2.88 units down in world space, resets its local y to 0 when the move
 * completes, and repeats. A fall that starts away from local y 0 takes 1 s; every fall from 0
 * takes 2 s.
 */
using DG.Tweening;
using UnityEngine;

public class WaterfallAnimation : MonoBehaviour
{
	public float duration = 2f;

	private Transform trans;

	private void Start()
	{
		trans = GetComponent<Transform>();
		FallAnimation();
	}

	private void FallAnimation()
	{
		if (trans.localPosition.y != 0f)
		{
			duration = 1f;
		}
		else
		{
			duration = 2f;
		}
		trans.DOMove(new Vector3(trans.position.x, trans.position.y - 2.88f, trans.position.z), duration).SetEase(Ease.Linear).OnComplete(delegate
		{
			SetStart();
		});
	}

	private void SetStart()
	{
		trans.localPosition = new Vector3(trans.localPosition.x, 0f, trans.localPosition.z);
		FallAnimation();
	}
}
