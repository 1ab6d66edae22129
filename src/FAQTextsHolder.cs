/*
 * Downloads FAQ and curriculum texts and caches each successful JSON reply under
 * persistentDataPath/CachedLang. A single instance survives scene loads, and on Start it sends
 * both POST requests as parallel coroutines. LoadFAQTexts reads the cached file first and falls
 * back to a bundled Resources text chosen by language. Once a download has succeeded, the server
 * text therefore replaces the bundled one, from the next load onward.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Video;

public class FAQTextsHolder : MonoBehaviour
{
    public static FAQTextsHolder _instance;

    void Awake()
    {
        // A later copy, for example from reloading the scene, destroys itself, so the first
        // instance stays the only one.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
            Destroy(gameObject);
    }

    void Start()
    {
        StartCoroutine(IGetFAQ());
        StartCoroutine(ICurriculum());
    }

    public string LoadFAQTexts(string textName)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/CachedLang"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/CachedLang");
        }

        // The name maps to the file SaveFAQTexts writes, e.g. "FAQ" gives CachedLang/FAQ.json.
        string filePath = Application.persistentDataPath + "/CachedLang" + "/" + textName + ".json";
        
        //if cached file exists load from it
        if (File.Exists(filePath))
        {
            StreamReader reader = new StreamReader(filePath);
            // The body runs at most once: it reads the whole file and returns. An empty file skips
            // it and falls through to the final empty-string return.
            while (!reader.EndOfStream)
            {
                string faqText = reader.ReadToEnd();
                reader.Close();
                return faqText;
            }
        }
        else //if not load from product folder
        {
            // The resource name is textName plus a language suffix: "FAQ" becomes "FAQ/FAQEN", or
            // "FAQ/FAQHE" when TextsHolder reports RTL.
            string textPath = "FAQ/" + textName+"EN";

            if (TextsHolder._instance.RTL)
            {
                textPath = "FAQ/" + textName+"HE";
            }

            Debug.Log("[TextsHolder] loading text from " + textPath);
            var ssTextAsset = Resources.Load<TextAsset>(textPath);

            if (ssTextAsset == null)
            {
                // A missing asset yields an empty string, not null.
                return "";
            }

            return ssTextAsset.text;
        }

        return "";
    }

    void SaveFAQTexts(string faqText,string textName)
    {
        if (!Directory.Exists(Application.persistentDataPath + "/CachedLang"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/CachedLang");
        }
        string filePath = Application.persistentDataPath + "/CachedLang" + "/" + textName+".json";
        
        // The old file is deleted so the new reply fully replaces it.
        if (File.Exists(filePath))
            File.Delete(filePath);
        
        // Create a file to write to.
        StreamWriter sw = File.CreateText(filePath);
        // WriteLine appends a line break after the JSON, and that break is returned by later
        // loads.
        sw.WriteLine(faqText);
        sw.Close();
    }
    
    IEnumerator IGetFAQ()
    {
        WWWForm form = new WWWForm();
        form.AddField("faq", "faq");
        Dictionary<string, string> headers = form.headers;
        // Dictionary.Add throws if a key from ServerData is already among the form headers.
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;
        var www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.faqText, rawData, headers);
        yield return www;

        // A failure is only logged, with no retry, and the earlier cached file stays in use.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[FAQTextsHolder] loading FAQ error");
        }
        else
        {
            // The JSON is parsed only to check its success flag; the raw reply text is what gets
            // cached.
            FAQdata resultC1 =JsonUtility.FromJson<FAQdata>(www.text);

            if (!resultC1.success)
            {
                Debug.Log("FAQ loading not success");
            }
            else
            {
                Debug.Log("FAQ loading success");
                SaveFAQTexts(www.text,"FAQ");
            }
        }
    }
    
    IEnumerator ICurriculum()
    {
        WWWForm form = new WWWForm();
        form.AddField("test", "test");
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        var rawData = form.data;
        var www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.curriculumText, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[FAQTextsHolder] loading curriculum error");
        }
        else
        {
            // Same check as the FAQ request, parsed as HelpData and cached under the name
            // "Curriculum".
            HelpData resultC1 =JsonUtility.FromJson<HelpData>(www.text);

            if (!resultC1.success)
            {
                Debug.Log("loading curriculum not success");
            }
            else
            {
                Debug.Log("loading curriculum success");
                SaveFAQTexts(www.text,"Curriculum");
            }
        }
    }
}
