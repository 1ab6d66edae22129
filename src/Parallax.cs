/*
 * Moves up to four layers horizontally in proportion to this object's world x offset from a
 * reference point, each layer with its own multiplier. OnEnable fixes the reference, the clamp
 * border and the screen-scaled multipliers. Update then repositions each assigned layer every
 * frame.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public RectTransform farlands;

    [Space]
    public RectTransform background;

    [Space]
    public RectTransform ground;

    [Space]
    public RectTransform foreground;

    public float farlandsMultiplier = 1.5f;
    public float backgroundMultiplier = 1.5f;
    public float groundMultiplier = 0.7f;
    public float foregroundMultiplier = 1.5f;

    private RectTransform content;
    private float border;
    private float refX;
    private RectTransform canvas;
    private float baseFarlandsMultiplier;
    private float baseBackgroundMultiplier;
    private float baseGroundMultiplier;
    private float baseForegroundMultiplier;

    void Awake()
    {
        baseFarlandsMultiplier = farlandsMultiplier;
        baseBackgroundMultiplier = backgroundMultiplier;
        baseGroundMultiplier = groundMultiplier;
        baseForegroundMultiplier = foregroundMultiplier;
    }

    void OnEnable()
    {
        canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

        content = this.GetComponent<RectTransform>();
        // Layers are clamped to plus or minus half this object's width.
        border = content.sizeDelta.x / 2;
        // Integer division: a 1081-pixel height gives 540.
        refX = Screen.height / 2;

        // The multipliers are scaled by 2048 / Screen.height as a float, starting from the values
        // captured in Awake, so each OnEnable yields the same factors.
        farlandsMultiplier = (2048f / Screen.height) * baseFarlandsMultiplier;
        backgroundMultiplier = (2048f / Screen.height) * baseBackgroundMultiplier;
        groundMultiplier = (2048f / Screen.height) * baseGroundMultiplier;
        foregroundMultiplier = (2048f / Screen.height) * baseForegroundMultiplier;
    }

    void Update()
    {
        SetParallax(farlands, refX, farlandsMultiplier);
        SetParallax(background, refX, backgroundMultiplier);
        SetParallax(ground, refX, groundMultiplier);
        SetParallax(foreground, refX, foregroundMultiplier);
    }

    private void SetParallax(RectTransform objectTransform, float refPos, float multiplier)
    {
        if (objectTransform != null)
        {
            // With a height of 1024, the farlands factor is 2 * 1.5 = 3. Content at x 600 and refX
            // 512 give 88 * 3 = 264, which is clipped to 200 if the width is 400.
            float clampedPos = Mathf.Clamp(((content.position.x - refPos) * multiplier), -border, border);

            // Only local x changes; y and z are kept, and unassigned layers are skipped.
            objectTransform.localPosition = new Vector3(clampedPos,
                objectTransform.localPosition.y, objectTransform.localPosition.z);
        }
    }
}
