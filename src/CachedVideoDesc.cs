/*
 * Stores text descriptions as .json files directly under the persistent data path, keyed by name,
 * through a lazily created singleton that survives scene loads. SaveCachedDesc replaces the whole
 * file, and LoadCachedDesc returns its first line or an empty string.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.IO;

public class CachedVideoDesc : MonoBehaviour
{
    private static CachedVideoDesc instance;

    public static CachedVideoDesc Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CachedVideoDesc>();
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "CachedVideoDesc";
                    instance = go.AddComponent<CachedVideoDesc>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }


    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveCachedDesc(string decsName, string descText)
    {
        string path = Application.persistentDataPath + "/" + decsName + ".json";

        if (File.Exists(path))
        {
            // Deleting first makes the new text replace, not append to, an earlier description
            // with that name.
            File.Delete(path);
        }

        StreamWriter writer = File.CreateText(path);
        writer.Write(descText);
        writer.Close();
    }


    public string LoadCachedDesc(string decsName)
    {
        string path = Application.persistentDataPath + "/" + decsName + ".json";

        if (File.Exists(path))
        {
            StreamReader reader = new StreamReader(path);

            // Only the first line is returned, so text saved with line breaks comes back cut at
            // the first one; an existing but empty file ends the loop at once and yields "".
            while (!reader.EndOfStream)
            {
                string lineData = reader.ReadLine();
                reader.Close();
                return lineData;
            }
        }
        else
        {
            Debug.Log("[CachedVideoDesc] Can't find " + decsName + " file in documents");
            return "";
        }
        return "";
    }

}
