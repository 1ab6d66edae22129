/*
 * Runs a letter-tracing game: it loads a list of questions, shows each question's picture, letter
 * and name, and moves on when NextShape is called. The questions come from the station task if one
 * exists; otherwise they come from the server, with a saved copy as the fallback. Each finished
 * question records its attempts, time and hint use with TaskScoreLogic. After the last question it
 * either reports to the station task, or sends a star count to the server and plays the final
 * popup. indexOfQuestion is the shared cursor into gameData.questions and only ever grows.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ABCTraceLogic : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy, so it is null once this object is destroyed;
    /// disabling the object alone does not clear it.
    /// </summary>
    public static ABCTraceLogic instance;

    public LetterHandler letterHandler;
    public Image animalImage;
    public Text animalName;
    public Image hintImg;
    /// <summary>
    /// Gates ShowHint and HideHint. It is set by ActivateHint and cleared by DeactivateHint.
    /// </summary>
    bool isHintReady;
    /// <summary>
    /// Reset for each question in SetData and Test. It is read when the question is scored and when
    /// its progress ball is marked.
    /// </summary>
    bool hintUsed;
    public ABCTraceData gameData;
    public int indexOfQuestion;

    public Animator popUpAnim;

    /// <summary>
    /// Reset to zero in StartTask, raised by each ActivateHint call and raised once more in
    /// SaveTaskToScore. A question solved after two hint activations therefore reports 3 attempts.
    /// </summary>
    int numberOfAttempts;

    public GameObject canvasUI;

    /// <summary>
    /// Copied from the loaded data and passed unchanged to every AddDoneTask call.
    /// </summary>
    int averageTime ;

    public GameObject song_bt;

    /// <summary>
    /// Letter traced by the Test context-menu command instead of the current question's letter.
    /// </summary>
    public string testCher;

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        // Station mode takes the task JSON straight from StationTask, with no download and no
        // analytics call.
        if (StationTask._instance)
        {
            ParseTasks(StationTask._instance.GetTask());
            if (StatsBar.instance)
            {
                StatsBar.instance.ShowStatsBar();
            }
        }
        else
        {
            if (AnalyticsSingleton._instance != null)
            {
                AnalyticsSingleton._instance.SendGamePlayed("ABCTrace");

                if (StatsBar.instance)
                {
                    StatsBar.instance.ShowStatsBar();
                }
            }

            // Outside station mode the questions are fetched from the server for
            // GameSceneLogic.task_id.
            StartCoroutine(IDownloadConfig());
        }
    }

    /// <summary>
    /// Posts a record that this child played the game, typed "path" in station mode and "game"
    /// otherwise. A failure only triggers the connection check; nothing is retried.
    /// </summary>
    IEnumerator SendPlayedGame()
    {
        WWWForm form = new WWWForm();
        form.AddField("game", "abc-trace");
        form.AddField("id_child", ChildData.childId);

        if (StationTask._instance)
        {
            form.AddField("type", "path");
        }
        else
        {
            form.AddField("type", "game");
        }

        // The two server header pairs are added to the form's own headers before posting.
        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, rawData, headers);
        yield return www;

        if (www.error != null ||
            string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[ABCTraceLogic] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            Debug.Log("success");
        }
    }

    IEnumerator IDownloadConfig()
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "get");
        form.AddField("game", "abc-trace");
        form.AddField("id", GameSceneLogic.task_id.ToString());
        form.AddField("id_child", ChildData.childId);

        // Without a user email, a fixed fallback address is sent instead.
        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "demo@mail.example");
        }

        form.AddField("game", "abc-trace");

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;

        if (www.error != null ||
            string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[ABCTraceLogic] www error" + www.error);

            CheckConnection.instance.CheckInternetConnection();

            // On failure, parses the text saved by an earlier successful download under a key
            // built from the game name and task id; for example, task_id 7 gives
            // "Tasksabc-trace_7".
            ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasks" + "abc-trace" + "_" + GameSceneLogic.task_id.ToString()));
        }
        else
        {
            // The response is saved before parsing, even if it later turns out not to be a
            // success, so an offline start can reuse it.
            SingleGameTasksHolder._instance.SaveData("Tasks" + "abc-trace" + "_" + GameSceneLogic.task_id.ToString(), www.text);
            ParseTasks(www.text);

            Debug.Log(www.text);
        }
    }

    /// <summary>
    /// Hides the loading screen whether or not parsing succeeds.
    /// </summary>
    void ParseTasks(string wwwText)
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.ShowLoading(false);
        }

        // JsonUtility leaves missing fields at their defaults. A cache miss gives empty text, which
        // parses to null and counts as not success.
        gameData = JsonUtility.FromJson<ABCTraceData>(wwwText);

        // On failure nothing else is set up, so no question is shown and the game waits.
        if (gameData == null || !gameData.success)
        {
            if (gameData != null && gameData.message == "user blocked")
            {
                // The one failure message with its own handling shows a blocked-user popup.
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
            }

            Debug.Log("[ABCTraceLogic] not success");
            return;
        }
        else
        {
            Debug.Log("[ABCTraceLogic] success");
            averageTime = gameData.averageTime;

            // The server's percent becomes the score drop applied when a clue is used.
            TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;

            // One progress ball per question is created before the first SetTask marks the ball at
            // indexOfQuestion.
            ProgressBar._instance.SpawnTasks(gameData.questions.Length);

            SetTask();
        }
    }

    /// <summary>
    /// Prefers a bundled sprite under Resources/WordsAnimals named by imageName. Otherwise it
    /// downloads the question's image URL. Both paths end in SetData.
    /// </summary>
    void SetTask()
    {
         if (Resources.Load<Sprite>("WordsAnimals/" + gameData.questions[indexOfQuestion].imageName) != null)
        {
            animalImage.sprite = Resources.Load<Sprite>("WordsAnimals/" + gameData.questions[indexOfQuestion].imageName);
            animalImage.color = Color.white;
            SetData();
        }
        else
        {
            StartCoroutine(DownloadImage(gameData.questions[indexOfQuestion].image));
        }
    }

    [ContextMenu("Test")]
    public void Test()
    {
        if (ProgressBar._instance != null)
        {
            ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);
        }

        hintUsed = false;

        Debug.Log("Task");
        string tgt = testCher;
           
        letterHandler.SetLetter(tgt);
    
        if (gameData.questions.Length > 0)
        {
            animalName.text = gameData.questions[indexOfQuestion].textName;
    
            if (string.IsNullOrEmpty(gameData.questions[indexOfQuestion].song))
            {
                song_bt.SetActive(false);
            }
            else
            {
                song_bt.SetActive(true);
            }
        }
    
        StartTask();
    }
    
    /// <summary>
    /// Shows the current question's letter, name and song button, then starts timing it.
    /// </summary>
    void SetData()
    {
        if (ProgressBar._instance != null)
        {
            ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);
        }
        hintUsed = false;

        Debug.Log("Task");
        // Fallback letter, used only when the question list is empty.
        string tgt = "a";

        if (gameData.questions.Length > 0)
        {
            Debug.Log(gameData.questions);
            tgt = gameData.questions[indexOfQuestion].textChar;
        }

        letterHandler.SetLetter(tgt);

        if (gameData.questions.Length > 0)
        {
            animalName.text = gameData.questions[indexOfQuestion].textName;

            // The song button appears only when the question has a song URL; PlayAudio later
            // fetches that same URL.
            if (string.IsNullOrEmpty(gameData.questions[indexOfQuestion].song))
            {
                song_bt.SetActive(false);
            }
            else
            {
                song_bt.SetActive(true);
            }

        }

        // StartTask resets attempts and starts the timer, so timing begins once the letter is
        // shown, after any image download.
        StartTask();
    }

    /// <summary>
    /// Loads the question image from the web and caches it, then continues to SetData.
    /// </summary>
    IEnumerator DownloadImage(string spriteUrl)
    {
        if (!string.IsNullOrEmpty(spriteUrl))
        {
            // Spaces are percent-encoded so the URL and the cached file name contain none.
            spriteUrl = spriteUrl.Replace(" ", "%20");
            string path = Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(spriteUrl);

            // A 4x4 placeholder texture. If the download fails it is left as is and still becomes
            // the sprite.
            var tempTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);
            WWW www = new WWW(spriteUrl);

            yield return www;

            if (www.error == null)
            {
                www.LoadImageIntoTexture(tempTexture);

                CachedImages.Instance.SaveTextureToFile(tempTexture, spriteUrl);

                DestroyImmediate(www.texture);
                www.Dispose();
                Resources.UnloadUnusedAssets();
            }
            else
            {
                Debug.Log("[ABCTraceLogic] www error" + www.error);
                CheckConnection.instance.CheckInternetConnection();
            }

            // Builds a sprite covering the whole texture, pivoted at its centre, at 100 pixels per
            // unit.
            animalImage.sprite = Sprite.Create(tempTexture, new Rect(0f, 0f, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f), 100f);
            animalImage.color = Color.white;
        }

        // Runs even when the URL is empty or the download failed, so the game always continues.
        SetData();
    }

    /// <summary>
    /// Entry point called when the current letter has been traced.
    /// </summary>
    public void NextShape()
    {
        StartCoroutine(StartNextShape());
    }

    IEnumerator StartNextShape()
    {
        indexOfQuestion++;

        // The index first reaches 1 when the first question is completed, so the played-game
        // report goes out once per run.
        if (indexOfQuestion == 1)
        {
            StartCoroutine(SendPlayedGame());
        }

        // Scoring happens after this wait, so the one-second pause falls between StartTimer and
        // GetTimeAndStopTimer.
        yield return new WaitForSeconds(1f);

        SaveTaskToScore();
        SoundManager.instance.PlayCorrect();

        // The index has already been advanced. With 5 questions, finishing the fifth leaves it at
        // 5, which is not below 5, so the game ends.
        if (indexOfQuestion < gameData.questions.Length)
        {
            ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);
            SetTask();
        }
        else
        {
            canvasUI.SetActive(false);

            ProgressBar._instance.StarCurrentTaskBall(hintUsed, indexOfQuestion);

            // In station mode, completion goes to StationTask with 0 and the completion time; no
            // stars are sent and no popup is shown.
            if (StationTask._instance)
            {
                StationTask._instance.TaskFinished(0, TaskScoreLogic._instance.GetTimeOfComplection());
            }
            else
            {
                if (letterHandler != null)
                {
                    letterHandler.transform.parent.gameObject.SetActive(false);
                }

                // Outside station mode the tracing area is hidden, the star count is posted, and
                // the popup's "final" trigger fires.
                StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));

                if (letterHandler != null)
                {
                    letterHandler.DisableText();
                }

                popUpAnim.SetTrigger("final");
            }
        }
    }

    public void ShowHint()
    {
        // Counts as hint use only while the hint is ready; otherwise the press is ignored.
        if (isHintReady)
        {
            hintUsed = true;
            SoundManager.instance.PlayClue();
            letterHandler.ShowHint();
        }
    }

    public void HideHint()
    {
        if (isHintReady)
        {
            letterHandler.HideHint();
        }

    }

    /// <summary>
    /// Each activation counts as an attempt and tints the hint image red over one second.
    /// </summary>
    public void ActivateHint()
    {
        numberOfAttempts++;
        isHintReady = true;
        hintImg.DOColor(Color.red, 1f);
    }

    public void DeactivateHint()
    {
        isHintReady = false;
        // Fades the hint image back to a fixed blue over one second.
        hintImg.DOColor(new Color32(22, 71, 151, 255), 1f);
    }

    void StartTask()
    {
        numberOfAttempts = 0;
        TimerSingle.Instance.StartTimer();
    }

    void SaveTaskToScore()
    {
        // Adds one for the completed attempt, then stops the timer and records the result.
        numberOfAttempts++;
        TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);
    }

    /// <summary>
    /// In station mode the scene argument is ignored and the task is finished instead.
    /// </summary>
    public void ChangeScene(string scene)
    {
        if (StationTask._instance)
        {
            StationTask._instance.TaskFinished(0, TaskScoreLogic._instance.GetTimeOfComplection());
        }
        else
        {
            // Records this game's name before leaving the scene.
            GameSceneLogic.previous_game_name = "ABCTrace";

            if (GenericLoading._instance)
            {
                // Fades with a fixed colour when the loading screen exists; otherwise loads the
                // scene directly.
                GenericLoading._instance.FadeAndLoad(null, new Color32(228, 69, 30, 255), scene);
            }
            else
            {
                SceneManager.LoadScene(scene);
            }
        }
    }

    /// <summary>
    /// Posts the star count with method "set" to the same game-levels endpoint that IDownloadConfig
    /// reads with "get".
    /// </summary>
    IEnumerator ISendStars(int stars)
    {
        WWWForm form = new WWWForm();
        form.AddField("method", "set");

        form.AddField("game", "abc-trace");

        form.AddField("id", GameSceneLogic.task_id.ToString());
        form.AddField("id_child", ChildData.childId);
        form.AddField("stars", stars);

        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "demo@mail.example");
        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;

        if (www.error != null ||
            string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[MathPuzzle] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
        }
    }
     
    public void PlayAudio()
    {
        StartCoroutine(IPlayAudio());
    }

    /// <summary>
    /// Starts fetching the current question's song and polls every 0.1 s until 1% has arrived, then
    /// checks for an error.
    /// </summary>
    IEnumerator IPlayAudio()
    {
        WWW www = new WWW(gameData.questions[indexOfQuestion].song);

        while (www.progress < 0.01)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            // Requests a non-3D, streamed MPEG clip. It is played on channel4 only if it reports
            // ready; otherwise nothing plays.
            AudioClip sound = www.GetAudioClip(false, true, AudioType.MPEG);

            if (sound.isReadyToPlay)
            {
                SoundManager.instance.channel4.clip = sound;
                SoundManager.instance.channel4.Play();
            }
        }
    }
}
