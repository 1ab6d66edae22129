/*
 * Rounds all four corners of a procedural image by one radius regardless of its size, e.g. 12
 * gives (12, 12, 12, 12). The Radius setter marks the vertices dirty so the image redraws.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Uniform")]
public class UniformModifier : ProceduralImageModifier
{
    [SerializeField]
    private float radius;

    public float Radius
    {
        get => radius;
        set
        {
            radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        var radiusVar = radius;
        return new Vector4(radiusVar, radiusVar, radiusVar, radiusVar);
    }
}
