/*
 * Builds a looping year picker. On enable it creates one text element per year, from startYear up
 * to the year before the current one, stacked downward inside content. Each frame, Update measures
 * each element's vertical distance from center, fades and shrinks it by that distance, and moves
 * elements that drift more than three rows away to the other end of the list, so the wheel wraps.
 * While no drag is active, it also eases content toward the nearest element and reads that
 * element's text into currentYear. StartDrag and EndDrag switch this snapping off and on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DateYear : MonoBehaviour
{
    public DateController ctrl;

    public int yearsLength = 17;
    public int startYear = 2010;

    public int currentYear = 2010;

    public GameObject yearPrefab;

    public RectTransform content;
    public RectTransform center;

    private RectTransform canvas;

    private float lerpSpeed = 10.0f;

    private RectTransform[] yearElements;
    private Text[] yearTexts;

    private float elementsHeight;
    private float[] distance;
    private float[] distanceReposition;
    private int minButtonNum;

    private bool dragging = false;
	
	private void OnEnable()
    {
        // The canvas scale converts between world and canvas units in every distance check below.
        canvas = GameObject.Find("StatsCanvas").GetComponent<RectTransform>();
        currentYear = System.DateTime.Now.Year -1;
        // Overrides the inspector values. Element i shows startYear + i, so the last element,
        // index yearsLength - 1, is the year before the current one, which matches currentYear.
        yearsLength = System.DateTime.Now.Year - startYear; 

        SpawnYearElements();
        CalculateDistance();
    }

    private void SpawnYearElements()
    {
        elementsHeight = yearPrefab.GetComponent<RectTransform>().rect.height;
	
		// Clears elements from an earlier enable so they don't pile up.
		DeleteOldElements();

		yearElements = new RectTransform[yearsLength];
        yearTexts = new Text[yearsLength];

        for (int i = 0; i < yearElements.Length; i++)
        {
            GameObject clone = Instantiate(yearPrefab);

            yearElements[i] = clone.GetComponent<RectTransform>();
            yearElements[i].SetParent(content);

            yearElements[i].localScale = Vector3.one;

            // Each element sits one prefab height below the previous one, in content's local
            // space.
            yearElements[i].localPosition = new Vector3(0f, -elementsHeight * i, 0f);

            yearTexts[i] = yearElements[i].GetComponent<Text>();
			yearTexts[i].text = (i + startYear).ToString();
			
			// The right-to-left flag flips which side the year text aligns to.
			if(TextsHolder._instance.RTL)
			{
				yearTexts[i].alignment = TextAnchor.MiddleLeft;
			}
			else
			{
				yearTexts[i].alignment = TextAnchor.MiddleRight;
			}
        }
    }

    /// <summary>
    /// Fills both arrays so they exist before the first Update, which then recomputes them every
    /// frame.
    /// </summary>
    private void CalculateDistance()
    {
        distanceReposition = new float[yearElements.Length];
        distance = new float[yearElements.Length];

        for (int i = 0; i < yearElements.Length; i++)
        {
            distanceReposition[i] = (center.position.y - yearElements[i].position.y) * canvas.localScale.x;
            distance[i] = Mathf.Abs(distanceReposition[i]);
        }
    }

    private void Update()
    {
        for (int i = 0; i < yearElements.Length; i++)
        {
            // distanceReposition stays in world units and is compared with row thresholds scaled
            // by the canvas. distance first holds the raw world gap for SetVisualEffects, then the
            // scaled gap for the nearest-element search.
            distanceReposition[i] = center.position.y - yearElements[i].position.y;
            distance[i] = Mathf.Abs(distanceReposition[i]);

            SetVisualEffects(i);

            distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);

            // A positive value means the element is more than three rows below center, so it jumps
            // up by the full list height. For example, with 15 elements 50 units tall, it moves up
            // 750 units, to the top of the loop.
            if (distanceReposition[i] > elementsHeight * 3f * canvas.localScale.x)
            {
                float curX = yearElements[i].anchoredPosition.x;
                float curY = yearElements[i].anchoredPosition.y;

                Vector2 newAnchoredPos = new Vector2(curX, curY + (yearElements.Length * elementsHeight));

                yearElements[i].anchoredPosition = newAnchoredPos;
            }

            // The mirror case moves an element that is too far above center down by the full list
            // height.
            if (distanceReposition[i] < -elementsHeight * 3f * canvas.localScale.x)
            {
                float curX = yearElements[i].anchoredPosition.x;
                float curY = yearElements[i].anchoredPosition.y;

                Vector2 newAnchoredPos = new Vector2(curX, curY - (yearElements.Length * elementsHeight));

                yearElements[i].anchoredPosition = newAnchoredPos;
            }
        }

        // If several elements tie for the minimum, the last one wins.
        float minDistance = Mathf.Min(distance);

        for (int i = 0; i < yearElements.Length; i++)
        {
            if (minDistance == distance[i])
            {
                minButtonNum = i;
            }
        }

        // Snapping only runs while no drag is active, so the user's scrolling is not fought.
        if (!dragging && (minButtonNum >= 0 && minButtonNum < yearElements.Length))
        {
            // Moving content to the negated anchored y of the nearest element brings that element
            // to content's origin.
            LerpToBttn(-yearElements[minButtonNum].anchoredPosition.y);
            // currentYear is parsed from the displayed text, so it always matches what the user
            // sees.
            currentYear = int.Parse(yearTexts[minButtonNum].text);
        }
    }
	
	private void LerpToBttn(float position)
    {
        // Closes deltaTime × 10 of the remaining gap each frame. At 100 fps that is 10% per frame,
        // so the snap slows as it nears the target.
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

    private void SetVisualEffects(int i)
    {
        // Converts the raw gap to canvas units d and sets alpha to 255 − d. An element is fully
        // opaque at center and fully transparent 255 units away.
        int t = Mathf.RoundToInt(distance[i] / canvas.localScale.x);

        t = 255 - t;
        t = Mathf.Clamp(t, 0, 255);
        byte a = System.Convert.ToByte(t);

        Color newTextColor = new Color32(25, 25, 25, a);
        yearTexts[i].color = newTextColor;

        // Scale is |5h·s − d| / (4.5h·s), clamped to between 0.1 and 1. With h = 50 and s = 1, d =
        // 0 gives 250/225, clamped to 1, and d = 125 gives about 0.56.
        float scale = Mathf.Abs((elementsHeight * 5 * canvas.localScale.x - distance[i]) / (elementsHeight * 4.5f * canvas.localScale.x));
        scale = Mathf.Clamp(scale, 0.1f, 1);
        yearElements[i].localScale = new Vector3(scale, scale, scale);

    }

    /// <summary>
    /// Only does anything on a later enable, when an earlier element set exists.
    /// </summary>
    private void DeleteOldElements()
    {
        if (yearElements != null)
        {
            for (int i = 0; i < yearElements.Length; i++)
            {
                Destroy(yearElements[i].gameObject);
            }
        }
    }
}
