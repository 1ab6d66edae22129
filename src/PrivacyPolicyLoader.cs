/*
 * Fetches policy text from the server each time the object is enabled and shows it as a stack of
 * Text elements under content: one heading element, then one element per paragraph. LoadTexts
 * posts the request, checks the success flag and passes the raw JSON to PopulatePrivacyPolicy,
 * which parses it again and calls BuildPolicyElement for each piece. For right-to-left languages
 * each string is reversed with FlipText, and paragraph bodies go through GetLocalisedParagraph,
 * which reflows them line by line. OnDisable destroys every element, so the next enable starts
 * from an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPolicyLoader : MonoBehaviour
{
    public RectTransform content;
    public GameObject termsText_prefab;

    /// <summary>
    /// Every element spawned since the last ClearPolicy, in spawn order. PopulatePrivacyPolicy
    /// reads entries back by position, so index 0 is the heading and index i + 1 is paragraph i.
    /// </summary>
    List<GameObject> termsElements;
    Text termsText;

    /// <summary>
    /// Scratch buffer for the rich-text string being assembled, shared by PopulatePrivacyPolicy and
    /// GetLocalisedParagraph.
    /// </summary>
    string termsString;

    private void OnEnable()
    {
        LoadPrivacyPolicy();
    }

    void OnDisable()
    {
        termsString = string.Empty;
        ClearPolicy();
    }

    /// <summary>
    /// Destroys the previous elements and starts a fresh list. This also runs on the first load
    /// while the list is still null, which is how termsElements first gets created.
    /// </summary>
    void ClearPolicy()
    {
        if (termsElements != null)
        {
            for (int i = 0; i < termsElements.Count; i++)
            {
                Destroy(termsElements[i].gameObject);
            }
        }
        termsElements = new List<GameObject>();
    }

    /// <summary>
    /// The index argument must equal the list count before the add, because the new object is
    /// appended and then looked up by that index.
    /// </summary>
    void BuildPolicyElement(int index, string textString)
    {
        TextAnchor myAlignment;

        if (TextsHolder._instance.RTL) myAlignment = TextAnchor.MiddleRight;
        else myAlignment = TextAnchor.MiddleLeft;

        GameObject newPolicy = Instantiate(termsText_prefab, content.transform) as GameObject;
        termsElements.Add(newPolicy);
        termsElements[index].GetComponent<Text>().text = textString;
        termsElements[index].GetComponent<Text>().alignment = myAlignment;
    }


    public void LoadPrivacyPolicy()
    {
        StartCoroutine(LoadTexts());
    }

    IEnumerator LoadTexts()
    {
        // Posts a form with an empty number field, with two extra login headers added to the
        // form's header dictionary before sending.
        WWWForm form = new WWWForm();
        form.AddField("number", "");
        Dictionary<string, string> headers = form.headers;
        headers.Add("login", "test");
        headers.Add("password", "password");
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.policyBackend, rawData, headers);
        Debug.Log("Call to: " + ServerData.Instance.serverURL + ServerData.Instance.policyBackend);
        // Waits for the response. A transport error or an empty body is only logged, so no
        // elements are built.
        yield return www;
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[Terms] www error");
        }
        else
        {
            // The JSON is parsed here only to read success; PopulatePrivacyPolicy parses the same
            // text again for its content.
            TermsParser maplist = JsonUtility.FromJson<TermsParser>(www.text);

            if (!maplist.success)
            {
                Debug.Log("[Terms] not success");
            }
            else
            {
                PopulatePrivacyPolicy(www.text);
            }
        }
    }

    void PopulatePrivacyPolicy(string termsFromAdminString)
    {
        // Clears first so that repeated loads do not stack duplicate elements.
        ClearPolicy();
        termsString = "";

        TermsParser termsFromAdmin = JsonUtility.FromJson<TermsParser>(termsFromAdminString);

        // In RTL mode the heading and date are reversed before being wrapped in size and colour
        // tags, so the tags themselves are not reversed.
        if (TextsHolder._instance.RTL)
        {
            termsString = termsString + "<size=50><color=#186bc2>" + FlipText.FlipString(termsFromAdmin.terms) + "</color></size>" + "\n";
            termsString = termsString + "<size=30><color=black>" + FlipText.FlipString(termsFromAdmin.terms_date) + "</color></size>" + "\n\n";
            BuildPolicyElement(0, termsString);

            for (int i = 0; i < termsFromAdmin.paragraphs.Length; i++)
            {
                // An empty element is created first because GetLocalisedParagraph needs the live
                // Text component and its rect size to measure where lines break.
                BuildPolicyElement(i + 1, string.Empty);
                termsString = "";
                termsString = termsString + "<size=40><color=#31b3f3>" + FlipText.FlipString(termsFromAdmin.paragraphs[i].subtitle) + "</color></size>" + "\n";
                GetLocalisedParagraph(termsString, termsFromAdmin.paragraphs[i].paragraph_text, termsElements[i + 1].GetComponent<Text>());
            }
        }
        else
        {
            termsString = termsString + "<size=50><color=#186bc2>" + termsFromAdmin.terms + "</color></size>" + "\n";
            termsString = termsString + "<size=30><color=black>" + termsFromAdmin.terms_date + "</color></size>" + "\n\n";
            BuildPolicyElement(0, termsString);

            // Left-to-right paragraphs need no measuring, so the subtitle and body go into one
            // string per element.
            for (int i = 0; i < termsFromAdmin.paragraphs.Length; i++)
            {
                termsString = "";
                termsString = termsString + "<size=40><color=#31b3f3>" + termsFromAdmin.paragraphs[i].subtitle + "</color></size>" + "\n";
                termsString = termsString + "<size=30><color=black>" + termsFromAdmin.paragraphs[i].paragraph_text + "</color></size>" + "\n\n";
                BuildPolicyElement(i + 1, termsString);
            }
        }
    }

    /// <summary>
    /// Puts the raw body into paragText and forces a canvas update so its layout is current. In RTL
    /// mode it then asks the text generator where each line starts, cuts out each line, reverses
    /// it, and rejoins the lines with newlines so the wrapping keeps its visual order after
    /// reversal. The result is prefixed with allText, the subtitle markup, and written back.
    /// Outside RTL the element keeps the raw body.
    /// </summary>
    public void GetLocalisedParagraph(string allText, string termsStr, Text paragText)
    {
        termsText = paragText;
        termsText.text = termsStr;
        Canvas.ForceUpdateCanvases();
        if (TextsHolder._instance.RTL)
        {
            string text = termsText.text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // Populating with the element's own rect size makes the generator wrap exactly as the
            // element will.
            termsText.cachedTextGenerator.Populate(text, termsText.GetGenerationSettings((termsText.GetComponent<RectTransform>()).rect.size));
            // If the lines collection is not a List, the cast yields null and the element keeps
            // the unreversed body.
            List<UILineInfo> lines = termsText.cachedTextGenerator.lines as List<UILineInfo>;
            if (lines != null)
            {
                string allLines = "";

                for (int i = 0; i < lines.Count; ++i)
                {
                    // Every line except the last spans from its own start to the next line's
                    // start; for example, starts 0 and 12 give Substring(0, 12).
                    if (i < lines.Count - 1)
                    {
                        int startIndex = lines[i].startCharIdx;
                        int length = lines[i + 1].startCharIdx - lines[i].startCharIdx;
                        string line = text.Substring(startIndex, length);
                        line = FlipText.FlipString(line);
                        // After flipping, that trailing space or newline comes first; up to two of
                        // them are cut from the front.
                        if (line.Length > 0 && (line[0] == ' ' || line[0] == '\n'))
                        {
                            if (line.Length > 1 && (line[1] == ' ' || line[1] == '\n'))
                            {
                                line = line.Substring(2);
                            }
                            else
                            {
                                line = line.Substring(1);
                            }
                        }

                        allLines = allLines + line;

                        // Adds a newline after each line unless it already ends in one, so each
                        // measured line stays on its own row.
                        if (allLines.Length > 0 && ((allLines[allLines.Length - 1] != '\n') && (allLines[allLines.Length - 1] != '\r')))
                        {
                            allLines = allLines + "\n";
                        }
                    }
                    else
                    {
                        // The last line runs to the end of the text and gets no trailing newline.
                        string line = text.Substring(lines[i].startCharIdx);
                        line = FlipText.FlipString(line);
                        if (line.Length > 0 && (line[0] == ' ' || line[0] == '\n'))
                        {
                            if (line.Length > 1 && (line[1] == ' ' || line[1] == '\n'))
                            {
                                line = line.Substring(2);
                            }
                            else
                            {
                                line = line.Substring(1);
                            }
                        }
                        allLines = allLines + line;
                    }
                }
                termsString = allText + "<size=30><color=black>" + allLines + "</color></size>" + "\n\n";
                termsText.text = termsString;
            }
        }
    }
}
