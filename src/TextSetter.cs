/*
 * On Awake, sets this object's Text from the localized string whose key is the GameObject's name.
 * When RTL is on, the font is swapped to a matching RTL font. When shouldFlip is false and RTL is
 * on, the text is laid out at the component's size and each wrapped line is flipped separately, in
 * the same way as the terms loader's paragraphs. SetText is public and can be called again to
 * refresh the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextSetter : MonoBehaviour
{
    /// <summary>
    /// Passed to GetTextForKey. While true, the returned text is used as is and the per-line pass
    /// below is skipped.
    /// </summary>
    public bool shouldFlip = true;
    /// <summary>
    /// When set, the key gets "_ios" appended on iPhone, so a separate iOS string can be used.
    /// </summary>
    public bool platformSpecific;

    string text_id;
    string text_value;

    /// <summary>
    /// Character appended after each rebuilt line except the last; a subclass may change it.
    /// </summary>
    protected char LineEnding = '\n';

    void Awake()
    {
        SetText();
    }

    public void SetText()
    {
        Text txt = GetComponent<Text>();

        // Without a text holder nothing changes, including the font.
        if (TextsHolder._instance == null)
        {
            return;
        }

        if (TextsHolder._instance.RTL)
        {
            // Maps each known font by name to its RTL counterpart; Semibold and Bold both map to
            // Assistant-Bold, and any other font gets Assistant-Regular.
            switch (txt.font.name)
            {
                case "SourceSansPro-Light":
                    txt.font = Resources.Load("RTL_Fonts/Assistant-Light") as Font;
                    break;

                case "SourceSansPro-Regular":
                    txt.font = Resources.Load("RTL_Fonts/Assistant-Regular") as Font;
                    break;

                case "SourceSansPro-Semibold":
                    txt.font = Resources.Load("RTL_Fonts/Assistant-Bold") as Font;
                    break;

                case "SourceSansPro-Bold":
                    txt.font = Resources.Load("RTL_Fonts/Assistant-Bold") as Font;
                    break;

                default:
                    txt.font = Resources.Load("RTL_Fonts/Assistant-Regular") as Font;
                    break;
            }
        }

        //Get the object ID
        text_id = gameObject.name;

        //include _ios in the ID IF it is platform specific and it's running on iPhone
        if (platformSpecific && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // For example, an object named "title" with platformSpecific set looks up "title_ios"
            // on iPhone.
            text_id += "_ios";
        }

        //Get text based on ID
        text_value = TextsHolder._instance.GetTextForKey(text_id, shouldFlip);

        //Set the text on the Text Component
        txt.text = text_value;

        if (shouldFlip)
        {
            return;
        }

        // ForceUpdateCanvases to make cachedTextGenerator valid by populating with current parameters
        Canvas.ForceUpdateCanvases();

        if (TextsHolder._instance.RTL)
        {
            string localString = txt.text;

            if (string.IsNullOrEmpty(localString))
            {
                return;
            }

            // Layout uses this component's current rect, so the line breaks follow its present
            // width.
            txt.cachedTextGenerator.Populate(
                localString,
                txt.GetGenerationSettings(GetComponent<RectTransform>().rect.size));

            var lines = txt.cachedTextGenerator.lines as List<UILineInfo>;

            if (lines != null)
            {
                string result = "";
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i < lines.Count - 1)
                    {
                        int temp_first = lines[i].startCharIdx;
                        // Line length is the distance to the next line's start.
                        int temp_last = lines[i + 1].startCharIdx - lines[i].startCharIdx;

                        string temp_result = localString.Substring(temp_first, temp_last);

                        temp_result = FlipText.FlipString(temp_result);
                        // Drops the break character that the flip moved to the front, as in the
                        // terms loader.
                        if (temp_result.Length > 0 && (temp_result[0] == ' ' || temp_result[0] == '\n'))
                        {
                            if (temp_result.Length > 1 && (temp_result[1] == ' ' || temp_result[1] == '\n'))
                                temp_result = temp_result.Substring(2);
                            else
                                temp_result = temp_result.Substring(1);
                        }
                        result += temp_result;

                        if (result.Length > 0 && result[result.Length - 1] != '\n' && result[result.Length - 1] != '\r')
                        {
                            result += LineEnding; // I need this at the end of the line
                        }

                    }
                    else
                    {
                        // The final line takes the rest of the string and gets no LineEnding.
                        string temp_result = localString.Substring(lines[i].startCharIdx);

                        temp_result = FlipText.FlipString(temp_result);
                        if (temp_result.Length > 0 && (temp_result[0] == ' ' || temp_result[0] == '\n'))
                        {
                            if (temp_result.Length > 1 && (temp_result[1] == ' ' || temp_result[1] == '\n'))
                                temp_result = temp_result.Substring(2);
                            else
                                temp_result = temp_result.Substring(1);
                        }
                        result += temp_result;
                    }
                }

                txt.text = result;
            }
        }
    }
}
