/*
 * Holds one answer card. SetCardData stores the number, shows it as text and spawns that many
 * dots. A click sends the stored number to DinoCounting_Logic.instance for checking. ShowHint
 * bounces the card three times back to the height recorded just after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardCtrl : MonoBehaviour {

	public Text card_text;
	public RectTransform dot_holder;
	public GameObject dot_prefab;
	int card_value;
	Vector3 startPos;

	
	/// <summary>
	/// Waits until the end of the first frame before recording the local position, because ShowHint
	/// returns the card to that height. Before that, startPos is still zero.
	/// </summary>
	IEnumerator Start () {
		yield return new WaitForEndOfFrame();
		startPos = gameObject.transform.localPosition;
	}
	
	public void SetCardData(int _card_value)
	{
		card_value = _card_value;
		card_text.text = _card_value.ToString();
		BuildCircles(_card_value);
	}

	public void BuildCircles(int _card_value)
	{
		// A value of zero or less spawns no dots.
		for(int i = 0; i < _card_value; i++)
		{
			GameObject circle = Instantiate(dot_prefab,dot_holder);
		}
	}

	public void ShowHint()
	{
		// Stops any running tween first. The card jumps to peaks at local Y 140, 90 and 45, with
		// 0.2s per leg (1.2s in all), and plays the jump sound at each peak.
		gameObject.transform.DOPause ();
		Sequence seq = DOTween.Sequence ();
		seq.Append(gameObject.transform.DOLocalMoveY(140f, 0.2f).OnComplete(() => { SoundManager.instance.PlayJump(); } ));
		seq.Append(gameObject.transform.DOLocalMoveY(startPos.y, 0.2f));
		seq.Append(gameObject.transform.DOLocalMoveY(90f, 0.2f).OnComplete(() => { SoundManager.instance.PlayJump(); } ));
		seq.Append(gameObject.transform.DOLocalMoveY(startPos.y, 0.2f));
		seq.Append(gameObject.transform.DOLocalMoveY(45f, 0.2f).OnComplete(() => { SoundManager.instance.PlayJump(); } ));
		seq.Append(gameObject.transform.DOLocalMoveY(startPos.y, 0.2f));
	}

	public void CardClicked()
	{
		DinoCounting_Logic.instance.CheckAnswer(card_value);
	}
}
