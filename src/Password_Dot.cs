/*
 * Toggles a password dot between its filled and empty look.
 */
using UnityEngine;

public class Password_Dot : MonoBehaviour
{
    public GameObject filled;
    public GameObject empty;

    public void SetDotActive(bool val)
    {
        filled.SetActive(val);
        empty.SetActive(!val);
    }
}
