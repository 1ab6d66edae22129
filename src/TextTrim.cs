/*
 * Shortens a string to fit a Text's rect width by assigning each candidate to the Text and
 * measuring its preferred width. A string that fits is returned unchanged. Otherwise words split
 * on single spaces are added one at a time with an ellipsis, left to right for LTR or from the
 * last word backward for RTL, until a word overflows. When trimming happens, the Text is left
 * holding the last measured candidate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTrim : MonoBehaviour
{

	public static string TrimString(string str, int maxChars, bool RTL, Text textUI)
	{
		textUI.text = str;

		float textLength = LayoutUtility.GetPreferredWidth(textUI.rectTransform);
		float width = textUI.rectTransform.rect.width;

		// Do nothing when string is short enough
		if (textLength <= width)
			return str;
		// StringSplitOptions.None keeps empty words produced by consecutive spaces.
		string[] stringDataArray = str.Split(new string[] { " " }, System.StringSplitOptions.None);
		string trimmedString = "";
		if (!RTL)
		{
			for (int i = 0; i < stringDataArray.Length; i++)
			{
				string formatedString = "";
				if (i == 0)
				{
					formatedString = stringDataArray[i] + "...";
				}
				else
				{
					formatedString = trimmedString + " " + stringDataArray[i] + "...";
				}
				textUI.text = formatedString;
				float controlLength = LayoutUtility.GetPreferredWidth(textUI.rectTransform);

				// Stops at the first overflowing word. For "one two three", if "one two..." fits
				// but "one two three..." does not, the result is "one two...".
				if (controlLength > width)
				{
					break;
				}
				else if (controlLength == width)
				{
					trimmedString = trimmedString + " " + stringDataArray[i];

					break;
				}
				else
				{
					if (i == 0)
					{
						trimmedString = stringDataArray[i];
					}
					else
					{
						trimmedString = trimmedString + " " + stringDataArray[i];
					}
				}
			}
			// If even the first word overflows, the result is just "...".
			trimmedString += "...";
		}
		else
		{
			for (int i = stringDataArray.Length - 1; i > -1; i--)
			{
				string formatedString = "";
				if (i == stringDataArray.Length - 1)
				{
					formatedString = "..." + stringDataArray[i];
				}
				else
				{
					formatedString = "..." + stringDataArray[i] + " " + trimmedString;
				}
				textUI.text = formatedString;
				float controlLength = LayoutUtility.GetPreferredWidth(textUI.rectTransform);

				if (controlLength > width)
				{
					break;
				}
				else if (controlLength == width)
				{
					trimmedString = stringDataArray[i] + " " + trimmedString;

					break;
				}
				else
				{
					if (i == stringDataArray.Length - 1)
					{
						trimmedString = stringDataArray[i];
					}
					else
					{
						trimmedString = stringDataArray[i] + " " + trimmedString;
					}
				}
			}
			// RTL keeps trailing words, for example "...two three".
			trimmedString = "..." + trimmedString;
		}
		// Return the trimmed string
		return trimmedString;
	}
}
