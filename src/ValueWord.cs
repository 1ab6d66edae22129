/*
 * Holds a letter circle's text and color, and hides or shows it with a quarter-second scale tween.
 * Its SphereCollider is switched along with it, so a hidden circle cannot be hit.
 */
using DG.Tweening;
using UnityEngine;

public class ValueWord : MonoBehaviour
{
	public TextMesh valueWord_text;

	public SpriteRenderer valueWord_img;

	public void SetData(Color circle_color, string value_text)
	{
		valueWord_text.text = value_text;
		valueWord_img.color = circle_color;
	}

	public void HideWord()
	{
		// Pausing any running scale tween keeps an earlier ShowWord from fighting the shrink.
		base.gameObject.transform.DOPause();
		base.gameObject.transform.DOScale(0f, 0.25f).OnComplete(delegate
		{
			base.gameObject.SetActive(value: false);
		});
		base.gameObject.GetComponent<SphereCollider>().enabled = false;
	}

	public void ShowWord()
	{
		base.gameObject.transform.DOPause();
		// The object is reactivated before it grows because HideWord deactivated it when the
		// shrink completed.
		base.gameObject.SetActive(value: true);
		base.gameObject.transform.DOScale(0.4f, 0.25f);
		base.gameObject.GetComponent<SphereCollider>().enabled = true;
	}
}
