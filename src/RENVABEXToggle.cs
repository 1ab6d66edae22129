/*
 * One button of a radio-style group. A click makes RENVABEXToggleGroup.instance turn every toggle
 * off, then turns this one on (image shown, label white) and raises Event. Awake needs a Button on
 * this object and a Text on it or below it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RENVABEXToggle : MonoBehaviour
{
    public UnityEvent Event;
    public Image image;

    Button myButton;
    Text text;

    public bool isOn;
    
    private void Awake()
    {
        myButton = GetComponent<Button>();
        myButton.onClick.AddListener(OnClick);
        text = GetComponentInChildren<Text>();
    }

    public void OnClick()
    {
        RENVABEXToggleGroup.instance.CloseAll();
        TurnImage();
        EventInvoker();
    }

    public void EventInvoker()
    {
        Event?.Invoke();
    }

    public void SetDownImage()
    {
        image.enabled = false;
        isOn = false;
        text.color = Color.black;
    }

    public void TurnImage()
    {
        image.enabled = true;
        isOn = true;
        text.color = Color.white;
    }
}
