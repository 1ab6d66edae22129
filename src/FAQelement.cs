/*
 * Fills one FAQ entry: a title and description joined into a single rich-text block, a link
 * button, and the entry's height, which is resized to fit the rendered text. For right-to-left
 * languages, each part is first split into the lines the Text component would wrap it into. Each
 * line is passed through FlipText.FlipString, and the lines are rejoined with explicit newlines.
 * GetLocalisedParagraph therefore uses faq_text itself as a scratch surface for measuring before
 * the final text is set. GoTo opens the stored URL from the button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FAQelement : MonoBehaviour {
    public Text faq_text;
    public string buttonURL;
    public Text button_text;
    public GameObject button_gm;
    private string termsString;

    /// <summary>
    /// Both the right-to-left line split and the final height read faq_text's current rect, so its
    /// width should already be laid out when this runs.
    /// </summary>
    public void SetFAQdata(string _title, string _description, string _URL) {
        if (!TextsHolder._instance.RTL) {
            _title  = "<size=60><color=#31b3f3>" + _title  + "</color></size>\n<size=15>\n</size>";
            _description = "<size=45><color=black>" + _description + "</color></size>";
            faq_text.text = _title + _description;

            button_text.text = ParentZone_Controller._instance.GetComponent<CurriculumText>().helpJson.learnMore;
        }
        else {
            // The font size is set to match the size tag each part will get, so line breaks are
            // measured at the size they are shown at: 60 for the title, 45 for the description.
            faq_text.fontSize = 60;
            string _titleRTL = GetLocalisedParagraph(_title) ;
            faq_text.fontSize = 45;
            string _descriptionRTL = GetLocalisedParagraph(_description);
            faq_text.text = "<size=60><color=#31b3f3>" + _titleRTL + "</color></size>\n<size=15>\n</size>" + 
                            "<size=45><color=black>" + _descriptionRTL + "</color></size>";

            button_text.text =  FlipText.FlipString(ParentZone_Controller._instance.GetComponent<CurriculumText>().helpJson.learnMore);
        }
        
        buttonURL = _URL;

        // A null or empty URL hides the button, so entries without a link show no button.
        if(string.IsNullOrEmpty(buttonURL) || buttonURL == ""){
            button_gm.SetActive(false);
        }

        // Layout is forced first so the text rect height reflects the new content. The entry's
        // height becomes that height plus 141 units, and its width is kept.
        Canvas.ForceUpdateCanvases(); 
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, faq_text.rectTransform.rect.height + 141f);
    }

    public void GoTo() {
        Application.OpenURL(buttonURL);
    }
    
    public string GetLocalisedParagraph(string termsStr)
    {
        // Assigning the text and forcing a canvas update lets the component lay it out; the text
        // is then read back for measuring.
        faq_text.text = termsStr;
        Canvas.ForceUpdateCanvases();

        string termsString = faq_text.text;

        if (string.IsNullOrEmpty(termsString)) 
        { 
            return string.Empty; 
        }
    
        // Regenerates the lines for the rect's size; each UILineInfo's startCharIdx marks where a
        // wrapped line begins in termsString.
        faq_text.cachedTextGenerator.Populate(termsString, faq_text.GetGenerationSettings(faq_text.GetComponent<RectTransform>().rect.size));

        // If the generator's line list is not a List instance, the cast yields null and an empty
        // string is returned.
        List<UILineInfo> _uiLineInfo = faq_text.cachedTextGenerator.lines as List<UILineInfo>;
        if (_uiLineInfo == null)
        { 
            return string.Empty; 
        }
       
        string _paragraph = "";
        for (int loop = 0; loop < _uiLineInfo.Count; loop++)
        {
            if (loop < _uiLineInfo.Count - 1)
            {
                int _startIndex = _uiLineInfo[loop].startCharIdx;
                // A line spans from its own start to the next line's start; for "ab cd" wrapped at
                // index 3, the first piece is Substring(0, 3), which is "ab ".
                int _length = _uiLineInfo[loop + 1].startCharIdx - _uiLineInfo[loop].startCharIdx;

                string _sentence = termsString.Substring(_startIndex, _length);
                _sentence = FlipText.FlipString(_sentence);
                
                // Up to two leading spaces or newlines are dropped from the flipped piece, so
                // wrapping whitespace does not indent the line.
                if(_sentence.Length > 0 && (_sentence[0] == ' ' || _sentence[0] == '\n'))
                 {
                     if(_sentence.Length > 1 && (_sentence[1] == ' ' || _sentence[1] == '\n')) {
                         _sentence = _sentence.Substring(2);
                     }
                     else
                     {
                          _sentence = _sentence.Substring(1);
                          
                     }
                 } 
                    
                _paragraph += _sentence;
                    
                // Every line but the last ends with a newline unless it already ends in one, so
                // the measured breaks survive in the joined text.
                if (_paragraph.Length > 0 && _paragraph[_paragraph.Length - 1] != '\n' && _paragraph[_paragraph.Length - 1] != '\r')
                {
                    _paragraph += "\n";
                }
            }
            else
            {
                 // The last line runs to the end of the text and gets no trailing newline.
                 string _sentence = termsString.Substring(_uiLineInfo[loop].startCharIdx);
                 _sentence = FlipText.FlipString(_sentence);
                 
                  if(_sentence.Length > 0 && (_sentence[0] == ' ' || _sentence[0] == '\n'))
                 {
                     if(_sentence.Length > 1 && (_sentence[1] == ' ' || _sentence[1] == '\n')) {
                         _sentence = _sentence.Substring(2);
                     }
                     else
                     {
                          _sentence = _sentence.Substring(1);
                          
                     }
                 }

                 _paragraph += _sentence;
            }
        }
    
        return _paragraph;
    }
    
}
