/*
 * Builds a looping vertical wheel of the day numbers 1 to 31 and reports the selected day in
 * currentDay. Enabling destroys any previous rows, spawns fresh ones stacked one prefab height
 * apart and measures their distances. Each frame Update fades and shrinks the rows by their
 * distance from the center marker and wraps rows that drift more than three rows away to the
 * opposite end. When not dragging, it snaps the nearest row into place, capped at the length of
 * the month chosen in the sibling columns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class DateDay : MonoBehaviour
{
	public int currentDay = 1;
	public DateController ctrl;

	public GameObject dayPrefab;
	public RectTransform content;
	public RectTransform center;
	private RectTransform canvas;

	private RectTransform[] dayElements;
	private Text[] dayTexts;

	private float lerpSpeed = 10.0f;
	private float elementsHeight;
	private float[] distance;
	private float[] distanceReposition;

	private int minButtonNum;
	private bool dragging;

	void OnEnable()
	{
		canvas = GameObject.Find("StatsCanvas").GetComponent<RectTransform>();
		SpawnDayElements();
		CalculateDistance();
	}

	private void SpawnDayElements()
	{
		elementsHeight = dayPrefab.GetComponent<RectTransform>().rect.height;
		DeleteOldElements();

		dayElements = new RectTransform[31];
		dayTexts = new Text[31];
		for (int i = 0; i < dayElements.Length; i++)
		{
			//create
			GameObject daySpawn = Instantiate(dayPrefab);
			dayElements[i] = daySpawn.GetComponent<RectTransform>();
			//set parent
			dayElements[i].SetParent(content);
			dayElements[i].localScale = Vector3.one;

			// Row i sits i row-heights below the first, so with 40-unit rows day 31 starts at
			// -1200.
			dayElements[i].localPosition = new Vector3(0, -elementsHeight * i, 0);
			//set text
			dayTexts[i] = dayElements[i].GetComponent<Text>();
			dayTexts[i].text = (i + 1).ToString();
			if (TextsHolder._instance.RTL)
			{
				dayTexts[i].alignment = TextAnchor.MiddleRight;
			}
			else
			{
				dayTexts[i].alignment = TextAnchor.MiddleLeft;
			}
		}
	}

	void CalculateDistance()
	{
		distanceReposition = new float[dayElements.Length];
		distance = new float[dayElements.Length];
		for (int i = 0; i < dayElements.Length; i++)
		{
			distanceReposition[i] = this.center.position.y - dayElements[i].position.y;
			distance[i] = Mathf.Abs(distanceReposition[i]);
		}
	}

	void Update()
	{
		for (int i = 0; i < dayElements.Length; i++)
		{
			distanceReposition[i] = this.center.position.y - dayElements[i].position.y;
			distance[i] = Mathf.Abs(distanceReposition[i]);

			SetVisualEffects(i);

			// SetVisualEffects above reads the unscaled distance; from here on, distance holds the
			// canvas-scaled value used to pick the nearest row.
			distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);

			// A positive offset means the row is below center; past three rows it jumps up a full
			// cycle, for example 31 rows of 40 units at canvas scale 1 move up by 1240, which
			// makes the wheel endless.
			if (distanceReposition[i] > (elementsHeight * 3) * canvas.localScale.x)
			{
				float posX = dayElements[i].anchoredPosition.x;
				float posY = dayElements[i].anchoredPosition.y;
				Vector2 newAnchoredPos = new Vector2(posX, posY + (dayElements.Length * elementsHeight));
				dayElements[i].anchoredPosition = newAnchoredPos;
			}

			if (distanceReposition[i] < -(elementsHeight * 3) * canvas.localScale.x)
			{
				float posX = dayElements[i].anchoredPosition.x;
				float posY = dayElements[i].anchoredPosition.y;
				Vector2 newAnchoredPos = new Vector2(posX, posY - (dayElements.Length * elementsHeight));
				dayElements[i].anchoredPosition = newAnchoredPos;
			}
		}

		for (int i = 0; i < dayElements.Length; i++)
		{
			if (Mathf.Min(distance) == distance[i])
			{
				minButtonNum = i;
			}
		}

		if (!dragging)
		{
			if (minButtonNum >= 0 && minButtonNum < dayElements.Length)
			{
				int daysInMonth = DateTime.DaysInMonth(ctrl.year.currentYear, ctrl.month.currentMonth);
				// Labels beyond the month's length snap to the last valid day instead, for example
				// landing on 30 in February 2011 (28 days) moves the wheel to the row labelled 28.
				if (int.Parse(dayTexts[minButtonNum].text) > daysInMonth)
				{
					for(int i = 0; i < dayTexts.Length; i ++){
						if(int.Parse(dayTexts[i].text) == daysInMonth){
							LerpToBttn(-dayElements[i].anchoredPosition.y);
							currentDay = int.Parse(dayTexts[i].text);
						}
					}
				}
				else
				{
					LerpToBttn(-dayElements[minButtonNum].anchoredPosition.y);
					currentDay = int.Parse(dayTexts[minButtonNum].text);
				}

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
		// Alpha falls by one step per canvas unit from the center: a row 100 units away gets alpha
		// 155, and at 255 units or more it is fully transparent. For scale, 40-unit rows at canvas
		// scale 1 give (200 - 100) / 180 ≈ 0.56 at 100 units, clamped to the range 0.1 to 1.
		int a = Mathf.RoundToInt(distance[i] / canvas.localScale.x);
		a = 255 - a;
		a = Mathf.Clamp(a, 0, 255);
		byte alpha = System.Convert.ToByte(a);
		dayTexts[i].color = new Color32(25, 25, 25, alpha);
		float scale = Mathf.Abs(((elementsHeight * 5) * canvas.localScale.x - distance[i]) / ((elementsHeight * 4.5f) * canvas.localScale.x));
		scale = Mathf.Clamp(scale, 0.1f, 1.0f);
		dayElements[i].localScale = new Vector3(scale, scale, scale);
	}

	private void DeleteOldElements()
	{
		if (dayElements != null)
		{
			for (int i = 0; i < dayElements.Length; i++)
			{
				Destroy(dayElements[i].gameObject);
			}
		}
	}
}
