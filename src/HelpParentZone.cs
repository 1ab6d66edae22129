/*
 * Each time the object is enabled, picks the help site address and its displayed label from the
 * current language and wires the help button to open it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HelpParentZone : MonoBehaviour
{
    public Text UrlText;
    public string Url;
    public Button helpButton;
   
    private Language language{
        get => LanguageDataSingleton.S._language;
    }
    private void OnEnable() {
        
        // Languages other than these three keep whatever Url and label were already set.
        if (language == Language.russian) Url = "https://kidslearning-il.example/";
        if (language == Language.english) Url = "https://kidslearning-tv.example/";
        if (language == Language.french) Url = "https://kidslearning-fr.example/home-app/";
        
        if (language == Language.russian ) UrlText.text = "kidslearning-il.example";
        if (language == Language.english ) UrlText.text = "kidslearning-tv.example";
        if (language == Language.french ) UrlText.text = "kidslearning-fr.example";
        
        UnityEvent onclick = helpButton.onClick;
        // Removing old listeners first keeps repeated enables from stacking handlers, so one click
        // opens the page once.
        onclick.RemoveAllListeners();
        onclick.AddListener(() =>
        {
            OpenUrl();
        });
    }
    
    public void OpenUrl() {
        Application.OpenURL(Url);
    }
}
