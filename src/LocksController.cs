/*
 * Finds every active LockAnimationController in the scene at Start and opens or resets them all at
 * once. Locks that appear later are not in the array.
 */
using UnityEngine;

public class LocksController : MonoBehaviour
{

    public LockAnimationController[] locks;
    void Start()
    {
        locks = FindObjectsOfType<LockAnimationController>();
    }

    public void UnlockAll()
    {
        foreach(LockAnimationController l in locks)
        {
            l.OpenLockSilently();
        }

    }

      public void LockAll()
    {
        foreach(LockAnimationController l in locks)
        {
            l.ResetLock();
        }

    }

}
