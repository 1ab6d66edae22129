/*
 * Holds letters made of Bezier control-point segments and loads or saves them as JSON. Awake fills
 * this instance from the assigned text asset and keeps that JSON in a static field. GetConfig
 * builds a separate copy from that JSON or, when LetterHandler.isToAddNewLetters is set, from
 * ConfigLetters.txt in streaming assets. UpdateData replaces or adds a letter by ID and rewrites
 * that file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[SerializeField]
public class LetterPointsConfig : MonoBehaviour
{
    public List<Letter> letters;
    public TextAsset text;

    static LetterPointsConfig config;
    static string json;


    private void Awake()
    {
        json = text.text;
        config = this;
        JsonUtility.FromJsonOverwrite(text.text, this);
    }

    public Letter GetLetter(string ID)
    {
        // Linear search by ID in which the first match wins, so a duplicate ID hides later
        // entries; when nothing matches, it logs and returns null.
        for (int i = 0; i < letters.Count; i++)
        {
            if(letters[i].ID == ID)
            {
                return letters[i];
            }
        }

        Debug.Log("Not found letter");

        return null;
    }

    public static LetterPointsConfig GetConfig()
    {

        // This branch reads the static JSON stored by Awake, so some instance must have woken
        // first.
        if (!LetterHandler.isToAddNewLetters)
        {
            var c = new LetterPointsConfig();
            JsonUtility.FromJsonOverwrite(json, c);
            return c;
        }

        string path = Path.Combine(Application.streamingAssetsPath, "ConfigLetters.txt");
        Debug.Log(path);
        string tempJson = "";
        if (File.Exists(path))
            tempJson = File.ReadAllText(path);
        var conf = new LetterPointsConfig();
        JsonUtility.FromJsonOverwrite(tempJson, conf);
        return conf;
    }

    public void UpdateData(Letter l, Vector3 textMeshPos)
    {
        Letter oldLetter = GetLetter(l.ID);

        // An existing letter keeps its object and ID and takes the new segments and textMeshPos; a
        // new letter is added as given and keeps its own textPosition.
        if (oldLetter != null)
        {
            oldLetter.segments = l.segments;
            oldLetter.textPosition = textMeshPos;
        }
        else
        {
            letters.Add(l);
        }
        SaveInJson();
    }

    public void SaveInJson()
    {
        string tempJson = JsonUtility.ToJson(this);

        string path = Path.Combine(Application.streamingAssetsPath, "ConfigLetters.txt");
        Debug.Log(path);
        if (File.Exists(path))
            File.Delete(path);
        File.WriteAllText(path, tempJson);
    }
}

[System.Serializable]
public class Letter
{
    public string ID = "B";
    public Vector3 textPosition;
    public List<Segment> segments;

    public Letter(List<Segment> _segments, Vector3 textPosition)
    {
        Debug.Log(textPosition);
        segments = _segments;
        this.textPosition = textPosition;
    }
}

[System.Serializable]
public class Segment
{
    public Vector3[] controls;

    public Segment(Vector3[] _controls)
    {
        controls = _controls;
    }
}
