/*
 * Runs the games menu scene: a popup lists the levels of one chosen game, fetched from the server
 * or from a saved copy, and loads the scene of the selected level. OnEnable reopens the popup for
 * the game named in previous_game_name. OpenGamePopUp may first check the connection, then
 * OpenGameLevels styles the popup and starts IGetLevels, which posts the request, caches a
 * successful reply and calls SpawnLevels to build one LevelButton per task. Buttons write the
 * chosen task id into the static task_id and call SelectLevel back by index, and StartLevel loads
 * a scene only once task_id is non-zero. The buttons in levelsHold are destroyed before each
 * respawn, on close and on reload.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSceneLogic : MonoBehaviour
{
    public ScrollRect scroll;
    public ScrollRect gameScroll;
    public GameObject gamePopUp;
    public GameObject level_prefab;
    public Transform content;

    /// <summary>
    /// Spawned level buttons, in the same index order as levelsData.tasks; SelectLevel and the
    /// auto-selection in SpawnLevels address them by that index.
    /// </summary>
    private GameObject[] levelsHold;

    public Text gameTitle;
    public Text gameDescription;
    public Text startButtonText;
    public Image bodyImage;
    public Image buttonImage;
    public Color englishColor;
    public Color mathColor;
    public Color lifeColor;

    /// <summary>
    /// Tint chosen in OpenGameLevels and handed to every button spawned afterwards.
    /// </summary>
    private Color currentColor;

    private string gameId;
    private string gameType;
    private GameSceneLevels levelsData;

    /// <summary>
    /// Server id of the selected task, where 0 means nothing is selected. OpenGameLevels clears it
    /// and LevelButton sets it on selection, so a task whose id is 0 reads as no selection.
    /// </summary>
    public static int task_id;
    /// <summary>
    /// Set while a popup is shown or being built, so OpenGamePopUp ignores further requests;
    /// CloseGamePopUp and ReloadGamePopup clear it.
    /// </summary>
    public bool isOpend;

    public static string previous_game_name;

    public RectTransform popUp_container;


    private void OnEnable()
    {
        // Screens at least 1.5 times wider than tall, such as 1920x1080 at about 1.78, get
        // vertical scrolling; narrower ones keep the scroll's inspector setting.
        if (Camera.main.aspect >= 1.5)
        {
            scroll.vertical = true;
        }

        if (GenericLoading._instance)
            GenericLoading._instance.ShowLoading(false);

        UserReports.instance.SendClick_Open_GamePage();

        // A null or empty name shows the stats bar; a game's name hides it for its popup.
        if (string.IsNullOrEmpty(previous_game_name))
        {
            if (StatsBar.instance)
                StatsBar.instance.ShowStatsBar();
        }
        else
        {
            if (StatsBar.instance)
                StatsBar.instance.HideStatsBar();
        }

        // Maps each game scene name back to the game id used by the server and StartLevel.
        switch (previous_game_name)
        {
            case "MathPuzzle":
                OpenGamePopUp("math-puzzle");
                break;
            case "WordsPuzzle":
                OpenGamePopUp("word-puzzle");
                break;
            case "FallingBalls":
                OpenGamePopUp("falling-balls");
                break;
            case "ShapeTrace":
                OpenGamePopUp("shape");
                break;
            case "123Trace":
                OpenGamePopUp("123-trace");
                break;
            case "ABCTrace":
                OpenGamePopUp("abc-trace");
                break;
            case "DinoCounting":
                OpenGamePopUp("math-count");
                break;
            case "SnowWords":
                OpenGamePopUp("snow-word");
                break;
            case "block_light":
                OpenGamePopUp("block-light");
                break;
        }
    }

    private void Start()
    {
      
    }

 
    public void ChangeScene(string scene)
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.FadeAndLoad(null, new Color(244 / 255.0f, 130 / 255.0f, 38 / 255.0f), scene);
        }       
        else
            SceneManager.LoadScene(scene);
    }


    public void OpenGamePopUp(string _gameId)
    {
        if (isOpend)
            return;

        // These four ids wait for a connection check before opening; the others open at once and
        // fall back to cached levels if the request fails.
        if (_gameId == "word-puzzle" || _gameId == "abc-trace" ||
            _gameId == "math-count" || _gameId == "snow-word")
        {
            StartCoroutine(WaitForStatus(_gameId));
        }
        else
        {
            OpenGameLevels(_gameId);
        }
    }


    private void OpenGameLevels(string _gameId)
    {
        // Claimed before the request starts, so a second tap while levels load is ignored.
        isOpend = true;
        // Clears the previous selection; SpawnLevels or a button tap must set it again before
        // StartLevel does anything.
        task_id = 0;

        gameId = _gameId;

        StatsBar.instance.HideStatsBar();

        // An id with no case here, such as block-light, keeps gameType, title and description from
        // the previous call; with gameType still null, the body falls to lifeColor.
        switch (gameId)
        {
            case "word-puzzle":
                gameType = "english";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_word_puzzle");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_word_puzzle_desc");
                break;
            case "math-puzzle":
                gameType = "math";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_math_puzzle");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_math_puzzle_desc");
                break;
            case "falling-balls":
                gameType = "math";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_falling_balls");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_falling_balls_desc");
                break;
            case "abc-trace":
                gameType = "english";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_abc_trace");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_abc_trace_desc");
                break;
            case "123-trace":
                gameType = "math";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_123_trace");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_123_trace_desc");
                break;
            case "shape":
                gameType = "math";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_shape_trace");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_shape_trace_desc");
                break;
            case "math-count":
                gameType = "math";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_dino-counting");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_dino-counting_desc");
                break;
            case "snow-word":
                gameType = "english";
                gameTitle.text = TextsHolder._instance.GetTextForKey("gamepop_snow-words");
                gameDescription.text = TextsHolder._instance.GetTextForKey("gamepop_snow_desc");
                break;

        }

        if (gameType == "english")
        {
            SetBodyColor(englishColor);
            currentColor = englishColor;
        }     
        else if (gameType == "math")
        {
            SetBodyColor(mathColor);
            currentColor = mathColor;
        }     
        else
        {
            SetBodyColor(lifeColor);
            currentColor = lifeColor;
        }

        gamePopUp.SetActive(true);

        StartCoroutine(IGetLevels());
    }

    private IEnumerator WaitForStatus(string _gameId)
    {
        // isDone is cleared before the check starts so WaitUntil cannot pass on a result left from
        // an earlier check.
        CheckConnection.instance.isDone = false;
        CheckConnection.instance.CheckInternet();
        yield return new WaitUntil(() => CheckConnection.instance.isDone);

        if (CheckConnection.instance.connected)
        {
            OpenGameLevels(_gameId);
        }
        else
        {
            // Offline, the popup is not opened and isOpend stays false, so the user can try again.
            AlertsSingleton._instance.NoInernet_PopUp_Show(true);
        }
    }


    private void SetBodyColor(Color colorType)
    {
        bodyImage.color = colorType;
        buttonImage.color = colorType;
        startButtonText.color = colorType;
    }


    public void CloseGamePopUp()
    {
        StatsBar.instance.ShowStatsBar();

        gamePopUp.SetActive(false);

        // The buttons are destroyed but the array keeps its length until SpawnLevels replaces it.
        if (levelsHold != null)
            for (int i = 0; i < levelsHold.Length; i++)
            {
                Destroy(levelsHold[i].gameObject);
            }

        isOpend = false;
    }


    public void ReloadGamePopup()
    {
        if (levelsHold != null)
            for (int i = 0; i < levelsHold.Length; i++)
            {
                Destroy(levelsHold[i].gameObject);
            }

        isOpend = false;
        // Reopens with the same gameId, so the connection check and the server request run again.
        OpenGamePopUp(gameId);
    }

    private void SpawnLevels()
    {
        if (levelsHold != null)
            for (int i = 0; i < levelsHold.Length; i++)
            {
                Destroy(levelsHold[i].gameObject);
            }

        levelsHold = new GameObject[levelsData.tasks.Length];

        string status = "open";

        // More than 20 buttons make the grid scroll vertically; up to 20 it stays fixed.
        if (levelsHold.Length > 20)
        {
            gameScroll.vertical = true;
        }
        else
        {
            gameScroll.vertical = false;
        }
        for (int i = 0; i < levelsHold.Length; i++)
        {
            GameObject levelsGameObj = Instantiate(level_prefab, content);

            levelsGameObj.transform.localScale = Vector3.one;

            if (levelsData.tasks[i].opened == true)
            {
                status = "open";
            }
            else
            {
                status = "close";
            }

            // Stars win over the opened flag: a task with stars shows as completed even if it is
            // not opened.
            if(levelsData.tasks[i].stars >0)
            {
                status = "completed";
            }
            // Passes the array index for selection callbacks, the server task id for StartLevel
            // and a 1-based label, so index 0 shows "1".
            levelsGameObj.GetComponent<LevelButton>().SetLevelData(i, levelsData.tasks[i].id, (i + 1).ToString(), this, levelsData.tasks[i].stars, status,currentColor);

            levelsHold[i] = levelsGameObj;
        }

        // Picks the button to pre-select: the task after the last opened task with stars, if that
        // task is opened; otherwise the first opened task with no stars; otherwise the one before.
        // For opened [yes,yes,yes,no] and stars [2,1,0,0], the loop gives 2 and tasks[2] is
        // opened, so index 2 is selected. With four opened tasks that all have stars it gives 4,
        // the search finds nothing, and 3, the last, is selected.
        int maxLevelNumber = 0;
        bool isFound = false;

        for (int i = 0; i < levelsHold.Length; i++)
        {
            if(levelsData.tasks[i].opened == true && levelsData.tasks[i].stars>0)
            {
                maxLevelNumber = i + 1;
            }
        }
        // The length test must come first so that tasks[maxLevelNumber] is never read past the
        // end.
        if (maxLevelNumber >= levelsHold.Length || levelsData.tasks[maxLevelNumber].opened == false)
        {
            for (int i = 0; i < levelsHold.Length; i++)
            {
                if (levelsData.tasks[i].opened == true && levelsData.tasks[i].stars == 0)
                {
                    maxLevelNumber = i;
                    isFound = true;
                    break;
                }
            }
            if(isFound == false)
            {
                maxLevelNumber -= 1;
            }
            
        }


        // After the -1 step the value can be -1, and this check rules that out.
        if (maxLevelNumber < levelsHold.Length && maxLevelNumber>=0)
        {
            // SetSelection(true) also stores that button's task id in task_id, so StartLevel works
            // without a tap.
            levelsHold[maxLevelNumber].GetComponent<LevelButton>().SetSelection(true);
        }

    }

    /// <summary>
    /// Highlights only the button at index id and returns every other button to its status look.
    /// </summary>
    public void SelectLevel(int id)
    {
        for (int i = 0; i < levelsHold.Length; i++)
        {
            if (id == i)
            {
                levelsHold[i].GetComponent<LevelButton>().SetSelection(true);
            }
            else
            {
                levelsHold[i].GetComponent<LevelButton>().SetSelection(false);
            }
        }
    }


    public void StartLevel()
    {
        // Ids with no case below fall back to this scene name.
        string sceneName = "MathPuzzle";

        switch (gameId)
        {
            case "word-puzzle":
                sceneName = "WordsPuzzle";
                break;
            case "math-puzzle":
                sceneName = "MathPuzzle";
                break;
            case "falling-balls":
                sceneName = "FallingBalls";
                break;
            case "abc-trace":
                sceneName = "ABCTrace";
                break;
            case "123-trace":
                sceneName = "123Trace";
                break;
            case "shape":
                sceneName = "ShapeTrace";
                break;
            case "math-count":
                sceneName = "DinoCounting";
                break;
            case "snow-word":
                sceneName = "SnowWords";
                break;
            case "block-light":
                sceneName = "blockLight";
                break;

        }

        // Without a selected task nothing loads.
        if (task_id != 0)
            ChangeScene(sceneName);
    }

    IEnumerator IGetLevels()
    {

        // Posts the game id and child id as form fields to the levels endpoint, with two extra
        // headers from ServerData.
        WWWForm form = new WWWForm();
        form.AddField("game", gameId);
        form.AddField("id_child", ChildData.childId);

        Dictionary<string, string> headers = form.headers;
        // Dictionary.Add throws on a duplicate key, so key1 and key2 must differ from each other
        // and from headers the form already carries.
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);

        yield return www;

        // A transport error and an empty body both fall back to the saved copy and start a
        // connection check.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[GameSceneLogic] IGetLevels error");
            LoadLevelsFromLocal();
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            // JsonUtility fills only the GameSceneLevels fields whose names match the reply's
            // keys.
            GameSceneLevels levels = JsonUtility.FromJson<GameSceneLevels>(www.text);

            Debug.Log(www.text);
            if (!levels.success)
            {
                // Only the exact message "user blocked" raises the alert; any unsuccessful reply
                // still loads the saved copy.
                if (levels.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
                }
                Debug.Log("not success");
                LoadLevelsFromLocal();

            }
            else
            {
                Debug.Log("success");
                levelsData = levels;
                Debug.Log(levels);

                // Only successful replies are cached, under one key per game such as
                // "Levelsmath-puzzle", which LoadLevelsFromLocal reads back.
                SingleGameTasksHolder._instance.SaveData("Levels" + gameId, www.text);

                // An empty task list leaves any buttons already spawned in place.
                if (levelsData.tasks.Length > 0)
                {
                    SpawnLevels();
                }
            }

        }
    }

    /// <summary>
    /// Reads the JSON last saved for this game. If nothing has been saved, FromJson returns null and
    /// no levels are spawned.
    /// </summary>
    private void LoadLevelsFromLocal()
    {
        Debug.Log("Loading levels from local");
        Debug.Log("Local levels: " + SingleGameTasksHolder._instance.LoadData("Levels" + gameId));

        levelsData = JsonUtility.FromJson<GameSceneLevels>(SingleGameTasksHolder._instance.LoadData("Levels" + gameId));

        if (levelsData != null && levelsData.tasks.Length > 0)
        {
            SpawnLevels();
        }
    }


}
