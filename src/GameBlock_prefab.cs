/*
 * Shows one game's name and play count next to a localised grey label; in right-to-left mode the
 * name is flipped and the count comes before the label instead of after it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBlock_prefab : MonoBehaviour
{
    public Text gameName;
    public Text count;

    public void SetData(string _name, string _count) {
        gameName.text = TextsHolder._instance.RTL ? FlipText.FlipString(_name) : _name;
        if (TextsHolder._instance.RTL) {
            count.text = _count + "<color=grey> " + TextsHolder._instance.GetTextForKey("prz_5_plays", true) + "</color>";
        }
        else {
            count.text = "<color=grey>"+ TextsHolder._instance.GetTextForKey("prz_5_plays", true) + " </color>" + _count;
        }
        
    }

}
