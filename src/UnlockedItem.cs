/*
 * Fills one row of the unlocked-items list with its number, crown threshold and sprite, loaded
 * from Resources by id, and marks it unlocked or dimmed by comparing the current crowns.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockedItem : MonoBehaviour {

    public int itemId;
    public int crownsAmount;

    public Text idText;
    public Text crownsText;

    public Image itemImage;
    public Image unlockedImage;

    public void SetItem(int id, int crowns, int curCrowns)
    {
        itemId = id;
        idText.text = id + ".";
        crownsAmount = crowns;
        crownsText.text = crowns.ToString();
        itemImage.sprite = Resources.Load<Sprite>("UnlockedObjects/Object" + id);

        // The threshold counts as reached when equal, e.g. 30 current crowns unlocks a 30-crown
        // item; below it the sprite drops to about 39% alpha.
        if (curCrowns >= crowns)
        {
            unlockedImage.enabled = true;
            itemImage.color = new Color(1f, 1f, 1f, 1f);
        } else
        {
            itemImage.color = new Color(1f, 1f, 1f, 100f / 255f);
            unlockedImage.enabled = false;
        }
    }

}
