/*
 * On Start, deactivates its own GameObject when TextsHolder reports the French version.
 */
using UnityEngine;

namespace Utils
{
    public class DisableObjectOnFrenchApp : MonoBehaviour
    {
        void Start()
        {
            if (TextsHolder._instance.FrenchVersion)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
