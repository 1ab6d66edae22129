/*
 * Holds gameplay tuning values and fills them from JSON: crown thresholds, time and success
 * coefficients, video score limits, badge scores, download limit, default avatar and feedback
 * comments. On Awake it uses the last server config saved to configs.json and falls back to the
 * bundled config resource. GetConfigs later fetches a fresh copy, saves it and fills the fields
 * again. The badge helpers compare a crown count with the badgeScores thresholds to find the next
 * or previous threshold and the matching badge sprite.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class MainConfig : MonoBehaviour
{
    /// <summary>
    /// Lazy accessor: it returns the stored instance, or finds one in the scene, or creates a
    /// persistent MainConfig GameObject. A created instance runs Awake inside AddComponent while
    /// instance is still null, so it loads the local config.
    /// </summary>
    public static MainConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MainConfig>();

                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "MainConfig";
                    instance = go.AddComponent<MainConfig>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }

    private static MainConfig instance;

    /// <summary>
    /// Field initializers are only defaults; PopulateData overwrites every one of these fields from
    /// the config.
    /// </summary>
    public int crowns_zero_star = 30;
    public int crowns_one_star = 60;
    public int crowns_two_star = 80;

    public float time_coef_less = 1f;
    public float time_coef_more = 0.7f;
    public float time_coef_double = 0.5f;

    public float success_first = 1f;
    public float success_second = 0.8f;
    public float success_third = 0.6f;

    public float success_fifth;

    public float time_value = 30;
    public float success_value = 70;

    public float averageTime;

    public int videoStarZero;
    public int videoStarThree;

    public int downloadLimit;

    public int defaultAvatarId;

    public List<int> keyStations;

    public int[] badgeScores;

    public int funnel_login_path;

    public ConfigJson.Comments[] commentsList;

    /// <summary>
    /// The first instance loads the local config before marking itself persistent; later copies are
    /// destroyed.
    /// </summary>
    void Awake()
    {
        if (instance == null) {
            instance = this;
            ParseLocalFile();
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// An empty result from LoadConfigs, which happens when there is no file, selects
    /// Resources/config instead.
    /// </summary>
    void ParseLocalFile()
    {
        string configFromFile = LoadConfigs();
        if (string.IsNullOrEmpty(configFromFile))
        {
            configFromFile = Resources.Load<TextAsset>("config").text;
        }
        ConfigJson configFromLocalFile = JsonUtility.FromJson<ConfigJson>(configFromFile);
        PopulateData(configFromLocalFile);
    }

    public void GetConfigFromServer()
    {
        StartCoroutine(GetConfigs());
    }

    /// <summary>
    /// Асинхронный метод для получения конфигурации.
    /// </summary>
    public IEnumerator GetConfigs()
    {
        // Posts an empty id with the ServerData headers to the config endpoint. Only a successful
        // reply is saved and applied, so a failed fetch keeps the current values; a 'user blocked'
        // message shows the block alert.
        WWWForm postSend = new WWWForm();
        postSend.AddField("id", "");
        Dictionary<string, string> headersSend = postSend.headers;
        headersSend.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headersSend.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawDataSend = postSend.data;

        WWW w3 = new WWW(ServerData.Instance.serverURL + ServerData.Instance.config, rawDataSend, headersSend);
        yield return w3;

        if (w3.error != null || string.IsNullOrEmpty(w3.text))
        {
            Debug.Log("[MainConfig] get config error");
        }
        else
        {
            ConfigJson cr = JsonUtility.FromJson<ConfigJson>(w3.text);

            if (cr.success == false)
            {
                if (cr.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("[MainConfig] not success");
            }
            else
            {
                // The raw text is saved before it is applied, so the next launch's ParseLocalFile
                // starts from this config.
                SaveConfigs(w3.text);

                PopulateData(cr);
            }
        }
    }

    void SaveConfigs(string configsJSON)
    {
        string filePath = Application.persistentDataPath + "/configs.json";
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
        StreamWriter sw = File.CreateText(filePath);
        sw.WriteLine(configsJSON);
        sw.Close();
    }

    /// <summary>
    /// Returns the first line of configs.json, which SaveConfigs writes as a single line, or an
    /// empty string when the file is missing.
    /// </summary>
    public string LoadConfigs()
    {
        string filePath = Application.persistentDataPath + "/configs.json";
        if (File.Exists(filePath))
        {
            StreamReader sr = new StreamReader(filePath);
            while (!sr.EndOfStream)
            {
                string readedJSON = sr.ReadLine();
                sr.Close();
                return readedJSON;
            }
        }
        else
        {
            Debug.Log("[MainConfig] Can't find configs file in documents");
        }
        return "";
    }

    private void PopulateData(ConfigJson configJson)
    {
        crowns_zero_star = configJson.subjects.stars.crowns_zero_stars;
        crowns_one_star = configJson.subjects.stars.crowns_one_stars;
        crowns_two_star = configJson.subjects.stars.crowns_two_stars;
        time_coef_less = configJson.subjects.crowns.game.T_less_then_AT;
        time_coef_more = configJson.subjects.crowns.game.T_more_then_AT;
        time_coef_double = configJson.subjects.crowns.game.T_more_then_double_AT;
        success_first = configJson.subjects.crowns.game.S_first_try;
        success_second = configJson.subjects.crowns.game.S_second_try;
        success_third = configJson.subjects.crowns.game.S_third_till_five_try;
        success_fifth = configJson.subjects.crowns.game.S_after_five;
        time_value = configJson.subjects.crowns.game.TV;
        success_value = configJson.subjects.crowns.game.SV;
        averageTime = configJson.subjects.crowns.game.AT;

        videoStarZero = configJson.subjects.crowns.video.zero_score_till_x_percents;
        videoStarThree = configJson.subjects.crowns.video.max_score_from_x_percents;

        keyStations = configJson.key_distribution.ToList();

        badgeScores = configJson.badges_scores;

        commentsList = configJson.subjects.comments;

        downloadLimit = configJson.downloadLimit;

        defaultAvatarId = configJson.default_avatar;

        funnel_login_path = configJson.funnel_login_path;
    }

    /// <summary>
    /// commentsList is scanned in order, and the first entry whose to_value is at least
    /// crownsNumber supplies a random message, flipped for right-to-left text. For example, with
    /// to_values 10 and 50, 30 crowns picks from the second entry; with no match the result is an
    /// empty string.
    /// </summary>
    public string GetCommentForCrowns(int crownsNumber)
    {
        string comment = "";

        for (int i = 0; i < commentsList.Length; i++)
        {
            if (crownsNumber <= commentsList[i].to_value)
            {
                comment = commentsList[i].messages[Random.Range(0, commentsList[i].messages.Length)];
                if (TextsHolder._instance.RTL)
                {
                    comment = FlipText.FlipString(comment);
                }
                return comment;
            }
        }
        return comment;
    }

    /// <summary>
    /// Returns the threshold after the highest one reached. Before any is reached it returns the
    /// first, and once the last is reached it returns the last. With [10, 30, 60]: 5 gives 10, 30
    /// gives 60, and 70 gives 60.
    /// </summary>
    public int GetCrownsForNextBadge(int curCrownsAmount)
    {
        int nextBadgeCrowns = badgeScores[0];// первый значок строится по достижению первого значения
        for(int i = 0; i < badgeScores.Length; i++)
        {
            if(curCrownsAmount >= badgeScores[i])
            {
                if(i + 1 < badgeScores.Length)
                {
                    nextBadgeCrowns = badgeScores[i + 1];
                }
                else
                {
                    nextBadgeCrowns = badgeScores[i];
                }
            }
        }
        return nextBadgeCrowns;
    }

    /// <summary>
    /// Returns the highest threshold reached, or 0 if none is reached; with [10, 30, 60], 45 gives
    /// 30.
    /// </summary>
    public int GetCrownsForPreviousBadge(int curCrownsAmount)
    {
        int prevBadgeCrowns = 0;// препоследний значок строится по достижению первого значения
        for (int i = 0; i < badgeScores.Length; i++)
        {
            if (curCrownsAmount >= badgeScores[i])
            {
                prevBadgeCrowns = badgeScores[i];
            }
        }
        return prevBadgeCrowns;
    }

    /// <summary>
    /// Sprite numbers are 1-based: the loop finds the index of the next badge using a strict
    /// comparison, then adds one for the file name. With [10, 30, 60], 5 loads Object1, 20 loads
    /// Object2, exactly 10 still loads Object1, and 70 loads Object3.
    /// </summary>
    public Sprite getSpriteForNextBadge(int curCrownsAmount)
    {
        int badgeSpriteNum = 0;
        for (int i = 0; i < badgeScores.Length; i++)
        {
            if (curCrownsAmount > badgeScores[i])
            {
                if (i + 1 < badgeScores.Length)
                {
                    badgeSpriteNum = i + 1;
                }
                else
                {
                    badgeSpriteNum = i;
                }
            }
        }
        badgeSpriteNum++;
        Sprite spr = (Sprite)Resources.Load<Sprite>("UnlockedObjects/SmallBadges/" + "Object" + badgeSpriteNum);
        return spr;
    }

    /// <summary>
    /// The index of the highest threshold reached, plus one, names the sprite, and null is returned
    /// when none is reached. With [10, 30, 60], 30 loads Object2.
    /// </summary>
    public Sprite getSpriteForCurBadge(int curCrownsAmount) {
        int badgeSpriteNum = -1;
        for (int i = 0; i < badgeScores.Length; i++) {
            if (curCrownsAmount >= badgeScores[i]) {
                badgeSpriteNum = i;
            }
        }
        badgeSpriteNum++;
        if (badgeSpriteNum == 0) return null;
        Sprite spr = (Sprite)Resources.Load<Sprite>("UnlockedObjects/SmallBadges/" + "Object" + badgeSpriteNum);
        return spr;
    }
}
