/*
 * Holds one countable block. Its first click takes the next number from DinoCounting_Logic as its
 * label, and later clicks leave that label unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ValueBlock : MonoBehaviour {

	public Text value_text;
    public Image img;
	public void BlockClick ()
	{
		if (string.IsNullOrEmpty(value_text.text)) {
			value_text.text = DinoCounting_Logic.instance.GetCountingNumber ().ToString ();
		}
    }

    public void SetImage(Sprite _img)
    {
        img.sprite = _img;
        img.color = Color.white;
    }

}
