/*
 * When TextsHolder._instance.RTL is true, replaces this object's font at start with a matching one
 * loaded from Resources/RTL_Fonts. A UI Text is used if present, otherwise a TextMesh; with
 * neither, nothing changes. Source Sans Light and Regular map to the Assistant fonts of the same
 * weight, Semibold and Bold both map to Assistant-Bold, and any other font gets Assistant-Regular.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontChange : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(TextsHolder._instance.RTL)
        {
            
            Text Text2 = GetComponent<Text>();

            if (Text2 == null)
            {
                TextMesh TXT = GetComponent<TextMesh>();
                if (TXT == null)
                {
                    return;
                }
                else
                {
                    Font font = TXT.font;
                    // Matching is on the font asset's name. Any name not listed, including an
                    // Assistant font already in place, falls to the default case and becomes
                    // Assistant-Regular.
                    switch (font.name)
                    {
                        case "SourceSansPro-Light": font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
                            break;
                        case "SourceSansPro-Regular": font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                            break;
                        case "SourceSansPro-Semibold": font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                            break;
                        case "SourceSansPro-Bold": font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                            break;
                        default: font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                            break;
                    }

                    TXT.font = font;
                    // A TextMesh draws with its MeshRenderer's material, so that material is
                    // replaced by the new font's own. Otherwise the old font's glyph texture would
                    // still be drawn.
                    GetComponent<MeshRenderer>().material = font.material;
                    return;
                }
            }
            else
            {
               
                Font font = Text2.font;

                switch (font.name)
                {
                    case "SourceSansPro-Light": font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
                        break;
                    case "SourceSansPro-Regular": font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                        break;
                    case "SourceSansPro-Semibold": font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                        break;
                    case "SourceSansPro-Bold": font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");
                        break;
                    default: font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");
                        break;

                }
                
                Text2.font = font;
               
            }

        }
        
    }
}
