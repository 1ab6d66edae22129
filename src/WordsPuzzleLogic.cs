/*
 * Runs a word-building puzzle whose task data comes as JSON, either from the station task or from
 * a server request with a cached fallback. Each question's word is split into letters, which fill
 * a row of grid cells and a set of draggable letter blocks. StartPuzzle builds one question. Block
 * drops call CheckIfPosTrue and ShowGridElement, and once every cell is filled ResetPuzzle tears
 * everything down and moves to the next question or finishes. Wrong drops switch the hint on and
 * count attempts. Attempts, time and hint use go to the score logic per question, and at the end
 * stars are posted or the station task is told it is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

public class WordsPuzzleLogic : MonoBehaviour
{
    public GameObject gridElement, mathBlock;
    public Color gridColor1, gridColor2;
    public Image hintImg;
    public Text hintText;
    public RectTransform gridParent, blockParent, canvas;
    public Animator popUpAnim;

    /// <summary>
    /// grids, gridsPos, gridsData, mathElements and the spawn indices of blocks all share letter
    /// positions as their index.
    /// </summary>
    GameObject[] grids;
    GameObject[] blocks;
    string[] mathElements;
    Vector3[] gridsPos;
    float speed = 1f;
    public WordPuzzleData gameData;
    /// <summary>
    /// Public because WordBlock reads it to pick the final-question mistake sound.
    /// </summary>
    public int indexOfQuestion = 0;
    string exampleString = "PENGUIN";
    string hintString = "PENGUIN";
    /// <summary>
    /// Comma-separated 1-based positions of letters shown from the start, e.g. "1,4".
    /// </summary>
    string stringCompleted;
    List<int> indexCompleted;
    /// <summary>
    /// Counts filled cells, including the pre-shown ones, and triggers the next question when it
    /// reaches the word length.
    /// </summary>
    int blockFilled = 0;
    /// <summary>
    /// -1 means no cell is currently showing a hint letter.
    /// </summary>
    int hintBlockId = -1;
    /// <summary>
    /// True after a wrong or missed drop until the next correct drop; ShowHint and HideHint do
    /// nothing while it is false.
    /// </summary>
    bool isHintReady;
    bool hintUsed;
    int numberOfAttempts = 0;
    WordGridElement[] gridsData;
    /// <summary>
    /// Indexed by word length minus one to choose the scale for cells and blocks.
    /// </summary>
    public float[] scaleFitter;
    public Image animalImage;
    public RectTransform spawnPos;
    int averageTime;

    /// <summary>
    /// Shown only when the current question has a song URL; PlayAudio streams that URL.
    /// </summary>
    [Header("SongBt")]
    public GameObject song_bt;

    private void Start()
    {
        // Inside a station task the JSON comes straight from it; otherwise the game is reported to
        // analytics and the config is requested from the server.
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
            AnalyticsSingleton._instance.SendGamePlayed("WordsPuzzle");
            StartCoroutine(IDownloadConfig());

            if (StatsBar.instance)
            {
                StatsBar.instance.ShowStatsBar();
            }

        }
    }

    void ParseTasks(string wwwText)
    {
        if (GenericLoading._instance)
        {
            GenericLoading._instance.ShowLoading();
        }

        gameData = JsonUtility.FromJson<WordPuzzleData>(wwwText);

        // A null or unsuccessful result starts no puzzle; a "user blocked" message also shows a
        // server pop-up.
        if (gameData == null || !gameData.success)
        {
            if (gameData != null && gameData.message == "user blocked")
            {
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
            }
            Debug.Log("[WordPuzzle] not success");
        }
        else
        {
            Debug.Log("[WordPuzzle] success");
            averageTime = gameData.averageTime;

            // The score logic's clue penalty and the progress bar's task count come from the task
            // data before the first question starts.
            TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;
            ProgressBar._instance.SpawnTasks(gameData.questions.Length);

            StartCoroutine(StartPuzzle());
        }

    }

    /// <summary>
    /// Posts once per session, after the first question is solved, that the game was played, tagged
    /// "path" inside a station task and "game" otherwise.
    /// </summary>
    IEnumerator SendPlayedGame()
    {
        WWWForm requestBody = new WWWForm();
        requestBody.AddField("game", "word-puzzle");
        requestBody.AddField("id_child", ChildData.childId);
        if (StationTask._instance)
        {
            requestBody.AddField("type", "path");
        }
        else
        {
            requestBody.AddField("type", "game");
        }

        Dictionary<string, string> headers = requestBody.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = requestBody.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[WordPuzzle] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            Debug.Log("success");
        }
    }

    /// <summary>
    /// Requests the task config for the current task and child, with a fixed fallback email when
    /// none is stored.
    /// </summary>
    IEnumerator IDownloadConfig()
    {
        WWWForm requestBody = new WWWForm();
        requestBody.AddField("method", "get");
        requestBody.AddField("game", "word-puzzle");
        requestBody.AddField("id", GameSceneLogic.task_id.ToString());
        requestBody.AddField("id_child", ChildData.childId);
        if (UserData.email != null)
        {
            requestBody.AddField("email", UserData.email);
        }
        else
        {
            requestBody.AddField("email", "test1@mail.example");

        }
        Dictionary<string, string> headers = requestBody.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = requestBody.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;

        // On a failed or empty response the last copy saved under the key "Tasksword-puzzle_" plus
        // the task id is parsed instead, e.g. "Tasksword-puzzle_7" for task 7; a successful
        // response overwrites that copy.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[WordPuzzle] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
            ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasks" + "word-puzzle_" + GameSceneLogic.task_id));
        }
        else
        {
            SingleGameTasksHolder._instance.SaveData("Tasks" + "word-puzzle_" + GameSceneLogic.task_id, www.text);
            Debug.Log(www.text);
            ParseTasks(www.text);
        }
    }


    /// <summary>
    /// Sets up the current question: word, pre-shown letters, song and word-hint visibility,
    /// picture, grid cells, then blocks. It finally starts attempt counting and the timer.
    /// </summary>
    IEnumerator StartPuzzle()
    {
        if (indexOfQuestion < gameData.questions.Length)
        {
            exampleString = gameData.questions[indexOfQuestion].word;
            stringCompleted = gameData.questions[indexOfQuestion].show_letters;
            hintText.text = gameData.questions[indexOfQuestion].word;
        }

        //Show song BT
        if (!string.IsNullOrEmpty(gameData.questions[ indexOfQuestion].song))
        {
            song_bt.SetActive(true);
        }else
        {
            song_bt.SetActive(false);
        }
        
        if (gameData.questions[indexOfQuestion].show_word == 1)
        {
            hintText.gameObject.SetActive(true);
        }else
        {
            hintText.gameObject.SetActive(false);
        }

        // A new list per question, so pre-shown positions from the previous word do not carry
        // over.
        indexCompleted = new List<int>();
        ParseCompleted();

        // A sprite bundled under WordsAnimals with the word as its name wins; otherwise the
        // question's image URL is downloaded.
        Sprite bundledSprite = Resources.Load<Sprite>("WordsAnimals/" + exampleString);
        if(bundledSprite == null)
        {
            if (!string.IsNullOrEmpty(gameData.questions[indexOfQuestion].image))
            {
                gameData.questions[indexOfQuestion].image = gameData.questions[indexOfQuestion].image.Replace(" ", "%20");

                // The 4x4 texture is replaced by the download's contents on success; on error it
                // is still turned into the sprite.
                Texture2D imageTexture = new Texture2D(4, 4, TextureFormat.RGB24, false);

                WWW www = new WWW(gameData.questions[indexOfQuestion].image);
                yield return www;

                if (www.error == null)
                {
                    www.LoadImageIntoTexture(imageTexture);
                    CachedImages.Instance.SaveTextureToFile(imageTexture, gameData.questions[indexOfQuestion].image);

                    DestroyImmediate(www.texture);
                    www.Dispose();

                    Resources.UnloadUnusedAssets();

                }
                else
                {
                    Debug.Log("[ABCTraceLogic] www error" + www.error);
                    CheckConnection.instance.CheckInternetConnection();
                }
                animalImage.sprite = Sprite.Create(imageTexture, new Rect(0f, 0f, imageTexture.width, imageTexture.height), new Vector2(0.5f, 0.5f), 100.0f);
                animalImage.color = Color.white;
            }
        }
        else
        {
            animalImage.sprite = bundledSprite;
            animalImage.color = Color.white;
        }

        ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);

        Debug.Log("example string: " + exampleString);
        // Each character of the word becomes one cell and, unless pre-shown, one draggable block.
        mathElements = new string[exampleString.Length];
        for (int i = 0; i < mathElements.Length; i++)
        {
            mathElements[i] = exampleString[i].ToString();
        }

        SetGrid(mathElements.Length);
        // Cell positions are read only after the end of the frame in which the cells were created
        // and parented, and the blocks' targets come from those positions.
        yield return new WaitForEndOfFrame();

        GetGridElementsPos();
        SetBlocks(mathElements.Length);
        AnimateBlocks();
        StartTask();

        hintUsed = false;
    }

    /// <summary>
    /// Reads one- or two-digit numbers between commas. For "1,3,12": '1' before ',' adds 1, '3'
    /// adds 3, then '1' followed by '2' adds 12 and skips the '2'. Numbers longer than two digits
    /// are not handled.
    /// </summary>
    void ParseCompleted()
    {
        if (!string.IsNullOrEmpty(stringCompleted))
        {
            for (int i = 0; i < stringCompleted.Length; i++)
            {
                if (stringCompleted[i] != ',')
                {                    
                    if (stringCompleted.Length > i + 1)
                    {
                        if (stringCompleted[i + 1] != ',')
                        {
                            indexCompleted.Add(int.Parse(stringCompleted[i].ToString() + stringCompleted[i + 1].ToString()));
                            i++;
                        }
                        else
                        {
                            indexCompleted.Add(int.Parse(stringCompleted[i].ToString()));
                        }
                    }               
                    else
                    {
                        indexCompleted.Add(int.Parse(stringCompleted[i].ToString()));
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// True when the cell at index is not yet filled and its letter equals id; a filled cell always
    /// gives false.
    /// </summary>
    public bool CheckIfPosTrue(int index, string id)
    {
        if (!gridsData[index].isComplete)
        {
            int isTrue = 0;
            for (int i = 0; i < mathElements.Length; i++)
            {
                if (mathElements[index] == id)
                {
                    isTrue++;
                }
            }

            if (isTrue > 0)
            {
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs once all cells are filled. It destroys this question's cells and blocks, hidden ones
    /// included, records the question's score and then builds the next question or ends the game.
    /// </summary>
    void ResetPuzzle()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            Destroy(grids[i].gameObject);
        }

        for (int i = 0; i < blocks.Length; i++)
        {
            Destroy(blocks[i].gameObject);
        }
        blockFilled = 0;
        indexOfQuestion++;
        // Only the first solved question triggers the played-game report.
        if (indexOfQuestion == 1)
            StartCoroutine(SendPlayedGame());

        hintBlockId = -1;
        // Scored before moving on, so the timer and attempt count still belong to the question
        // just solved.
        SaveTaskToScore();

        if (indexOfQuestion < gameData.questions.Length)
        {
            ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);
            StartCoroutine(StartPuzzle());
        }
        else
        {
            // After the last question, a station task is marked finished; otherwise the star total
            // is posted, and in both cases the final pop-up plays.
            ProgressBar._instance.StarCurrentTaskBall(hintUsed, indexOfQuestion);
            if (StationTask._instance)
            {
                StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
            }
            else
            {
                StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));
            }

            popUpAnim.SetTrigger("final");
        }
    }

    void GetGridElementsPos()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            gridsPos[i] = grids[i].transform.position;
        }
    }

    /// <summary>
    /// Builds one cell per letter with colors alternating from the first cell, then fills the
    /// pre-shown positions, which are 1-based and so are shifted by one.
    /// </summary>
    void SetGrid(int _countBlocks)
    {
        grids = new GameObject[_countBlocks];
        gridsPos = new Vector3[_countBlocks];
        gridsData = new WordGridElement[_countBlocks];

        // Words longer than the scaleFitter table fall back to a scale of 0.2.
        if (mathElements.Length <= scaleFitter.Length)
            gridParent.localScale = new Vector3(scaleFitter[mathElements.Length - 1], scaleFitter[mathElements.Length - 1], scaleFitter[mathElements.Length - 1]);
        else
        {
            gridParent.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
        for (int i = 0; i < _countBlocks; i++)
        {
            grids[i] = Instantiate(gridElement);
            grids[i].transform.SetParent(gridParent);
            grids[i].transform.localScale = Vector3.one;
            gridsData[i] = grids[i].GetComponent<WordGridElement>();
            gridsData[i].SetText(mathElements[i]);

            if (i % 2 == 0)
            {
                gridsData[i].SetGridColor(gridColor2);
            }
            else
            {
                gridsData[i].SetGridColor(gridColor1);
            }
        }

        for (int i = 0; i < indexCompleted.Count; i++)
        {
            gridsData[indexCompleted[i] - 1].SetGridComplete(mathElements[indexCompleted[i] - 1]);
            blockFilled++;
        }

    }

    /// <summary>
    /// Spawns blocks only for letters that are not pre-shown, assuming indexCompleted is in
    /// ascending order. For a 5-letter word with "2,4" there are 3 blocks, for letters 0, 2 and 4.
    /// After the last pre-shown position is passed, the index stays on it, so later letters all
    /// spawn.
    /// </summary>
    void SetBlocks(int _countBlocks)
    {
        int indexOfCompleted = 0;
        int indexOfblock = 0;
        blocks = new GameObject[_countBlocks - indexCompleted.Count];

        for (int i = 0; i < _countBlocks; i++)
        {
            if (indexCompleted.Count > 0)
            {
                if (indexCompleted[indexOfCompleted] - 1 != i)
                {
                    SpawnBlocks(indexOfblock, i);
                    indexOfblock++;
                }
                else
                {
                    if (indexOfCompleted + 1 < indexCompleted.Count)
                    {
                        indexOfCompleted++;
                    }
                }
            }
            else
            {
                SpawnBlocks(i, i);
            }
        }
    }

    /// <summary>
    /// Places a new block at the spawn point with a random tilt of up to 15 degrees. It hands the
    /// block letter i, all cell positions and the canvas scale for its drop check.
    /// </summary>
    void SpawnBlocks(int blockIndex, int i)
    {
        blocks[blockIndex] = Instantiate(mathBlock);
        blocks[blockIndex].transform.SetParent(blockParent);

        if (mathElements.Length <= scaleFitter.Length)
            blocks[blockIndex].transform.localScale = new Vector3(scaleFitter[mathElements.Length - 1], scaleFitter[mathElements.Length - 1], scaleFitter[mathElements.Length - 1]);
        else
        {
            blocks[blockIndex].transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }
        float rot = Random.Range(-15f, 15f);
        Vector3 rotation = new Vector3(0, 0, rot);

        blocks[blockIndex].transform.position = spawnPos.position;
        blocks[blockIndex].transform.localRotation = Quaternion.Euler(rotation);
        blocks[blockIndex].GetComponent<WordBlock>().SetValues(mathElements[i], gridsPos, canvas.localScale.x);
    }

    /// <summary>
    /// Sends the blocks in random order to rows of four below the spawn point, one every quarter
    /// second. A slot's x is (column) times (a fifth of the parent width plus 100); with a
    /// 1000-wide parent the third column sits at 600. Each row goes 200 to 250 lower per row
    /// number.
    /// </summary>
    void AnimateBlocks()
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < blocks.Length; i++)
        {
            indexes.Add(i);
        }

        int counter = 0;
        int counter2 = 1;
        
        for (int i = 0; i < blocks.Length; i++)
        {         
            counter++;
            if (counter > 4)
            {
                counter = 1;
                counter2 += 1;
            }
            int index = Random.Range(0, indexes.Count);
            float xSpacing = blockParent.rect.width / 5;
            if (blocks.Length > 4)
            {
                // With more than four blocks the spacing gets a random jitter of up to spacing/80
                // times the block count; with 8 blocks and spacing 200 that is up to ±20.
                xSpacing += Random.Range(-xSpacing / 80 * blocks.Length, xSpacing / 80 * blocks.Length);
            }
            float xPos = (xSpacing * (counter - 1) + 100 * (counter - 1));
            float ySpacing = Random.Range(-250f, -200f);
            ySpacing *= counter2;
            Vector3 newAng = new Vector3(xPos, ySpacing, 0);
            blocks[indexes[index]].GetComponent<WordBlock>().SetStartPos(newAng);
            blocks[indexes[index]].transform.SetAsFirstSibling();
            blocks[indexes[index]].transform.DOLocalMove(newAng, speed).SetEase(Ease.OutCubic).SetDelay(0.25f * i);

            // Removing the used index ensures each block is placed exactly once.
            indexes.RemoveAt(index);
        }
    }

    /// <summary>
    /// Filling the hinted cell just clears the hint marker; filling any other cell fades the
    /// visible hint letter back out.
    /// </summary>
    public void ShowGridElement(int _id, string value)
    {
        if(hintBlockId == _id)
        {
            hintBlockId = -1;
        }
        else
        {
            HideHint();
        }

        gridsData[_id].SetGridComplete(value);
        blockFilled++;
        if (blockFilled >= mathElements.Length)
        {
            SoundManager.instance.PlayCorrect();
            ResetPuzzle();
        }
    }

    /// <summary>
    /// Works only after a wrong or missed drop. It reveals the letter of the first unfilled cell
    /// without marking it filled and records that a hint was used for this question's score.
    /// </summary>
    public void ShowHint()
    {
        if (isHintReady)
        {
            SoundManager.instance.PlayClue();
            for (int i = 0; i < grids.Length; i++)
            {
                if(!gridsData[i].isComplete)
                {
                    hintBlockId = i;
                    gridsData[i].SetText(mathElements[i]);
                    gridsData[i].FadeIn();
                    hintUsed = true;
                    return;
                }
            }
        }
    }

    public void HideHint()
    {
        if (isHintReady && hintBlockId != -1)
        {
            gridsData[hintBlockId].FadeOut();
        }
    }

    /// <summary>
    /// Every wrong or missed drop adds an attempt, so two wrong drops and a correct finish report 3
    /// attempts.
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
        hintImg.DOColor(new Color32(19, 41, 142, 255), 1);
    }

    private void StartTask()
    {
        numberOfAttempts = 0;// !important first attempt is free. So we will start at 0.
        Debug.Log("StartTask.numberOfAttempts: " + numberOfAttempts);
        TimerSingle.Instance.StartTimer();
    }

    private void SaveTaskToScore()
    {
        numberOfAttempts++;// !important since the end of the task is also tried
        TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);
    }

    IEnumerator ISendStars(int stars)
    {
        WWWForm requestBody = new WWWForm();
        requestBody.AddField("method", "set");
        requestBody.AddField("game", "word-puzzle");
        requestBody.AddField("id", GameSceneLogic.task_id.ToString());
        requestBody.AddField("id_child", ChildData.childId);
        requestBody.AddField("stars", stars);

        if (UserData.email != null)
        {
            requestBody.AddField("email", UserData.email);
        }
        else
        {
            requestBody.AddField("email", "test1@mail.example");

        }

        Dictionary<string, string> headers = requestBody.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] rawData = requestBody.data;

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);

        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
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
    /// Waits until at least 1% of the song has downloaded, then streams it as an MPEG clip and
    /// plays it on the sound manager's fourth channel if it is ready.
    /// </summary>
    IEnumerator IPlayAudio()
    {
        WWW www = new WWW(gameData.questions[indexOfQuestion].song);
        while (www.progress < 0.01f)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            AudioClip myClip = www.GetAudioClip(false, true, AudioType.MPEG);
            if (myClip.isReadyToPlay)
            {
                SoundManager.instance.channel4.clip = myClip;
                SoundManager.instance.channel4.Play();
            }
        }
    }
}
