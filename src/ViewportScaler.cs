using UnityEngine;

/* Note:
 * If you want to add padding like iPhone X on Extremly tall android phone you can use safaArea rect for adding additional bound
 */

[ExecuteAlways]
[RequireComponent(typeof(Camera))]
public class ViewportScaler : MonoBehaviour
{
    private Camera _camera;
    
    
        
    [Tooltip("Set the target aspect ratio.")]
    [SerializeField]
    private float _targetAspectRatio;

    
    void Awake()
    {
        _camera = GetComponent<Camera>();
        // Applied only once on play start, so a later screen resize is not followed.
        if (Application.isPlaying)
        {
            ScaleViewport();
        }
    }
    private void Update()
    {
    }


    /// <summary>
    /// Letterboxes or pillarboxes the camera to _targetAspectRatio, which must be above zero. With
    /// a 16:9 target on a 4:3 screen, scaleHeight is 0.75, so the height is 0.75 and y is 0.125. On
    /// a 2:1 screen the width is about 0.889 and x about 0.056.
    /// </summary>
    private void ScaleViewport()
    {
        float scaleHeight = ((float) Screen.width / Screen.height) / _targetAspectRatio;
        if (scaleHeight < 1f)
        {

            Rect rect = _camera.rect;

            rect.width = 1f;
            rect.height = scaleHeight;
            rect.x = 0f;
            rect.y = (1f - scaleHeight) / 2f;

            _camera.rect = rect;
        }
        else
        {
            float scaleWidth = 1f / scaleHeight;

            Rect rect = _camera.rect;

            rect.width = scaleWidth;
            rect.height = 1f;
            rect.x = (1f - scaleWidth) / 2f;
            rect.y = 0f;

            _camera.rect = rect;
        }
    }
    
    
}
