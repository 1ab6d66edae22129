/*
 * Downloads level lists and per-level task data for six mini-games from the server and caches each
 * response as a JSON file in the app's persistent data folder. The single persistent instance
 * starts one level request per game from Awake. Each successful level response is kept in that
 * game's field and written to disk, and then one task request is started per listed level. All
 * requests run concurrently and can finish in any order. LoadData reads back what SaveData wrote,
 * using the same file name scheme.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SingleGameTasksHolder : MonoBehaviour
{

    public static SingleGameTasksHolder _instance;

    /// <summary>
    /// Each field is filled only by a successful response for its game and stays null until then.
    /// </summary>
    GameSceneLevels levelsWorldPuzzle, levelsMathPuzzle, levelsFallingBalls, levelsABCTrace, levels123Trace, levelsShapeTrace;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);

            // Only the surviving instance fetches, so a duplicate created on a later scene load
            // triggers no extra downloads.
            ReceiveTasksAndLevels();
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Starts all six requests at once without waiting for any of them. Each id is sent as the
    /// "game" field and reused in cache file names.
    /// </summary>
    public void ReceiveTasksAndLevels()
    {
        StartCoroutine(GetLevelsForGame("word-puzzle"));
        StartCoroutine(GetLevelsForGame("math-puzzle"));
        StartCoroutine(GetLevelsForGame("falling-balls"));
        StartCoroutine(GetLevelsForGame("abc-trace"));
        StartCoroutine(GetLevelsForGame("123-trace"));
        StartCoroutine(GetLevelsForGame("shape"));
    }

    /// <summary>
    /// Posts the game id and child id with two extra headers from ServerData. A transport error or
    /// an empty body only logs, so nothing is cached and earlier cache files remain. A refused
    /// response shows a popup only for "user blocked".
    /// </summary>
    IEnumerator GetLevelsForGame(string gameId)
    {
        WWWForm form = new WWWForm();
        form.AddField("game", gameId);
        form.AddField("id_child", ChildData.childId);

        // form.headers already carries the form's content type; the two ServerData entries are
        // added to that same dictionary.
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;

        if (www.error != null || String.IsNullOrEmpty(www.text))
        {
            Debug.Log("[SingleGameTasksHolder] Loading levels error");
        }
        else
        {
            GameSceneLevels resp = JsonUtility.FromJson<GameSceneLevels>(www.text);

            if (!resp.success)
            {
                //blocked user
                if (resp.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }
                Debug.Log("[SingleGameTasksHolder] Loading levels not success");
            }
            else
            {
                // An id outside these cases leaves every field unchanged, but the response is
                // still cached and its tasks are still fetched.
                switch (gameId)
                {
                    case "word-puzzle":
                        levelsWorldPuzzle = resp;
                        break;
                    case "math-puzzle":
                        levelsMathPuzzle = resp;
                        break;
                    case "falling-balls":
                        levelsFallingBalls = resp;
                        break;
                    case "abc-trace":
                        levelsABCTrace = resp;
                        break;
                    case "123-trace":
                        levels123Trace = resp;
                        break;
                    case "shape":
                        levelsShapeTrace = resp;
                        break;
                }
                //saving levels of game to documents
                SaveData("Levels" + gameId, www.text);
                //get tasks for each level of game
                foreach (var el in resp.tasks)
                {
                    // Each level gets its own coroutine. For example, game "shape" with level id 7
                    // is cached as "Tasksshape_7.json".
                    StartCoroutine(GetTasksFromServer(gameId, el.id.ToString()));
                }
            }
        }
    }




    /// <summary>
    /// Uses the same endpoint as the level request, told apart by method "get" and the level id. A
    /// failure runs the connection check and leaves any previously cached task file in place.
    /// </summary>
    IEnumerator GetTasksFromServer(string gameId, string taskId)
    {
        WWWForm form = new WWWForm();

        form.AddField("method", "get");
        form.AddField("game", gameId);
        form.AddField("id", taskId);
        form.AddField("id_child", ChildData.childId);
        // When no user email is known, a fixed placeholder value is sent in its place.
        if (UserData.email == null)
        {
            form.AddField("email", "tester@example.com");
        }
        else
        {
            form.AddField("email", UserData.email);
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);

        yield return www;


        if (www.error != null || String.IsNullOrEmpty(www.text))
        {
            //if can't load online or no signal

            Debug.Log("[SingleGameTasksHolder] ERROR loading game task");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            //save task of game level
            SaveData("Tasks" + gameId + "_" + taskId, www.text);
        }
    }

    /// <summary>
    /// Creates the CachedGames folder on first use and replaces any existing file. WriteLine
    /// appends a line terminator, so the stored text ends with one. For example, "Levelsabc-trace"
    /// becomes "CachedGames/Levelsabc-trace.json". File errors are not caught here.
    /// </summary>
    public void SaveData(string fileName, string dataText)
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/CachedGames"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/CachedGames");
        }

        string path = Application.persistentDataPath + "/CachedGames/" + fileName + ".json";

        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }

        System.IO.StreamWriter sw = System.IO.File.CreateText(path);
        sw.WriteLine(dataText);
        sw.Close();
    }

    /// <summary>
    /// Returns the whole file text, or an empty string when the file is missing or has no content.
    /// It also creates the folder if it is absent. The loop body returns on its first pass, so it
    /// acts as one read guarded by a not-at-end check.
    /// </summary>
    public string LoadData(string fileName)
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/CachedGames"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/CachedGames");
        }

        string path = Application.persistentDataPath + "/CachedGames/" + fileName + ".json";

        if (System.IO.File.Exists(path))
        {
            System.IO.StreamReader sr = new System.IO.StreamReader(path);
            while (!sr.EndOfStream)
            {
                string resultString = sr.ReadToEnd();
                sr.Close();
                return resultString;
            }
            sr.Close();
        }
        else
        {
            Debug.Log("[SingleGameTasksHolder] Can't find " + fileName + " file in documents");
        }
        return "";
    }
}
