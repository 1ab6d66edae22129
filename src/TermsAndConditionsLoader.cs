/*
 * Builds a terms-and-conditions view each time the object is enabled and destroys it again when
 * the object is disabled. LoadTexts posts to the terms endpoint and checks the success flag;
 * PopulateTermsAndConditions then parses the same JSON again and makes one prefab text element for
 * the title and date, plus one per paragraph. In left-to-right mode each element simply receives
 * rich text. In right-to-left mode the title is flipped, and each paragraph is laid out in its own
 * element by GetLocalisedParagraph and flipped one wrapped line at a time. termsString is a shared
 * scratch buffer, overwritten by both methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TermsAndConditionsLoader : MonoBehaviour
{
    public RectTransform content;

    public GameObject termsText_prefab;

    /// <summary>
    /// Prefab instances in creation order; position 0 is the title element and position i+1 is
    /// paragraph i.
    /// </summary>
    private List<GameObject> termsElements;

    private Text termsText;

    private string termsString;

    void OnEnable()
    {
        LoadTermsAndConditions();
    }

    /// <summary>
    /// Clearing on disable means the next enable rebuilds everything from a fresh download.
    /// </summary>
    void OnDisable()
    {
        termsString = string.Empty;
        CearTerms();
    }

    /// <summary>
    /// Destroys every built element and starts a new empty list. Populating relies on this, because
    /// termsElements starts out null.
    /// </summary>
    private void CearTerms()
    {
        if (termsElements != null)
        {
            for (int i = 0; i < termsElements.Count; i++)
            {
                UnityEngine.Object.Destroy(termsElements[i].gameObject);
            }
        }

        termsElements = new List<GameObject>();
    }

    /// <summary>
    /// Adds one prefab instance under content with the given text, aligned right in RTL and left
    /// otherwise. index must equal the new element's position, as both callers ensure by passing 0
    /// and then i+1 in order.
    /// </summary>
    private void BuildTermsElement(int index, string textString)
    {
        TextAnchor txtAlignement;
        if (TextsHolder._instance.RTL)
        {
            txtAlignement = TextAnchor.MiddleRight;
        }
        else
        { 
            txtAlignement = TextAnchor.MiddleLeft;
        }

        GameObject newElement = Instantiate(termsText_prefab, content.transform);
        termsElements.Add(newElement);

        termsElements[index].GetComponent<Text>().text = textString;
        termsElements[index].GetComponent<Text>().alignment = txtAlignement;
    }

    public void LoadTermsAndConditions()
    {
        StartCoroutine(LoadTexts());
    }

    /// <summary>
    /// Posts to the terms endpoint and hands the raw JSON to PopulateTermsAndConditions only when
    /// its success flag is set. Errors and failures are logged without retrying.
    /// </summary>
    IEnumerator LoadTexts()
    {
        WWWForm form = new WWWForm();
        form.AddField("number", "");

        Dictionary<string, string> headers = form.headers;
        headers.Add("login", "test");
        headers.Add("password", "password");

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.termsBackend, rawData, headers);
        Debug.Log("Call to: " + ServerData.Instance.serverURL + ServerData.Instance.termsBackend);
        yield return www;

        if (www.error != null ||
            string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[Terms] www error");
        }
        else
        {
            TermsParser parserObj = JsonUtility.FromJson<TermsParser>(www.text);

            if (parserObj.success)
            {
                PopulateTermsAndConditions(www.text);
            }
            else
            {
                Debug.Log("[Terms] not success");
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole view from the JSON text, clearing any earlier elements first.
    /// </summary>
    private void PopulateTermsAndConditions(string termsFromAdminString)
    {
        CearTerms();

        termsString = "";
        TermsParser parserObj = JsonUtility.FromJson<TermsParser>(termsFromAdminString);

        if (TextsHolder._instance.RTL)
        {
            // The title is rendered at size 50 and the date at size 30 below it, followed by a
            // blank line.
            termsString += "<size=50><color=#186bc2>" + FlipText.FlipString(parserObj.terms) + "</color></size>\n";
            termsString += "<size=30><color=black>" + FlipText.FlipString(parserObj.terms_date) + "</color></size>\n\n";
            BuildTermsElement(0, termsString);

            for (int i = 0; i < parserObj.paragraphs.Length; i++)
            {
                // In RTL the paragraph's element is created empty first, because
                // GetLocalisedParagraph needs it in place to measure its line breaks.
                BuildTermsElement(i + 1, string.Empty);

                termsString = "";
                termsString += "<size=40><color=#31b3f3>" + FlipText.FlipString(parserObj.paragraphs[i].subtitle) + "</color></size>\n";

                GetLocalisedParagraph(termsString, parserObj.paragraphs[i].paragraph_text, 
                    termsElements[i + 1].GetComponent<Text>());
            }
        }
        else
        {
            termsString += "<size=50><color=#186bc2>" + parserObj.terms + "</color></size>\n";
            termsString += "<size=30><color=black>" + parserObj.terms_date + "</color></size>\n\n";
            BuildTermsElement(0, termsString);

            for (int i = 0; i < parserObj.paragraphs.Length; i++)
            {
                termsString = "";
                termsString += "<size=40><color=#31b3f3>" + parserObj.paragraphs[i].subtitle + "</color></size>\n";
                // In left-to-right mode each element gets the subtitle at size 40 and the
                // paragraph text at size 30.
                termsString += "<size=30><color=black>" + parserObj.paragraphs[i].paragraph_text + "</color></size>\n\n";

                BuildTermsElement(i + 1, termsString);
            }
        }
    }

    /// <summary>
    /// Puts termsStr in paragText, lays it out at that element's current size, and in RTL rebuilds
    /// it line by line as flipped text. Finally it places the allText prefix in front. Outside RTL,
    /// or when the text is empty, the element is left holding only termsStr.
    /// </summary>
    public void GetLocalisedParagraph(string allText, string termsStr, Text paragText)
    {
        termsText = paragText;
        termsText.text = termsStr;

        // ForceUpdateCanvases to make cachedTextGenerator valid by populating with current parameters
        Canvas.ForceUpdateCanvases();

        if (TextsHolder._instance.RTL)
        {
            string localString = termsText.text;

            if (string.IsNullOrEmpty(localString))
            {
                return;
            }

            // Lays the text out with the element's own settings, so the line starts match the
            // wrapping shown on screen.
            termsText.cachedTextGenerator.Populate(
                localString,
                termsText.GetGenerationSettings(termsText.GetComponent<RectTransform>().rect.size));

            var lines = termsText.cachedTextGenerator.lines as List<UILineInfo>;

            if (lines != null)
            {
                string result = "";
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i < lines.Count - 1)
                    {
                        int temp_first = lines[i].startCharIdx;
                        // Length of this wrapped line, taken from the next line's start. If lines
                        // start at 0 and 12, the first substring covers characters 0 to 11.
                        int temp_last = lines[i + 1].startCharIdx - lines[i].startCharIdx;

                        string temp_result = localString.Substring(temp_first, temp_last);

                        temp_result = FlipText.FlipString(temp_result);
                        // After flipping, the break character that ended the line sits at the
                        // front; one or two such characters are dropped.
                        if (temp_result.Length > 0 && (temp_result[0] == ' ' || temp_result[0] == '\n'))
                        {
                            if (temp_result.Length > 1 && (temp_result[1] == ' ' || temp_result[1] == '\n'))
                                temp_result = temp_result.Substring(2);
                            else
                                temp_result = temp_result.Substring(1);
                        }
                        result += temp_result;

                        // Each flipped line is closed with a newline unless it already ends in
                        // one, so the original wrapping is kept.
                        if (result.Length > 0 && result[result.Length - 1] != '\n' && result[result.Length - 1] != '\r')
                        {
                            result += "\n"; // I need this at the end of the line
                        }

                    }
                    else
                    {
                        // The last line runs to the end of the string and gets no added newline.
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
                // The subtitle passed in as allText is placed before the flipped paragraph, which
                // is wrapped at size 30.
                termsString = allText + "<size=30><color=black>" + result + "</color></size>\n\n";
                termsText.text = termsString;
            }
        }
    }
}
