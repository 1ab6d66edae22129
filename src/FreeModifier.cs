/*
 * Gives a procedural image four separately set corner radii that ignore the image's size. The
 * Radius setter marks the graphic's vertices dirty so it redraws, and OnValidate clamps each
 * corner to zero or more after inspector edits.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;


[ModifierID("Free")]
public class FreeModifier : ProceduralImageModifier
{
    [SerializeField]
    private Vector4 radius;

    public Vector4 Radius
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
        return radius;
    }

    protected void OnValidate()
    {
        radius.x = Mathf.Max(0, radius.x);
        radius.y = Mathf.Max(0, radius.y);
        radius.z = Mathf.Max(0, radius.z);
        radius.w = Mathf.Max(0, radius.w);
    }
}
