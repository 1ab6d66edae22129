/*
 * Animates an on/off switch with DOTween: the fill fades to onColor or offColor over one second
 * while the circle slides horizontally over half a second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SwitcherAnim : MonoBehaviour
{
	public Image fill;

	public RectTransform circle;

	public Color offColor;

	public Color onColor;

	public bool isOn;

	private void Start()
	{
		if (isOn)
		{
			ChangeAnimState(isOn);
		}
	}

	public void ChangeAnimState(bool isOn)
	{
		if (isOn)
		{
			fill.DOColor(onColor, 1f);
			// Right-to-left text mirrors the knob, so "on" moves it to -20 instead of 20.
			if (!TextsHolder._instance.RTL)
			{
				circle.DOLocalMoveX(20f, 0.5f);
			}
			else
			{
				circle.DOLocalMoveX(-20f, 0.5f);
			}
		}
		else
		{
			fill.DOColor(offColor, 1f);
			if (!TextsHolder._instance.RTL)
			{
				circle.DOLocalMoveX(-20f, 0.5f);
			}
			else
			{
				circle.DOLocalMoveX(20f, 0.5f);
			}
		}
	}
}
