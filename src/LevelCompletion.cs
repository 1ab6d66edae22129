/*
 * Draws a pie chart of completion for up to three subjects, English, Math and Life at indexes 0, 1
 * and 2, and fills the big-circle labels. SetLevelCompletion hides the segments of absent or zero
 * subjects and sizes each fill image as its share of the whole circle. It then rotates each later
 * segment to start where the earlier ones end, tilts each section line to the middle of its
 * segment, and aligns and shifts the labels so they do not overlap.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCompletion : MonoBehaviour
{
    public GameObject[] subjects;
    public Text[] sectionText;
    public RectTransform[] textTransforms;
    public RectTransform[] sectionLines;
    public Image[] fill_img;
    public RectTransform[] fill_transform;

    bool english = false;
    bool math = false;
    bool life = false;


    public Text percent_Text;
    public Text levelsCompleted_Text;

    /// <summary>
    /// -1 marks an absent subject and 0 one that is present but empty; val counts the subjects that
    /// are not -1 and is the divisor that splits the circle between them.
    /// </summary>
    public void SetLevelCompletion(int percentageEnglish, int percentageMath, int percentageLife)
    {
        float total_img_fill = 0;
        float total_rotation = 0;

        int val = 0;
        int _img_index = 0;

        if (percentageEnglish != -1)
        {
            val++;
            english = true;

            if (percentageEnglish == 0)
            {
                subjects[0].SetActive(false);
            }
            else
            {
                subjects[0].SetActive(true);
            }
        }
        else
        {
            subjects[0].SetActive(false);
        }

        if (percentageMath != -1)
        {
            val++;
            math = true;

            if (percentageMath == 0)
            {
                subjects[1].SetActive(false);
            }
            else
            {
                subjects[1].SetActive(true);
            }
        }
        else
        {
            subjects[1].SetActive(false);
        }

        if (percentageLife != -1)
        {
            val++;
            life = true;
            if (percentageLife == 0)
            {
                subjects[2].SetActive(false);
            }
            else
            {
                subjects[2].SetActive(true);
            }
        }
        else
        {
            subjects[2].SetActive(false);
        }

        // 1 subject
        if (percentageEnglish != 0 && percentageEnglish != -1)
        {
            // Each percentage is scaled to its share of the circle: with English 60, Math 40 and
            // Life -1, val is 2, so the fills are 0.3, 0.2 and 0.
            fill_img[0].fillAmount = 0.01f * ((float)percentageEnglish / (float)val);
        }
        else
        {
            fill_img[0].fillAmount = 0;
        }

        // 2 subject
        if (percentageMath != 0 && percentageMath != -1)
        {
            fill_img[1].fillAmount = 0.01f * ((float)percentageMath / (float)val);
        }
        else
        {
            fill_img[1].fillAmount = 0;
        }

        // 3 subject
        if (percentageLife != 0 && percentageLife != -1)
        {
            fill_img[2].fillAmount = 0.01f * ((float)percentageLife / (float)val);
        }
        else
        {
            fill_img[2].fillAmount = 0;
        }

        // Each later segment is turned back by the summed angle of the fills before it; in the
        // example, fill_transform[1] gets -108 degrees (360 × 0.3) and fill_transform[2] gets -180
        // (108 + 72).
        for (int i = 1; i < fill_transform.Length; i++)
        {
            int __img_index = 0;

            // With Math absent but Life present, the loop jumps to index 2 and uses the English
            // fill, so the Life segment starts right after English.
            if (!math && life)
            {
                i = 2;
            }
            else
            {
                __img_index = i - 1;
            }

            _img_index = __img_index;

            total_img_fill = fill_img[_img_index].fillAmount;
            total_rotation = 360f * total_img_fill + total_rotation;

            fill_transform[i].localRotation = Quaternion.Euler(0f, 0f, -total_rotation);
        }

        // Each section line sits at half of its own segment's angle; a fill of 0.3 gives -54
        // degrees.
        for (int i = 0; i < sectionLines.Length; i++)
        {
            sectionLines[i].localRotation = Quaternion.Euler(0f, 0f, -((fill_img[i].fillAmount * 360) / 2));
        }

        for (int i = 0; i < sectionLines.Length; i++)
        {
            textTransforms[i].rotation = Quaternion.Euler(Vector3.zero);

            // A clockwise turn under 180 degrees reads as an euler z above 180 (-54 becomes 306),
            // so those labels and untilted ones pivot on their left edge and left-align; lines
            // turned further pivot right.
            if (sectionLines[i].rotation.z == 0 || sectionLines[i].rotation.eulerAngles.z > 180)
            {
                textTransforms[i].pivot = new Vector2(0 , 0.5f);
                sectionText[i].alignment = TextAnchor.MiddleLeft;
            }
            else
            {
                if (sectionLines[i].rotation.eulerAngles.z > 0)
                {
                    if (sectionLines[i].rotation.eulerAngles.z <= 180)
                    {
                        textTransforms[i].pivot = new Vector2(1, 0.5f);
                        sectionText[i].alignment = TextAnchor.MiddleRight;
                    }
                }
            }
        }

        // When two neighbouring subjects each hold 1 to 14 percent, their segments are thin, so
        // their labels get different heights; otherwise they sit at 45.
        if(percentageEnglish < 15 && percentageMath < 15 && percentageEnglish > 0 && percentageMath > 0)
        {
            textTransforms[0].anchoredPosition = new Vector2(0, 70f);
            textTransforms[1].anchoredPosition = new Vector2(0, 50f);
        }
        else
        {
            textTransforms[0].anchoredPosition = new Vector2(0, 45f);
            textTransforms[1].anchoredPosition = new Vector2(0, 45f);
        }

        // This check runs after the English/Math one and writes textTransforms[1] again, so its
        // result is what the Math label keeps.
        if(percentageMath < 15 && percentageLife < 15 && percentageMath > 0 && percentageLife > 0)
        {
              textTransforms[1].anchoredPosition = new Vector2(0, 50f);
              textTransforms[2].anchoredPosition = new Vector2(0, 30f);
        }
        else
        {
            textTransforms[1].anchoredPosition = new Vector2(0, 45f);
            textTransforms[2].anchoredPosition = new Vector2(0, 45f);
        }
    }

    public void SetTexts_BigCircle(int _percantage, string _levelsComplited)
    {
        percent_Text.text = _percantage.ToString();
        levelsCompleted_Text.text = _levelsComplited;
    }
}
