/*
 * Shows or clears a letter slot. SetText writes the letter and tweens the text to white and the
 * circle to the given color. ResetCircle fades the text to transparent, blanks it when done, and
 * turns the circle white.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WordCircle : MonoBehaviour
{
	public Text word_text;

	public Image circle_img;

	public void SetText(Color circle_color, string val)
	{
		// Pausing the running tweens keeps a half-finished reset from fading out the new letter.
		word_text.DOPause();
		circle_img.DOPause();
		word_text.text = val;
		word_text.DOColor(Color.white, 0.25f);
		circle_img.DOColor(circle_color, 0.25f);
	}

	public void ResetCircle()
	{
		word_text.DOPause();
		circle_img.DOPause();
		word_text.DOColor(new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0), 0.25f).OnComplete(delegate
		{
			word_text.text = string.Empty;
		});
		circle_img.DOColor(Color.white, 0.25f);
	}
}
