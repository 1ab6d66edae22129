/*
 * Activates debugGameObject at start if the language asset's isDebug flag is set.
 */
using UnityEngine;

public class DebugSwitcher : MonoBehaviour {

    public GameObject debugGameObject;
    public Lang_ScriptableObject langScrObj;
	
	void Start()
    {
        if(langScrObj.isDebug)
        {
            debugGameObject.SetActive(true);
        }
    }
}
