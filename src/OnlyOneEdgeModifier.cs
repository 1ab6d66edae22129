/*
 * Rounds the two corners on one chosen side of a procedural image with a single radius and leaves
 * the other two square. The Radius setter marks the graphic's vertices dirty so it redraws.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Only One Edge")]
public class OnlyOneEdgeModifier : ProceduralImageModifier
{
    [SerializeField]
    private float radius;
    [SerializeField]
    private ProceduralImageEdge side;

    public float Radius
    {
        get => radius;
        set
        {
            radius = value;
            _Graphic.SetVerticesDirty();
        }
    }

    public ProceduralImageEdge Side
    {
        get => side;
        set
        {
            side = value;
        }
    }

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        // The side picks which two components carry the radius, e.g. Top with 10 gives (10, 10, 0,
        // 0) and Right gives (0, 10, 10, 0), so adjacent sides share a corner. Any other value
        // gives no rounding.
        switch (side)
        {
            case ProceduralImageEdge.Top:
                return new Vector4(radius, radius, 0, 0);
            case ProceduralImageEdge.Right:
                return new Vector4(0, radius, radius, 0);
            case ProceduralImageEdge.Bottom:
                return new Vector4(0, 0, radius, radius);
            case ProceduralImageEdge.Left:
                return new Vector4(radius, 0, 0, radius);
            default:
                return new Vector4(0, 0, 0, 0);
        }
    }

    public enum ProceduralImageEdge
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
