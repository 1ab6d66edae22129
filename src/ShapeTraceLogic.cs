/*
 * Runs one shape-tracing session with the same flow as the number game, minus the counting balls
 * and guide lines. Questions come from StationTask or from a server request with a cached
 * fallback. ParseTasks fills gameData and calls SetTask, which hands the question's shape to
 * shapeHandler and starts the timer. NextShape is called when a shape is traced; StartNextShape
 * scores it after a one-second pause and either sets up the next question or ends the session.
 * Hint flags and the attempt counter are shared by the hint methods and scoring, and are reset for
 * each question.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using FallingBalls;
using System.Collections.Generic;

public class ShapeTraceLogic : MonoBehaviour {

    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy; the most recently enabled instance is the one
    /// other scripts see.
    /// </summary>
    public static ShapeTraceLogic instance = null;

    public Image hintImg;
    /// <summary>
    /// Gates ShowHint and HideHint; only ActivateHint and DeactivateHint change it.
    /// </summary>
    bool isHintReady = false;
    /// <summary>
    /// Reset for each question in SetTask; it records whether ShowHint ran and feeds scoring and
    /// the progress ball.
    /// </summary>
    bool hintUsed = false;
    //------DOTS GAME VARIABLES
    public ABCTraceData gameData;
    /// <summary>
    /// Current position in gameData.questions, advanced only by StartNextShape.
    /// </summary>
    public int indexOfQuestion = 0;
    public Animator popUpAnim;
    /// <summary>
    /// ActivateHint calls for the current question plus one added at scoring time.
    /// </summary>
    int numberOfAttempts = 0;
    public GameObject canvasUI;

    int averageTime = 0;

    //--------------NEW SCHEME
    public LetterHandler shapeHandler;

    void OnEnable()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Use this for initialization
    void Start () {

        //If for typePuzzle, from station else from app
        if (StationTask._instance)
        {
            // Station play parses the task immediately; free play waits for IDownloadConfig, so no
            // question exists until the download finishes.
            ParseTasks(StationTask._instance.GetTask());
            if (StatsBar.instance)
            {
                StatsBar.instance.ShowStatsBar();
            }
        }
        else
        {
            //pass game name
            if(AnalyticsSingleton._instance != null)
            {
                AnalyticsSingleton._instance.SendGamePlayed("ShapeTrace");
            }

            //Download
            StartCoroutine(IDownloadConfig());

            if (StatsBar.instance)
            {
                StatsBar.instance.ShowStatsBar();
            }
        }

    }

    /// <summary>
    /// Reports that the game was played; it is started once, when the first shape is finished, and
    /// tagged as path or game play.
    /// </summary>
    IEnumerator SendPlayedGame()
    {
        WWWForm form = new WWWForm();
        form.AddField("game", "shape");
        form.AddField("id_child", ChildData.childId);

        if (StationTask._instance)
        {
            form.AddField("type", "path");
        }
        else
        {
            form.AddField("type", "game");
        }
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, rawData, headers);
        yield return www;
        Debug.Log(www.text);
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[NumberTraceLogic] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            Debug.Log("success");
        }
    }

    //Download Tasks 
    IEnumerator IDownloadConfig()
    {
        // Fetches the question list for task_id. On success the response is cached under a key
        // from the task id; on failure the cached copy is parsed. Each singleton use here is
        // guarded by a null check, so a missing holder skips caching or loading.
        WWWForm form = new WWWForm();
        form.AddField("method", "get");
        form.AddField("game", "shape");
        form.AddField("id", GameSceneLogic.task_id.ToString());
        form.AddField("id_child", ChildData.childId);
        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "player@mail.example");
        }
        form.AddField("game", "shape");

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;
        Debug.Log(www.text);
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[NumberTraceLogic] www error" + www.error);

            //show com alert pop up
            if (CheckConnection.instance != null)
            {
                CheckConnection.instance.CheckInternetConnection();
            }
            if (SingleGameTasksHolder._instance != null)
            {
                ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasksshape_" + GameSceneLogic.task_id.ToString()));
            }
           
        }
        else
        {
            if (SingleGameTasksHolder._instance != null)
            {
                SingleGameTasksHolder._instance.SaveData("Tasksshape_" + GameSceneLogic.task_id.ToString(), www.text);
            }
            ParseTasks(www.text);
        }
    }

    /// <summary>
    /// A null or unsuccessful result leaves the session without questions; the loading overlay is
    /// hidden before that check.
    /// </summary>
    void ParseTasks(string wwwText)
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.ShowLoading(false);
        }
        gameData = JsonUtility.FromJson<ABCTraceData>(wwwText);

        //CHECK IF REQUEST WAS SUCCESSFUL
        if (gameData == null || !gameData.success)
        {
            // Only the "user blocked" message shows an alert; other failures are just logged.
            if (gameData != null && gameData.message == "user blocked")
            {
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
            }
            Debug.Log("[NumberTraceLogic] not success");
            return;
        }
        Debug.Log("[NumberTraceLogic] success");

        averageTime = gameData.averageTime;
        TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;

        ProgressBar._instance.SpawnTasks(gameData.questions.Length);
        SetTask();
    }

    /// <summary>
    /// Resets the hint flag and the current progress ball, then loads the question's shape field
    /// into shapeHandler.
    /// </summary>
    void SetTask()
    {
        ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);

        hintUsed = false;

        
        shapeHandler.SetLetter(gameData.questions[indexOfQuestion].shape);
        
        StartTask();
    }

    public void NextShape()
    {
        StartCoroutine(StartNextShape());
    }


    /// <summary>
    /// Increments the index first, so the bounds check decides whether another question remains;
    /// with 4 questions, finishing the fourth gives 4 and ends the session.
    /// </summary>
    IEnumerator StartNextShape()
    {
        indexOfQuestion++;
        if (indexOfQuestion == 1)
        {
            StartCoroutine(SendPlayedGame());
        }

        // Scoring and the correct sound follow this one-second pause.
        yield return new WaitForSeconds(1f);
        SaveTaskToScore();

        //play sound
        SoundManager.instance.PlayCorrect();

        if (indexOfQuestion < gameData.questions.Length)
        {
            ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);
            SetTask();
        }
        else
        {
            // Last shape done: the canvas is hidden, and station play reports to StationTask while
            // free play sends stars, hides the text and shows the final popup.
            canvasUI.SetActive(false);
            ProgressBar._instance.StarCurrentTaskBall(hintUsed, indexOfQuestion);
            if (StationTask._instance)
            {
                StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
            }
            else
            {
                StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));

                if (shapeHandler != null)
                {
                    shapeHandler.DisableText();
                }

                popUpAnim.SetTrigger("final");

                
            }

        }
    }


    /// <summary>
    /// Works only after ActivateHint; sets hintUsed, plays the clue sound and shows the shape hint.
    /// </summary>
    public void ShowHint()
    {
        if (isHintReady)
        {
            hintUsed = true;
            
            //play sound
            SoundManager.instance.PlayClue();
        

            shapeHandler.ShowHint();
        }
    }

    public void HideHint()
    {
        if (isHintReady)
        {
            shapeHandler.HideHint();
        }
    }

    /// <summary>
    /// Counts an attempt, enables hints and fades the button to red over one second.
    /// </summary>
    public void ActivateHint()
    {
        numberOfAttempts++;
        isHintReady = true;
        hintImg.DOColor(Color.red, 1);
    }
    public void DeactivateHint()
    {
        isHintReady = false;
        // Fades the hint button back to its resting color when hints are disabled.
        hintImg.DOColor(new Color32(0, 89, 169, 255), 1);
    }

    /// <summary>
    /// Attempts restart at zero and the timer starts for each new question.
    /// </summary>
    void StartTask()
    {
        numberOfAttempts = 0;
        TimerSingle.Instance.StartTimer();
    }

    /// <summary>
    /// The extra increment means a question solved with no hint activation scores one attempt.
    /// </summary>
    void SaveTaskToScore()
    {
        numberOfAttempts++;

        TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);
    }

    /// <summary>
    /// Station play ends the task instead of loading the scene; free play records "ShapeTrace" as
    /// the previous game before loading.
    /// </summary>
    public void ChangeScene(string scene)
    {

        if (StationTask._instance)
        {
            StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
        }
        else
        {
            GameSceneLogic.previous_game_name = "ShapeTrace";
            if (GenericLoading._instance)
            {
                GenericLoading._instance.FadeAndLoad(null, new Color(228f / 255f, 69f / 255f, 30f / 255f), scene);
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
        }


    }




    IEnumerator ISendStars(int stars)
    {
        // Sends the star count with method "set" for this task and child; a failure only prompts a
        // connection check.
        WWWForm form = new WWWForm();
        form.AddField("method", "set");
        form.AddField("game", "shape");
        form.AddField("id", GameSceneLogic.task_id.ToString());
        form.AddField("id_child", ChildData.childId);
        
        form.AddField("stars", stars);
        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "player@mail.example");
        }
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;
        Debug.Log(www.text);
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[MathPuzzle] www error" + www.error);
            //show com alert pop up
            CheckConnection.instance.CheckInternetConnection();
        }
    }
}
