/*
 * Keeps the first instance of this component reachable through the static field S across scene
 * loads, exposing its Language and LanguageData to other code.
 */
using UnityEngine;

public class LanguageDataSingleton : MonoBehaviour
{
    public static LanguageDataSingleton S;
    public LanguageData LanguageData;


    public Language language
    {
        get { return _language; }
    }
    
    public Language _language;

    private void Awake()
    {
        if (S != null)
        {
            // Only this duplicate component is removed; its GameObject stays.
            Destroy(this);
            return;
        }

        S = this;

        DontDestroyOnLoad(this);
    }

    public Language GetLan()
    {
        return language;
    }
}
