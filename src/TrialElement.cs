/*
 * Fills a terms row and resizes it to fit its text. SetText sets the text and forces a canvas
 * rebuild so sizes are current. When TextsHolder reports right-to-left, it rewrites the text line
 * by line, then sets the row height to the text's height. GetLocalisedParagraph wraps the text
 * with Unity's text generator, flips each wrapped line on its own and rejoins them with newlines,
 * so the line breaks found for the original text are kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrialElement : MonoBehaviour
{
    public Text terms_text;
    public RectTransform element;
    public Image check_img;

    public void SetText(string val)
    {
        terms_text.text = val;
        // The rebuild makes the text's rect reflect the new content before it is measured below.
        Canvas.ForceUpdateCanvases();
        if (TextsHolder._instance.RTL)
        {
            GetLocalisedParagraph();
        }
        // The width is kept; only the height follows the text.
        element.sizeDelta = new Vector2(element.rect.width, terms_text.rectTransform.rect.height);
        Canvas.ForceUpdateCanvases();
    }

    public void GetLocalisedParagraph()
    {
        string fullParagraph = terms_text.text;
        if (string.IsNullOrEmpty(fullParagraph)) return;

        // Wrapping is computed at the text's current rect size, so the line starts match what the
        // component would display.
        terms_text.cachedTextGenerator.Populate(fullParagraph, terms_text.GetGenerationSettings(terms_text.GetComponent<RectTransform>().rect.size));
        // The cast gives null if lines is not a List, and then the text is left unchanged.
        System.Collections.Generic.List<UILineInfo> lines = terms_text.cachedTextGenerator.lines as System.Collections.Generic.List<UILineInfo>;
        if (lines != null)
        {
            string result = "";
            for (int i = 0; i < lines.Count; i++)
            {
                if (i < lines.Count - 1)
                {
                    int startPos = lines[i].startCharIdx;
                    // Each line runs up to the next line's first character, trailing break
                    // included: with lines starting at 0 and 12, the first slice is 12 characters.
                    int length = lines[i + 1].startCharIdx - lines[i].startCharIdx;
                    string tt = fullParagraph.Substring(startPos, length);
                    tt = FlipText.FlipString(tt);
                    // After the flip, the break character sits at the front, and these cuts drop
                    // one or two leading break characters.
                    if (tt.Length > 0 && (tt[0] == ' ' || tt[0] == '\n'))
                        if (tt.Length > 1 && (tt[1] == ' ' || tt[1] == '\n'))
                            tt = tt.Substring(2);
                        else
                            tt = tt.Substring(1);

                    result += tt;
                    // A newline is appended unless the line already ends in one, so each wrapped
                    // line stays on its own row.
                    if (result.Length > 0)
                        if (result[result.Length - 1] != '\n' && result[result.Length - 1] != '\r')
                            result += "\n"; //add new line char for ui wrapping
                }
                else
                {
                    // The last line runs to the end of the text and gets no newline.
                    string tt = fullParagraph.Substring(lines[i].startCharIdx);
                    tt = FlipText.FlipString(tt);
                    if (tt.Length > 0 && (tt[0] == ' ' || tt[0] == '\n'))
                        if (tt.Length > 1 && (tt[1] == ' ' || tt[1] == '\n'))
                            tt = tt.Substring(2);
                        else
                            tt = tt.Substring(1);
                    result += tt;
                }
            }
            //display result
            terms_text.text = result;
        }
    }

}
