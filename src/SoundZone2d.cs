/*
 * Sets the source's volume each frame from the main camera's distance and zoom instead of Unity's
 * 3D attenuation. The zone radii come from the source's min and max distance, and the zoom range
 * comes from the LeanSideCamera2D found in the scene, so both must exist at Awake.
 */
using UnityEngine;
using Lean.Touch;


[RequireComponent(typeof(AudioSource))]
public class SoundZone2d : MonoBehaviour
{
    public float zoneMinRadius = 4f;
    public float zoneMaxRadius = 5.5f;

    public float xMin;
    public float xMax;

    private Transform camTrans;
    private AudioSource audioSource;
    private Transform trans;
    private bool muteSound;

    Camera cam;
    LeanSideCamera2D camLean;
    float camMaxSize;
    float camMinSize;
    float camMiddleSize;

    void Awake()
    {
        camTrans = Camera.main.transform;
        audioSource = GetComponent<AudioSource>();
        // A spatialBlend of 0 makes the source 2D, so only the volume set in Update applies.
        audioSource.spatialBlend = 0;
        zoneMinRadius = audioSource.minDistance;
        zoneMaxRadius = audioSource.maxDistance;
        trans = GetComponent<Transform>();
        cam = camTrans.GetComponent<Camera>();

        camLean = FindObjectOfType<LeanSideCamera2D>();
        camMaxSize = camLean.Maximum;
        camMinSize = camLean.Minimum;
        // Holds the whole zoom range, which turns the orthographic size into a 0 to 1 zoom
        // fraction.
        camMiddleSize = camMaxSize - camMinSize;
    }

    void Update()
    {
        float volume = 0;

        if (muteSound)
        {
            volume = 0f;
        }
        else
        {
            float distance = Vector2.Distance(trans.position, camTrans.position);

            if (distance > zoneMaxRadius)
            {
                // Outside the zone the sound is heard only while the camera's x lies between xMin
                // and xMax, at up to 0.1 when fully zoomed out.
                if (camTrans.position.x > xMin && camTrans.position.x < xMax)
                {
                    volume = 0.1f * (cam.orthographicSize - camMinSize) / camMiddleSize;
                }
                else
                {
                    volume = 0f;
                }
            }
            else
            {
                if (distance < zoneMinRadius)
                {
                    volume = 1;
                }
                else
                {
                    // Volume falls off linearly between the radii: with 4 and 5.5, a distance of
                    // 4.75 gives 0.5.
                    volume = (zoneMaxRadius - zoneMinRadius - (distance - zoneMinRadius)) / (zoneMaxRadius - zoneMinRadius);
                }

                // Zooming out lowers the near sound, with fully out giving 0, and the result never
                // drops below 0.1 inside the zone.
                float calcSize = 1 - (cam.orthographicSize - camMinSize) / camMiddleSize;
                volume *= calcSize;

                if(volume < 0.1f)
                {
                    volume = 0.1f;
                }
            }
        }

        audioSource.volume = volume;
    }

    public void MuteSound(bool mute)
    {
        if(!mute)
        {
            // Each unmute picks a new pitch between 0.95 and 1.05, so repeated plays differ
            // slightly.
            audioSource.pitch = Random.Range(0.95f, 1.05f);
        }

        muteSound = mute;
    }
}
