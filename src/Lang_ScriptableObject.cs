/*
 * Holds a table of per-language settings as an asset, plus a set of active fields. SetLangData
 * fills the active fields by copying one chosen Lang_Data entry. Most active fields are hidden in
 * the Inspector, so the languages array is the part edited by hand.
 */
using UnityEngine;

[System.Serializable]
public class Lang_ScriptableObject : ScriptableObject
{
    [System.Serializable]
    public struct Lang_Data
    {
        public string languageKey;
        public bool isLeftToRight;
        public string oneSignalAppId;
        public string subscriptionId;

        public string serverURL;
        public string chromecastId;

        public bool isDebug;
        public string androidId;
        public string iosId;
    }

    public Lang_Data[] languages;

    [HideInInspector]
    public string languageId;
    [HideInInspector]
    public bool isLeftToRight;
    [HideInInspector]
    public string oneSignalAppId;
    [HideInInspector]
    public string subscriptionId;
    public string serverURL;
    [HideInInspector]
    public bool isDebug;
    [HideInInspector]
    public string chromecastId;

    [Space(15)]
    public bool hasExpiration_date;

    public string expiration_date;


    [HideInInspector]
    public string androidId;
    [HideInInspector]
    public string iosId;
    [HideInInspector]
    public int BuildBumber = -1;

    /// <summary>
    /// Copies each Lang_Data field onto the matching active field, with languageKey landing in
    /// languageId. hasExpiration_date, expiration_date and BuildBumber are left as they were.
    /// </summary>
    public void SetLangData(Lang_Data langData)
    {
        languageId = langData.languageKey;
        isLeftToRight = langData.isLeftToRight;
        oneSignalAppId = langData.oneSignalAppId;
        subscriptionId = langData.subscriptionId;
        serverURL = langData.serverURL;
        isDebug = langData.isDebug;
        chromecastId = langData.chromecastId;
        androidId = langData.androidId;
        iosId = langData.iosId;
    }
}
