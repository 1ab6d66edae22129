/*
 * A UI Text whose getter lays the raw text out at the current rect size and returns it with a line
 * ending at each automatic wrap. This makes every visual line explicit. BaseText and the setter
 * work on the raw, unsplit text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UPersian.Components
{
    [AddComponentMenu("UI/RtlText")]
    public class RtlText : Text
    {        
        public string BaseText
        {
            get
            {
                return base.text;
            }
        }

        public override string text
        {
            get
            {
                string baseText = base.text;
                // Layout uses the live rect size, so the wraps match what is drawn.
                cachedTextGenerator.Populate(baseText, GetGenerationSettings(rectTransform.rect.size));

                // If the generator's lines are not a List, the cast gives null and the getter
                // returns null.
                List<UILineInfo> lines = cachedTextGenerator.lines as List<UILineInfo>;
                if (lines == null)
                {
                    Debug.LogWarning("RtlText.GetFormattedText: null data");
                    return null;
                }

                string str = "";
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i < lines.Count - 1)
                    {
                        int startPos = lines[i].startCharIdx;
                        // A line runs up to where the next line starts.
                        int length = lines[i + 1].startCharIdx - lines[i].startCharIdx;

                        str += baseText.Substring(startPos, length);

                        // A line ending is added only if the chunk doesn't already end with one.
                        // For example, "ab cd" wrapped after "ab " becomes "ab \ncd".
                        if (str.Length > 0 && str[str.Length - 1] != '\n' && str[str.Length - 1] != '\r')
                        {
                            str += this.LineEnding;
                        }
                    }
                    else
                    {
                        // The last line takes the rest of the string.
                        str += baseText.Substring(lines[i].startCharIdx);
                    }
                }

                return str;
            }
            set
            {
                base.text = value;
            }
        }

        protected char LineEnding = '\n';
    }
}
