/*
 * Builds a looping vertical wheel of the twelve localized month names and reports the selected
 * month, 1 to 12, in currentMonth. Enabling refreshes the names from the text holder, finds
 * StatsCanvas for its scale, replaces any earlier rows with fresh ones one prefab height apart and
 * measures their distances. Each frame Update fades and shrinks the rows by their distance from
 * the center marker and moves rows more than three rows off center to the opposite end. When not
 * dragging, it lerps the nearest row into place; DateController and DateDay read currentMonth.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DateMonth : MonoBehaviour
{
	public int currentMonth = 1;
	public DateController ctrl;

	public GameObject monthPrefab;
	public RectTransform content;
	public RectTransform center;
	private RectTransform canvas;

	private RectTransform[] monthElements;
	private Text[] monthTexts;

	private float lerpSpeed = 10.0f;
	private float elementsHeight;
	private float[] distance;
	private float[] distanceReposition;

	private string[] monthNames = new string[12]
								  {"January", "February", "March", "April", "May", "June",
		                           "July", "August", "September", "October", "November", "December"
	                              };

	private int minButtonNum;
	private bool dragging;

	void OnEnable()
	{
		// The localized names must be in place before SpawnMonthElements, which copies them into
		// the row labels.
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

		canvas = GameObject.Find("StatsCanvas").GetComponent<RectTransform>();
		SpawnMonthElements();
		CalculateDistance();
	}

	private void SpawnMonthElements()
	{
		elementsHeight = monthPrefab.GetComponent<RectTransform>().rect.height;
		// Destroys the rows from a previous enable, so reopening the picker doesn't stack
		// duplicate rows.
		DeleteOldElements();

		monthElements = new RectTransform[monthNames.Length];
		monthTexts = new Text[monthNames.Length];
		for (int i = 0; i < monthElements.Length; i++)
		{
			//create
			GameObject monthSpawn = Instantiate(monthPrefab);
			monthElements[i] = monthSpawn.GetComponent<RectTransform>();
			//set parent
			monthElements[i].SetParent(content);
			monthElements[i].localScale = Vector3.one;

			monthElements[i].localPosition = new Vector3(0, -elementsHeight * i, 0);
			//set text
			monthTexts[i] = monthElements[i].GetComponent<Text>();
			monthTexts[i].text = monthNames[i];
			monthTexts[i].alignment = TextAnchor.MiddleCenter;
		}
	}

	void CalculateDistance()
	{
		distanceReposition = new float[monthElements.Length];
		distance = new float[monthElements.Length];
		for (int i = 0; i < monthElements.Length; i++)
		{
			distanceReposition[i] = this.center.position.y - monthElements[i].position.y;
			distance[i] = Mathf.Abs(distanceReposition[i]);
		}
	}

	void Update()
	{
		for (int i = 0; i < monthElements.Length; i++)
		{
			distanceReposition[i] = this.center.position.y - monthElements[i].position.y;
			distance[i] = Mathf.Abs(distanceReposition[i]);

			SetVisualEffects(i);

			// The visual effects above use the unscaled distance; the nearest-row test below uses
			// this scaled value.
			distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);

			// With 12 rows of 40 units the cycle is 480: at canvas scale 1, a row more than 120
			// units below center moves up 480 and one as far above moves down, so the list loops.
			if (distanceReposition[i] > (elementsHeight * 3) * canvas.localScale.x)
			{
				float posX = monthElements[i].anchoredPosition.x;
				float posY = monthElements[i].anchoredPosition.y;
				Vector2 newAnchoredPos = new Vector2(posX, posY + (monthElements.Length * elementsHeight));
				monthElements[i].anchoredPosition = newAnchoredPos;
			}

			if (distanceReposition[i] < -(elementsHeight * 3) * canvas.localScale.x)
			{
				float posX = monthElements[i].anchoredPosition.x;
				float posY = monthElements[i].anchoredPosition.y;
				Vector2 newAnchoredPos = new Vector2(posX, posY - (monthElements.Length * elementsHeight));
				monthElements[i].anchoredPosition = newAnchoredPos;
			}
		}

		for (int i = 0; i < monthElements.Length; i++)
		{
			// Ties go to the last matching index.
			if (Mathf.Min(distance) == distance[i])
			{
				minButtonNum = i;
			}
		}

		if (!dragging)
		{
			if (minButtonNum >= 0 && minButtonNum < monthElements.Length)
			{
				LerpToBttn(-monthElements[minButtonNum].anchoredPosition.y);
				// The row index, not its label, gives the month: row 0 is 1 and row 11 is 12.
				currentMonth = minButtonNum + 1;
			}
		}
	}

	void LerpToBttn(float position)
	{
		float newY = Mathf.Lerp(content.anchoredPosition.y, position, Time.deltaTime * lerpSpeed);
		Vector2 newPosition = new Vector2(content.anchoredPosition.x, newY);

		content.anchoredPosition = newPosition;
	}

	public void StartDrag()
	{
		dragging = true;
	}

	public void EndDrag()
	{
		dragging = false;
	}

	void SetVisualEffects(int i)
	{
		// Alpha is 255 minus the distance in canvas units, clamped to 0 to 255. Size shrinks
		// linearly from 1 near the center to a floor of 0.1, for example (200 - 100) / 180 ≈ 0.56
		// for 40-unit rows at 100 units with canvas scale 1.
		int a = Mathf.RoundToInt(distance[i] / canvas.localScale.x);
		a = 255 - a;
		a = Mathf.Clamp(a, 0, 255);
		byte alpha = System.Convert.ToByte(a);
		monthTexts[i].color = new Color32(25, 25, 25, alpha);
		float scale = Mathf.Abs(((elementsHeight * 5) * canvas.localScale.x - distance[i]) / ((elementsHeight * 4.5f) * canvas.localScale.x));
		scale = Mathf.Clamp(scale, 0.1f, 1.0f);
		monthElements[i].localScale = new Vector3(scale, scale, scale);
	}

	private void DeleteOldElements()
	{
		if (monthElements != null)
		{
			for (int i = 0; i < monthElements.Length; i++)
			{
				Destroy(monthElements[i].gameObject);
			}
		}
	}
}
