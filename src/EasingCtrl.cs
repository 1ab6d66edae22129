using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class EasingCtrl : MonoBehaviour
{
	public AnimationCurve linearCur; //drag here the Linear AnimationCurve asset

	List<string> enumNames; //holds the Ease names for UI
	/// <summary>
	/// Set from the Ease enum when the field is initialized, so one quad is made per member, in
	/// declaration order.
	/// </summary>
	int myEnumMemberCount = Enum.GetNames(typeof(Ease)).Length; //member count in the Ease enum

	GameObject cubePrefab;

	void Start ()
	{
		enumNames = new List<string>(Enum.GetNames(typeof(Ease)));
		SetCubes();
	}

	float R(){ return UnityEngine.Random.Range(0f, 1f); }

	/// <summary>
	/// Used both as the first offset and as the step, so quads stand 10 units apart.
	/// </summary>
	const float startY = 10f; //vertical offset of the first quad, every other one is placed higher than the previous


	void SetCubes() //instantiate some quads in a Column
	{
		cubePrefab = GameObject.CreatePrimitive(PrimitiveType.Quad); //base quad
		float _yPos = startY;

		for (int i = 0; i < myEnumMemberCount; i++) 
		{
			Vector3[] path = new Vector3[2];
			GameObject go = Instantiate(cubePrefab); //instantiate a quad

			go.GetComponent <Renderer> ().material.color = new Color (R (), R (), R ()); //random coloring

			go.transform.position = transform.position - new Vector3 (0, _yPos); //assign each quad's position
			// The offset grows by 10 each time and is subtracted, so each later quad sits lower,
			// not higher.
			_yPos -= startY; //decrement so the next quad will be placed higher

			path [0] = go.transform.position; //each path's start point is the same quad's position
			// 2000 / 100 is integer division, so the quad travels 20 units along X.
			path [1] = go.transform.position + new Vector3(2000 / 100, 0); //path's end position is the position of the same quad along X axis

			int _val = i; //calculate which Ease in the list
			// Casting the index to Ease only matches each member when enum values run 0..n-1 in
			// the same order as GetNames.
			go.transform.DOPath(path, 3f, PathType.CatmullRom, PathMode.Sidescroller2D, 10, null).SetEase((Ease)_val).SetLoops(-1, LoopType.Yoyo);
			go.name = enumNames[_val]; //rename tween
		}
		// The template quad is only needed as a source for Instantiate.
		Destroy(cubePrefab); //destroy base quad
	}
}
