/*
 * Holds the translated texts and avatar texts in one persistent component. Awake sets the
 * direction and French flags and the server URL from the language asset. It then loads the bundled
 * English or Hebrew file at once, so lookups work immediately, and starts a request whose reply
 * replaces those texts. A successful reply is cached to disk. A failed or unsuccessful one falls
 * back to the cached copy when that parses. GetTextForKey flips text for right-to-left languages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class TextsHolder : MonoBehaviour
{
    public static TextsHolder _instance;
    public TextsIds[] textsDictionary;
    public AvatarsTexts[] avatarsTexts;

    public Lang_ScriptableObject langScrObj;

    public bool RTL = false;
    public bool FrenchVersion = false;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
        RTL = !langScrObj.isLeftToRight;
        FrenchVersion = langScrObj.languageId == "french";
        // The server URL must be set before LoadTranslation, because LoadTexts builds its request
        // from it.
        ServerData.Instance.serverURL = langScrObj.serverURL;
        LoadTranslation();
    }

    public void LoadTranslation()
    {
        // Always load from resources first to get correct version of RTL
        LoadTranslationFromResources();
        StartCoroutine(LoadTexts());
    }
    
    /// <summary>
    /// Should be always load from the start.
    /// </summary>
    private void LoadTranslationFromResources()
    {
        // Right-to-left languages load the Hebrew file, all others the English one; a missing
        // asset leaves the arrays untouched.
        string newTextFile = "Translation/TranslationEN";

        if (RTL)
        {
            newTextFile = "Translation/TranslationHE";
        }

        TextAsset text = Resources.Load<TextAsset>(newTextFile);

        if (text == null)
        {
            return;
        }

        TextsJson fromJsonText = JsonUtility.FromJson<TextsJson>(text.text);
        textsDictionary = fromJsonText.contents;
        avatarsTexts = fromJsonText.avatars;
    }

    IEnumerator LoadTexts()
    {
        WWWForm form = new WWWForm();
        form.AddField("number", "");

        Dictionary<string, string> headers = form.headers;
        headers.Add("login", "LOGIN_PLACEHOLDER");
        headers.Add("password", "PASSWORD_PLACEHOLDER");

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.textsBackend, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[TextsHolder] www error");
            // The fallback parses the cached file. If no cache exists, LoadData returns "", the
            // parse result is null and the bundled texts stay in place.
            TextsJson fromJsonText = JsonUtility.FromJson<TextsJson>(LoadData("Lang"));
            if (fromJsonText != null)
            {
                textsDictionary = fromJsonText.contents;
                avatarsTexts = fromJsonText.avatars;
            }
        }
        else
        {
            TextsJson textJson = JsonUtility.FromJson<TextsJson>(www.text);

            // A reply that parses but reports failure uses the same cache fallback as a network
            // error.
            if (!textJson.success)
            {
                Debug.Log("[TextsHolder] not success");
                TextsJson fromJsonText = JsonUtility.FromJson<TextsJson>(LoadData("Lang"));
                if (fromJsonText != null)
                {
                    textsDictionary = fromJsonText.contents;
                    avatarsTexts = fromJsonText.avatars;
                }
            }
            else
            {
                textsDictionary = textJson.contents;
                avatarsTexts = textJson.avatars;
                // The raw reply is saved, so the cache holds exactly what the server sent.
                SaveData("Lang", www.text);//In case of work as should, not local file
            }
        }
    }

    /// <summary>
    /// A linear search returns the first entry with that id. An unloaded dictionary and an unknown
    /// key both give null, not an empty string. Flipping depends on the singleton's RTL flag and on
    /// shouldFlip.
    /// </summary>
    public string GetTextForKey(string textid, bool shouldFlip = true)
    {
        string result = string.Empty;

        if (textsDictionary == null)
        {
            return null;
        }

        for (int i = 0; i < textsDictionary.Length; i++)
        {
            if (textsDictionary[i].textid == textid)
            {
                if (_instance.RTL && shouldFlip)
                {
                    result = FlipText.FlipString(textsDictionary[i].value);
                }
                else
                {
                    result = textsDictionary[i].value;
                }

                return result;
            }
        }
        return null;
    }

    public string GetDescriptionForAvatar(int index)
    {
        if (avatarsTexts == null)
        {
            return null;
        }

        // Any index at or past the array length gives null, as does an unloaded array.
        if (avatarsTexts.Length <= index)
        {
            return null;
        }
        return avatarsTexts[index].description;
    }

    public string GetNameForAvatar(int index)
    {
        if (avatarsTexts == null)
        {
            return null;
        }

        if (avatarsTexts.Length <= index)
        {
            return null;
        }
        return avatarsTexts[index].name;
    }

    /// <summary>
    /// Writes to persistentDataPath/CachedLang/&lt;name&gt;.json, deleting any old file first;
    /// WriteLine adds a line break after the text.
    /// </summary>
    public void SaveData(string fileName, string dataText)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/CachedLang"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/CachedLang");
        }

        string path = Application.persistentDataPath + "/CachedLang/" + fileName + ".json";

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        StreamWriter writer = File.CreateText(path);
        writer.WriteLine(dataText);
        writer.Close();
    }

    /// <summary>
    /// Returns only the first line of the file, or an empty string when the file is missing. The
    /// directory is created if absent, even on a read.
    /// </summary>
    public string LoadData(string fileName)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/CachedLang"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/CachedLang");
        }

        string path = Application.persistentDataPath + "/CachedLang/" + fileName + ".json";

        if (File.Exists(path))
        {
            StreamReader reader = new StreamReader(path);
            while (!reader.EndOfStream)
            {
                string json = reader.ReadLine();
                reader.Close();

                return json;
            }
        }
        else
        {
            Debug.Log("[SingleGameTasksHolder] Can't find " + fileName + " file in documents");
        }

        return "";
    }
}
