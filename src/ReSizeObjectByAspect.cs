/*
 * Multiplies the scale this object had at Awake by a curve evaluated at the main camera's aspect.
 * In the editor this is redone every frame.
 */
using UnityEngine;

public class ReSizeObjectByAspect : MonoBehaviour
{
    public AnimationCurve SizeMultiplayer;
    private float aspect => Camera.main.aspect;

    public Vector3 oldSize;

    private void Awake()
    {
        oldSize = transform.localScale;
        FixSize();
    }

    private void Update()
    {
        if (Application.isEditor)
        {
            FixSize();
        }
    }

    private void FixSize()
    {
        transform.localScale =  oldSize * SizeMultiplayer.Evaluate(aspect);
    }

    [ContextMenu("InitCurve")]
    public void InitCurve()
    {
        SizeMultiplayer = new AnimationCurve();
        // Keys at 16:9, 2:1, 7:3 and 4:3 all give 1, so the scale stays unchanged until the curve
        // is edited.
        SizeMultiplayer.AddKey(1.77777779f, 1);//1.77777779
        SizeMultiplayer.AddKey(2, 1);
        SizeMultiplayer.AddKey(2.3333333f, 1);
        SizeMultiplayer.AddKey(1.33333337f, 1);//1.3333334
    }
   
}
