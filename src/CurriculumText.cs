/*
 * Fills the labels of a help and curriculum screen from a HelpData object, storing it in helpJson.
 * In LTR mode the text is assigned directly. In RTL mode headings and short lines are reversed
 * with FlipText, and long paragraphs go through DescriptionAlignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurriculumText : MonoBehaviour
{
	public Text curriculum;
	public Text curriculumText;
	public Text english;
	public Text englishText;
	public Text math;
	public Text mathText;
	public Text factsoflife;
	public Text factsoflifeText;
	public Text help;
	public Text helpText1;
	public Text helpText2;
	public Text contactus;
	public Text contactusText1;
	public Text contactusText2;
	public Text contactusText3;

    /// <summary>
    /// Every label in this array receives the same learnMore text.
    /// </summary>
    public Text[] learnMore;

    public RectTransform curriculum_TextHolder;
	public RectTransform english_TextHolder;
	public RectTransform math_TextHolder;
	public RectTransform life_TextHolder;
	public RectTransform contactUs_TextHolder;
	public RectTransform Help_TextHolder;

	public HelpData helpJson;

	/// <summary>
	/// Must run after TextsHolder._instance exists, because the RTL flag picks the branch. In RTL
	/// mode, the paragraph labels each need a DescriptionAlignment component, while helpText2 and
	/// contactusText2 are flipped directly like headings.
	/// </summary>
	public void SetCurriculumText(HelpData _helpJson)
    {
		helpJson = _helpJson;

		if (!TextsHolder._instance.RTL)
        {
			curriculum.text = _helpJson.curriculum;
			curriculumText.text = _helpJson.curriculumText;
			english.text = _helpJson.english;
			englishText.text = _helpJson.englishText;
			math.text = _helpJson.math;
			mathText.text = _helpJson.mathText;
			factsoflife.text = _helpJson.factsoflife;
			factsoflifeText.text = _helpJson.factsoflifeText;
			help.text = _helpJson.help;
			helpText1.text = _helpJson.helpText1;
			helpText2.text = _helpJson.helpText2;
			contactus.text = _helpJson.contactus;
			contactusText1.text = _helpJson.contactusText1;
			contactusText2.text = _helpJson.contactusText2;
			contactusText3.text = _helpJson.contactusText3;
        }
        else
        {
			curriculum.text = FlipText.FlipString(_helpJson.curriculum);
			curriculumText.GetComponent<DescriptionAlignment>().SetText(_helpJson.curriculumText);
			english.text = FlipText.FlipString(_helpJson.english);
			englishText.GetComponent<DescriptionAlignment>().SetText(_helpJson.englishText);
			math.text = FlipText.FlipString(_helpJson.math);
			mathText.GetComponent<DescriptionAlignment>().SetText(_helpJson.mathText);
			factsoflife.text = FlipText.FlipString(_helpJson.factsoflife);
			factsoflifeText.GetComponent<DescriptionAlignment>().SetText(_helpJson.factsoflifeText);
			help.text = FlipText.FlipString(_helpJson.help);
			helpText1.GetComponent<DescriptionAlignment>().SetText(_helpJson.helpText1);
			helpText2.text = FlipText.FlipString(_helpJson.helpText2);
			contactus.text = FlipText.FlipString(_helpJson.contactus);
			contactusText1.GetComponent<DescriptionAlignment>().SetText(_helpJson.contactusText1);
			contactusText2.text = FlipText.FlipString(_helpJson.contactusText2);
			contactusText3.GetComponent<DescriptionAlignment>().SetText(_helpJson.contactusText3);
		}

        // The RTL check is repeated for each label, and each label gets its own flipped copy of
        // the same string.
        for (int i = 0; i < learnMore.Length; i++)
        {
            if (!TextsHolder._instance.RTL)
            {
                learnMore[i].text = _helpJson.learnMore;
            }
            else
            {
                learnMore[i].text = FlipText.FlipString(_helpJson.learnMore);
            }
        }
    }



}
