/*
 * Moves the object along the waypoints as an open top-down 2D path in local space, taking 4 s each
 * way, and yoyos back and forth forever.
 */
using DG.Tweening;
using UnityEngine;

public class WagonAnimation : MonoBehaviour
{
	public Vector3 endPosition;

	public PathType pathType = PathType.CatmullRom;

	public Vector3[] waypoints = new Vector3[5]
	{
		new Vector3(4f, 2f, 6f),
		new Vector3(8f, 6f, 14f),
		new Vector3(4f, 6f, 14f),
		new Vector3(0f, 6f, 6f),
		new Vector3(-3f, 0f, 0f)
	};

	private void Start()
	{
		base.transform.DOLocalPath(waypoints, 4f, pathType, PathMode.TopDown2D).SetEase(Ease.OutQuad).SetOptions(false)
			.SetLoops(-1, LoopType.Yoyo);
	}
}
