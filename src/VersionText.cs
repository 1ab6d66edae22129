/*
 * On each enable, fills the required Text with the app version and the BuildBumber of the first
 * Lang_ScriptableObject found. A context menu logs the same string.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class VersionText : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Text>().text = GetVersionText();
    }

    [ContextMenu("Print")]
    public void PrintVersion()
    {
        Debug.Log(GetVersionText());
    }

    private string GetVersionText()
    {
        return $"Version {Application.version} {$"({Resources.FindObjectsOfTypeAll<Lang_ScriptableObject>()[0].BuildBumber})"}";
    }
}
