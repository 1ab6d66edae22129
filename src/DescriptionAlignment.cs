using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets a description on the Text of its object. For right-to-left languages the text is laid
/// out first to learn where it wraps, then each wrapped line is flipped on its own, so the lines
/// still read top to bottom, and the text is right-aligned.
/// </summary>
public class DescriptionAlignment : MonoBehaviour
{
    private Text text;

    public void SetText(string _text)
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        text.text = _text;

        if (TextsHolder._instance == null || !TextsHolder._instance.RTL || string.IsNullOrEmpty(_text))
        {
            return;
        }

        text.alignment = RightAlignment(text.alignment);

        // The layout is rebuilt first so the lines are measured at the current rect size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(text.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();
        text.cachedTextGenerator.Populate(_text, text.GetGenerationSettings(text.GetComponent<RectTransform>().rect.size));
        IList<UILineInfo> lines = text.cachedTextGenerator.lines;
        if (lines == null || lines.Count == 0)
        {
            text.text = FlipText.FlipString(_text);
            return;
        }

        string newText = "";
        for (int i = 0; i < lines.Count; i++)
        {
            // A line runs up to the start of the next one; the last runs to the end of the text.
            int start = lines[i].startCharIdx;
            int end = i < lines.Count - 1 ? lines[i + 1].startCharIdx : _text.Length;
            if (start >= _text.Length || end <= start)
            {
                continue;
            }
            string line = _text.Substring(start, end - start).Trim(' ', '\n', '\r');

            if (newText.Length > 0)
            {
                newText += "\n";
            }
            newText += FlipText.FlipString(line);
        }
        text.text = newText;
    }

    TextAnchor RightAlignment(TextAnchor anchor)
    {
        switch (anchor)
        {
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperCenter:
                return TextAnchor.UpperRight;
            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleCenter:
                return TextAnchor.MiddleRight;
            case TextAnchor.LowerLeft:
            case TextAnchor.LowerCenter:
                return TextAnchor.LowerRight;
            default:
                return anchor;
        }
    }
}
