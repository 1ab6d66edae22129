/*
 * Shows one letter cell of the word grid and tracks whether it is filled. Color tweens fade the
 * letter and center fill in or out, so the puzzle can reveal a cell for good or show a hint letter
 * temporarily and hide it again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WordGridElement : MonoBehaviour
{
    public Image border, corners, fillCenter;
    public Text valueText;
    /// <summary>
    /// Read by the puzzle logic to refuse drops on filled cells and to pick the first empty cell
    /// for a hint.
    /// </summary>
    public bool isComplete;
    public string value;
    Color gridColor;
    public Color blankRectColor, filledRectColor;
    float speed = 0.5f;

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
        border.color = color;
        corners.color = color;
    }

    public void FadeIn()
    {
        // Pausing running tweens first keeps a fade-out still in progress from competing with this
        // fade-in.
        valueText.DOPause();
        fillCenter.DOPause();
        valueText.DOColor(Color.white, speed);
        fillCenter.DOColor(filledRectColor, speed);
    }

    public void FadeOut()
    {
        valueText.DOColor(new Color(1, 1, 1, 0), speed);
        fillCenter.DOColor(blankRectColor, speed);
    }
}
