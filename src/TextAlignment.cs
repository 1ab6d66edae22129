/*
 * Once at Start, aligns the attached Text to the middle right when the shared language is Hebrew
 * and to the middle left otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAlignment : MonoBehaviour
{
    Text text;

    Language language
    {
        get
        {
            return LanguageDataSingleton.S._language;
        }
    }


    void Start()
    {
        text = GetComponent<Text>();

        if (language == Language.hebrew)
            text.alignment = TextAnchor.MiddleRight;
        else
            text.alignment = TextAnchor.MiddleLeft;
    }
}
