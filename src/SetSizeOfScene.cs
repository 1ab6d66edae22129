/*
 * Scales the assigned canvas object uniformly by offset; SetRes can also run from the inspector
 * context menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetSizeOfScene : MonoBehaviour
{


    public float offset = 0.9f;
    public GameObject videoCnavs;


    [ContextMenu("SetRes")]
    public void SetRes()
    {
        videoCnavs.transform.localScale = new Vector3(offset, offset, offset);
    }
}
