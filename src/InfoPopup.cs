/*
 * One popup reached through _instance, which is set in Awake and cleared on destroy. Showing sets
 * the text and makes the CanvasGroup visible and clickable; hiding undoes that and sets
 * StatsBar.instance.canShow when a StatsBar exists.
 */
using UnityEngine;
using UnityEngine.UI;


public class InfoPopup : MonoBehaviour
{
    public static InfoPopup _instance;
    public Text infotext;
    public CanvasGroup canvasGr;


    private void Awake()
    {
        _instance = this;
    }
    private void OnDestroy()
    {
        _instance = null;
    }


    public void ShowInfoPopup(string infoString)
    {
        infotext.text = infoString;
        canvasGr.alpha = 1;
        canvasGr.interactable = true;
        canvasGr.blocksRaycasts = true;
    }

    public void HideInfoPopup()
    {
        canvasGr.alpha = 0;
        canvasGr.interactable = false;
        canvasGr.blocksRaycasts = false;
        if(StatsBar.instance) StatsBar.instance.canShow = true;
    }

}
