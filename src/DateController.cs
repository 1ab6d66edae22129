/*
 * Runs a pop-up date picker built from month, day and year wheel columns. On enable it localizes
 * the month names, lines up vertically with the year button, re-enables the close buttons, grows
 * from 0.1 to 0.8 scale and places the three columns for left-to-right or right-to-left text.
 * OpenDatePicker freezes the curriculum's vertical scrolling while the picker shows.
 * CloseDatePicker hides the close buttons, restores that scrolling, commits the wheels' current
 * values to the curriculum, then shrinks the panel and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DateController : MonoBehaviour
{
	public DateMonth month;
	public DateDay day;
	public DateYear year;

	public Button[] closeBt;

	public Transform year_Bt;

	/// <summary>
	/// Column offsets for left-to-right layout; in right-to-left layout only yearPos is reused,
	/// mirrored to -215.
	/// </summary>
	private float monthPos = -21.2f;
	private float dayPos = -259.5f;
	private float yearPos = 215.0f;

	private string[] monthNames = new string[12]
								  {"January", "February", "March", "April", "May", "June",
		                           "July", "August", "September", "October", "November", "December"
	                              };

	public Curriculum curriculum;

	void OnEnable()
	{
		monthNames[0] = TextsHolder._instance.GetTextForKey("cal_jan", true);
		monthNames[1] = TextsHolder._instance.GetTextForKey("cal_feb", true);
		monthNames[2] = TextsHolder._instance.GetTextForKey("cal_mar", true);
		monthNames[3] = TextsHolder._instance.GetTextForKey("cal_apr", true);
		monthNames[4] = TextsHolder._instance.GetTextForKey("cal_may", true);
		monthNames[5] = TextsHolder._instance.GetTextForKey("cal_jun", true);
		monthNames[6] = TextsHolder._instance.GetTextForKey("cal_jul", true);
		monthNames[7] = TextsHolder._instance.GetTextForKey("cal_aug", true);
		monthNames[8] = TextsHolder._instance.GetTextForKey("cal_sep", true);
		monthNames[9] = TextsHolder._instance.GetTextForKey("cal_oct", true);
		monthNames[10] = TextsHolder._instance.GetTextForKey("cal_nov", true);
		monthNames[11] = TextsHolder._instance.GetTextForKey("cal_dec", true);

		transform.position = new Vector3(transform.position.x, year_Bt.position.y, transform.position.z);

		for (int i = 0; i < closeBt.Length; i++)
		{
			closeBt[i].interactable = true;
			closeBt[i].gameObject.SetActive(true);
		}
		// Starts shrunk, then grows to 0.8 scale.
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.5f).SetEase(Ease.OutCubic);

		if (TextsHolder._instance.RTL)
		{
			month.GetComponent<RectTransform>().anchoredPosition
				= new Vector2(20.0f, month.GetComponent<RectTransform>().anchoredPosition.y);
			day.GetComponent<RectTransform>().anchoredPosition
				= new Vector2(235.0f, day.GetComponent<RectTransform>().anchoredPosition.y);
			year.GetComponent<RectTransform>().anchoredPosition
				= new Vector2(yearPos * -1.0f, year.GetComponent<RectTransform>().anchoredPosition.y);
		}
		else
		{
			month.GetComponent<RectTransform>().anchoredPosition
				= new Vector2(monthPos, month.GetComponent<RectTransform>().anchoredPosition.y);
			day.GetComponent<RectTransform>().anchoredPosition
				= new Vector2(dayPos, day.GetComponent<RectTransform>().anchoredPosition.y);
			year.GetComponent<RectTransform>().anchoredPosition
				= new Vector2(yearPos, year.GetComponent<RectTransform>().anchoredPosition.y);
		}
	}

	public void OpenDatePicker()
	{
		curriculum.curriculum.GetComponent<ScrollRect>().vertical = false;
		gameObject.SetActive(true);
	}

	public void CloseDatePicker()
	{
		for (int i = 0; i < closeBt.Length; i++)
		{
			closeBt[i].interactable = false;
			closeBt[i].gameObject.SetActive(false);
		}
		curriculum.curriculum.GetComponent<ScrollRect>().vertical = true;

		// The date is read and sent before the closing tween starts, so it reflects the wheels at
		// the moment of closing.
		SetDate(day.currentDay, month.currentMonth, year.currentYear);
		transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
		{
			this.gameObject.SetActive(false);
		});
	}

	void SetDate(int _day, int _month, int _year)
	{
		// Passes three forms of the same date, none zero-padded: day 5, month 3, year 2010 gives
		// "2010-3-5", "5.3.2010" and "5 " plus the localized name of March plus " 2010". _month
		// must be 1 to 12 to index monthNames.
		curriculum.
		SetChildYear(
			_year.ToString()
			+ "-" + _month.ToString()
			+ "-" + _day.ToString(),
			_day.ToString() + "." + _month.ToString() + "." + _year.ToString(),
			_day.ToString() + " " + monthNames[_month - 1] + " " + _year.ToString());
	}
}
