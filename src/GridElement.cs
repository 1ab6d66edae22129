/*
 * Shows one grid cell: SetGridColor tints the fill and the border together, and SetGridComplete
 * stores the value, writes it to the label, marks the cell complete and fades its canvas group in.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GridElement : MonoBehaviour
{
    public Image border;

    public Image fillCenter;

    public CanvasGroup canvasGroup;

    public Text valueText;

    public bool isComplete;

    public string value;

    private Color gridColor;

    /// <summary>
    /// Shared duration in seconds for both FadeIn and FadeOut tweens.
    /// </summary>
    private float speed = 0.5f;

    public void SetGridComplete(string _value)
    {
        value = _value;
        SetText(_value);
        isComplete = true;

        FadeIn();
    }

    public void SetText(string _value)
    {
        valueText.text = _value;
    }

    public void SetGridColor(Color color)
    {
        gridColor = color;
        fillCenter.color = color;
        border.color = color;
    }

    public void FadeIn()
    {
        canvasGroup.DOFade(1, speed);
    }

    public void FadeOut()
    {
        canvasGroup.DOFade(0, speed);
    }
}
