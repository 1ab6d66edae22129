/*
 * Drives a horizontal avatar carousel that snaps the element nearest a center marker into place
 * and shows that avatar's name and description. Enabling resets the state, and Update then glides
 * the content to the stored avatar; once within 5 units it unlocks horizontal scrolling and
 * switches to snapping. Each frame ReCalculate measures every element's offset from the center and
 * rescales it through the curve, and while no drag is active the nearest element is lerped into
 * place. StartDrag, EndDrag and the mouse wheel set the dragging flag that pauses snapping.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterScroll : MonoBehaviour
{
	public ScrollRect scroll;
	public RectTransform content;
	public RectTransform center;
	public RectTransform[] menuElements;
	public Text description;
	public Text avatar_name;
	public RectTransform canvas;

	private float[] distance;
	private float[] distanceReposition;
	private bool isReady;
	private bool goToLast;

	private int minButtonNum;
	private int previousMinButtonNum;

	private bool dragging;
	private float lerpSpeed = 10.0f;

	private float[] elementsWidth;

	public float magX = 1.3f;
	public float magY = 0.5f;
	public AnimationCurve curve;

	void OnEnable()
	{
		CalculateDistance();
	}

	private void Start()
	{
		if (GenericLoading._instance)
			GenericLoading._instance.ShowLoading(false);
	}

	void CalculateDistance()
	{
		distanceReposition = new float[menuElements.Length];
		distance = new float[menuElements.Length];
		elementsWidth = new float[menuElements.Length];
		for (int i = 0; i < menuElements.Length; i++)
		{
			elementsWidth[i] = menuElements[i].rect.width;
		}
		goToLast = true;
	}

	void ReCalculate()
	{
		for (int i = 0; i < menuElements.Length; i++)
		{
			distanceReposition[i] = center.position.x - menuElements[i].position.x;
			distance[i] = Mathf.Abs(distanceReposition[i] * canvas.localScale.x);
			SetVisualEffects(i);
		}
	}

	void Update()
	{
		// A wheel move sets dragging, but nothing here clears it; snapping resumes only once
		// EndDrag runs.
		if (Input.mouseScrollDelta.y != 0)
			dragging = true;

		if (isReady)
		{
			ReCalculate();

			for (int i = 0; i < menuElements.Length; i++)
			{
				// On ties the last equal index wins, since later matches overwrite minButtonNum.
				if (Mathf.Min(distance) == distance[i])
				{
					minButtonNum = i;
				}
			}

			if (!dragging)
			{
				if (minButtonNum >= 0 && minButtonNum < menuElements.Length)
				{
					LerpToBttn(-menuElements[minButtonNum].localPosition.x);
					string name = TextsHolder._instance.GetNameForAvatar(minButtonNum);
					string desc = TextsHolder._instance.GetDescriptionForAvatar(minButtonNum);
					if (!TextsHolder._instance.RTL)
					{
						avatar_name.text = name;
						description.text = desc;
					}
					else
					{
						avatar_name.text = FlipText.FlipString(name);
						description.GetComponent<DescriptionAlignment>().SetText(desc);
					}
				}
			}
		}
		else
		{
			if (goToLast)
			{
				ReCalculate();
				// ChildData.avatarId must be a valid index into menuElements.
				LerpToBttn(-menuElements[ChildData.avatarId].localPosition.x);
			}
		}
	}

	void SetVisualEffects(int i)
	{
		// The offset is divided by 10000 times the canvas scale before the curve is evaluated;
		// with a scale of 0.05, an offset of 500 evaluates the curve at 1.
		float scale = curve.Evaluate((menuElements[i].position.x - center.position.x) / (10000.0f * canvas.localScale.x));
		menuElements[i].localScale = new Vector3(scale, scale, scale);
	}

	void LerpToBttn(float position)
	{
		// Each frame moves the fraction Time.deltaTime * lerpSpeed of the remaining gap, for
		// example 0.016 * 10 = 16% at 60 fps, so the approach slows as it nears the target.
		float newX = Mathf.Lerp(content.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
		Vector2 newPosition = new Vector2(newX, content.anchoredPosition.y);

		content.anchoredPosition = newPosition;

		if (goToLast)
			if (Mathf.Abs(content.anchoredPosition.x - position) < 5)
			{
				scroll.horizontal = true;
				goToLast = false;
				isReady = true;
			}
	}

	public void StartDrag()
	{
		dragging = true;
	}

	public void EndDrag()
	{
		dragging = false;
	}
}
