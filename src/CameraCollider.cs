/*
 * Reports whether a point lies inside the bounds of an Image's sprite, finding that Image on the
 * same object the first time if none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraCollider : MonoBehaviour
{
    public Image zoneRend;

    public bool InZone(Vector3 position)
    {
        if (zoneRend == null)
        {
            zoneRend = GetComponent<Image>();
        }

        return zoneRend.sprite.bounds.Contains(position);
    }
}
