/*
 * Runs an arithmetic puzzle in which number and sign blocks are dropped into the slots of an
 * equation. It takes a JSON question list from StationTask when that exists, and otherwise from
 * the server, caching the reply per task id and falling back to the cache when the request fails.
 * StartPuzzle splits each question's math string on spaces into tokens, builds one grid slot per
 * token and the draggable blocks, and starts the timer. The public methods CheckIfPosTrue and
 * ShowGridElement validate and fill slots against the candidate rows in posibleResults. When every
 * slot is filled, ResetPuzzle records the score and starts the next question or ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

using Newtonsoft.Json;

/// <summary>
/// Shape of the level reply, filled by JsonUtility by field name; percent becomes the clue penalty
/// and averageTime is passed to each task score.
/// </summary>
public class MathPuzzleData
{
    public bool success;

    public Questions[] questions;
    public int averageTime;
    public int percent;

    public string message;
}
/// <summary>
/// math is a space-separated equation such as "8 + 4 = 12"; isfirstdone makes the first slot start
/// filled.
/// </summary>
[System.Serializable]
public class Questions
{
    public int id;
    public string description;
    public string math;
    public bool isfirstdone;
}
public partial class MathPuzzleLogic : MonoBehaviour
{
    //Game object references
    public GameObject gridElement;
    public GameObject mathBlock;
    public Color gridColor1;
    public Color gridColor2;
    public Image hintImg;
    public Text hintText;
    public RectTransform gridParent;
    public RectTransform blockParent;
    public RectTransform canvas;
    public Animator popUpAnim;

    /// <summary>
    /// grids, gridsPos and gridsData are indexed by token position; blocks has one entry fewer when
    /// the first slot is prefilled.
    /// </summary>
    private GameObject[] grids;
    private GameObject[] blocks;
    private string[] mathElements;
    private Vector3[] gridsPos;

    //Control variables
    public MathPuzzleData gameData;
    public int indexOfQuestion;

    private bool isFirstCompete; //If the task has different level of completion
    private int blockFilled;
    private bool isHintReady;
    private bool hintUsed;
    private int numberOfAttempts;

    private bool isPlus;
    private bool isMinus;
    private bool isMult;
    private bool isDiv;

    /// <summary>
    /// Rows are candidate equations and columns are token positions; possibleRoute is the row
    /// picked by the last CheckEquality or CalculateRoute call.
    /// </summary>
    private string[,] posibleResults;
    private int possibleRoute;
    private GridElement[] gridsData;
    private int averageTime;

    /// <summary>
    /// Used as the equation only when the question list has no entry for indexOfQuestion, for
    /// example when it is empty.
    /// </summary>
    string exampleString = "8 + 4 = 12"; //Test example
    string hintString = "8 Add 4 is 12.";  //Task example hint
    /// <summary>
    /// -1 means no slot currently shows a hint.
    /// </summary>
    int hintBlockId = -1;
    float speed = 1f; //Speed of Animation

    void Start()
    {
        if (StationTask._instance)
        {
            // Inside a StationTask the task text is already available, so nothing is downloaded
            // and no analytics call is sent.
            ParseTasks(StationTask._instance.GetTask());

            if(StatsBar.instance)
                StatsBar.instance.ShowStatsBar();
        }
        else
        {
            AnalyticsSingleton._instance.SendGamePlayed("MathPuzzle");

            StartCoroutine(IDownloadConfig());

            if (StatsBar.instance)
                StatsBar.instance.ShowStatsBar();
        }
    }

    void ParseTasks(string wwwText)
    {
        if (GenericLoading._instance)
            GenericLoading._instance.ShowLoading(false);

        Debug.Log(wwwText);
        gameData = JsonUtility.FromJson<MathPuzzleData>(wwwText);

        // A missing or failed reply returns without starting a puzzle; the loading screen has
        // already been hidden.
        if (gameData == null || !gameData.success)
        {
            if (gameData != null && gameData.message == "user blocked")
            {
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
            }

            Debug.Log("[MathPuzzle] not success");
            return;
        }
        Debug.Log("[MathPuzzle] success");

        averageTime = gameData.averageTime;
        TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;
        // The progress bar gets one ball per question.
        ProgressBar._instance.SpawnTasks(gameData.questions.Length);

        StartCoroutine(StartPuzzle());
    }
    /// <summary>
    /// Reports a play once per scene; ResetPuzzle calls it only when the first question is
    /// completed.
    /// </summary>
    IEnumerator SendPlayedGame()
    {
        WWWForm form1 = new WWWForm();
        form1.AddField("game", "math-puzzle");
        form1.AddField("id_child", ChildData.childId);
        if (StationTask._instance)
        {
            form1.AddField("type", "path");
        }
        else
        {
            form1.AddField("type", "game");
        }
        Dictionary<string, string> headers = form1.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form1.data;

        WWW www1 = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, rawData, headers);
        yield return www1;

        if (www1.error != null || string.IsNullOrEmpty(www1.text))
        {
            Debug.Log("[MathPuzzle] www error" + www1.error);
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
        form.AddField("game", "math-puzzle");

        // The task id selects the level on the server and also forms the cache key used below.
        form.AddField("id", GameSceneLogic.task_id.ToString());

        form.AddField("id_child", ChildData.childId);

        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "guest@mail.example");

        }

        Dictionary<string, string> headers = form.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[MathPuzzle] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();

            // On failure, the text last saved under the same key is parsed instead, so a
            // previously loaded level can still be played offline.
            ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasksmath-puzzle_" + GameSceneLogic.task_id.ToString()));
        }
        else
        {
            // The reply is saved before parsing, so a later failed request can reuse it.
            SingleGameTasksHolder._instance.SaveData("Tasksmath-puzzle_" + GameSceneLogic.task_id.ToString(), www.text);
            ParseTasks(www.text);
        }
    }

    //Start puzzle.
    IEnumerator StartPuzzle()
    {
        if (indexOfQuestion < gameData.questions.Length)
        {
            hintText.text = gameData.questions[indexOfQuestion].description;
            exampleString = gameData.questions[indexOfQuestion].math;
            isFirstCompete = gameData.questions[indexOfQuestion].isfirstdone;
        }

        // Marks the ball for the current question as in progress.
        ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);

        Debug.Log("example string: " + exampleString);

        // The order matters: CheckOperation reads token 1, and SetGrid and SetBlocks need
        // mathElements sized and filled.
        ParseString(exampleString);

        CheckOperation();
        CreateResults();

        SetGrid(mathElements.Length, isFirstCompete);
        // Waits for the end of the frame so that the slot positions read by GetGridElementsPos
        // reflect where the new slots were placed.
        yield return new WaitForEndOfFrame();

        GetGridElementsPos();
        SetBlocks(mathElements.Length, isFirstCompete);

        AnimateBlocks();

        StartTask();
        // hintUsed is cleared only here, after the wait, so ResetPuzzle still reads the finished
        // question's value when it marks the ball.
        hintUsed = false;
    }
    /// <summary>
    /// Two passes: the first counts runs of non-space characters to size the array, and the second
    /// appends characters to the current token, advancing only on a space that follows a started
    /// token. "8 + 4 = 12" gives the 5 tokens "8", "+", "4", "=", "12", and repeated or leading
    /// spaces add no empty tokens.
    /// </summary>
    void ParseString(string _mathString)
    {
        // Despite its name, hadSpace is true while inside a run of non-space characters.
        bool hadSpace = false;
        int counter = 0;
        for (int i = 0; i < _mathString.Length; i++)
        {
            if (_mathString[i] != ' ')
            {
                if (!hadSpace)
                {
                    hadSpace = true;
                    counter++;
                }
            }
            else
            {
                hadSpace = false;
            }
        }
        mathElements = new string[counter];
        counter = 0;

        for (int i = 0; i < _mathString.Length; i++)
        {
            if (_mathString[i] != ' ')
            {
                mathElements[counter] += _mathString[i].ToString();
            }
            else if (counter < mathElements.Length && mathElements[counter] != null)
            {
                counter++;
            }
        }
    }
    void CheckOperation()
    {
        // Needs at least two tokens, otherwise indexing [1] throws; the flags are cleared again in
        // ResetOperations.
        if (mathElements[1] == "+")
        {
            isPlus = true;
        }
        else if (mathElements[1] == "-")
        {
            isMinus = true;
        }
        else if (mathElements[1] == "*")
        {
            isMult = true;
        }
        else if (mathElements[1] == "/")
        {
            isDiv = true;
        }
    }
    /// <summary>
    /// Formats with the same single spacing that ParseString splits on, for example 8, "+", 4, 12
    /// gives "8 + 4 = 12".
    /// </summary>
    string ReturnResultString(int int1, string sign, int int2, int int3)
    {
        return int1.ToString() + " " + sign + " " + int2.ToString() + " = " + int3.ToString();
    }

    //Check puzzle.
    public bool CheckIfPosTrue(int index, string id)
    {
        // A filled slot rejects every drop. Otherwise id must appear in this column of at least
        // one candidate row before CheckEquality decides.
        if (!gridsData[index].isComplete)
        {
            int temp = 0;
            for (int i = 0; i < posibleResults.GetLength(0); i++)
            {
                if (posibleResults[i, index] == id)
                {
                    temp++;
                }
            }
            if (temp > 0)
            {
                if (CheckEquality(index, id))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Only positions 0, 2 and 4 count as numbers here. If none of them is filled yet, any value
    /// that passed the column test is accepted. Otherwise each row scores one point per filled
    /// number slot it matches, and id is accepted if it fits this column in any top-scoring row.
    /// With rows "8 + 4 = 12" and "4 + 8 = 12" and slot 0 holding 8, the scores are 1 and 0, so
    /// only row 0 is kept: dropping 4 into slot 2 passes and dropping 8 fails.
    /// </summary>
    bool CheckEquality(int index, string id)
    {
        List<int> temp = new List<int>();
        for (int i = 0; i < gridsData.Length; i++)
        {
            if (gridsData[i].isComplete)
            {
                if (i == 0 || i == 2 || i == 4)
                {
                    temp.Add(i);
                }
            }
        }
        if (temp.Count == 0)
        {
            return true;
        }

        //Count Corrects
        int[] correctsConunter = new int[posibleResults.GetLength(0)];
        for (int i = 0; i < posibleResults.GetLength(0); i++)
        {
            for (int j = 0; j < posibleResults.GetLength(1); j++)
            {
                if (gridsData[j].isComplete && gridsData[j].value == posibleResults[i, j])
                {
                    if (j == 0 || j == 2 || j == 4)
                    {
                        correctsConunter[i]++;
                    }
                }
            }
        }
        //searching min const
        int min = correctsConunter[0];
        int max = correctsConunter[0];
        foreach (int num in correctsConunter)
        {
            if (num < min)
            {
                min = num;
            }
            if (num > max)
            {
                max = num;
            }
        }
        List<int> equalResults = new List<int>();
        for (int j = 0; j < correctsConunter.Length; j++)
        {
            if (max == correctsConunter[j])
            {
                // When rows tie, possibleRoute ends on the last tied row.
                possibleRoute = j;
                equalResults.Add(j);
            }
        }
        if (equalResults.Count > 1)
        {
            for (int i = 0; i < equalResults.Count; i++)
            {
                if (id == posibleResults[equalResults[i], index])
                {
                    return true;
                }
            }
        }
        else
        {
            if (id == posibleResults[possibleRoute, index])
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Uses the same scoring as CheckEquality but only updates possibleRoute, which ShowHint then
    /// reads to choose the hint value.
    /// </summary>
    void CalculateRoute()
    {
        int[] correctsConunter = new int[posibleResults.GetLength(0)];
        //Counting of the closest result
        for (int i = 0; i < posibleResults.GetLength(0); i++)
        {
            for (int j = 0; j < posibleResults.GetLength(1); j++)
            {
                if (gridsData[j].isComplete)
                {
                    if (gridsData[j].value == posibleResults[i, j])
                    {
                        if (j == 0 || j == 2 || j == 4)
                        {
                            correctsConunter[i]++;
                        }
                    }
                }

            }
        }
        //searching min const
        int min = correctsConunter[0];
        int max = correctsConunter[0];
        foreach (int num in correctsConunter)
        {
            if (num < min)
            {
                min = num;
            }
            if (num > max)
            {
                max = num;
            }
        }
        List<int> equalResults = new List<int>();
        for (int j = 0; j < correctsConunter.Length; j++)
        {
            if (max == correctsConunter[j])
            {
                possibleRoute = j;
                equalResults.Add(j);
            }
        }
    }

    //Standart logic.
    void ResetPuzzle()
    {
        // Destroying the slots and blocks clears the stage before StartPuzzle builds the next
        // question.
        for (int i = 0; i < grids.Length; i++)
        {
            Destroy(grids[i].gameObject);
        }
        for (int i = 0; i < blocks.Length; i++)
        {
            Destroy(blocks[i].gameObject);
        }

        ResetOperations();
        possibleRoute = 0;
        blockFilled = 0;
        indexOfQuestion++;

        // indexOfQuestion becomes 1 only after the first question is finished, so the play is
        // reported once.
        if (indexOfQuestion == 1)
        {
            StartCoroutine(SendPlayedGame());
        }

        hintBlockId = -1;
        // Runs before the next StartPuzzle, whose StartTask resets the attempts and restarts the
        // timer that this call stops.
        SaveTaskToScore();

        if (indexOfQuestion < gameData.questions.Length)
        {
            ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);
            StartCoroutine(StartPuzzle());
        }
        else
        {
            ProgressBar._instance.StarCurrentTaskBall(hintUsed, indexOfQuestion);

            if (StationTask._instance)
            {
                // In a station task the result goes to StationTask; stars are sent only in
                // standalone play.
                StationTask._instance.TaskFinished(0, TaskScoreLogic._instance.GetTimeOfComplection());
            }

            else
            {
                StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));
            }
            popUpAnim.SetTrigger("final");
        }
    }
    void ResetOperations()
    {
        isPlus = false;
        isMinus = false;
        isMult = false;
        isDiv = false;
    }
    void GetGridElementsPos()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            // Stores world positions, which SetBlocks passes to every block as the possible drop
            // targets.
            gridsPos[i] = grids[i].transform.position;
        }
    }

    //Animation.
    void SetGrid(int _countBlocks, bool _isFirstSet)
    {
        grids = new GameObject[_countBlocks];
        gridsPos = new Vector3[_countBlocks];
        gridsData = new GridElement[_countBlocks];

        for (int i = 0; i < _countBlocks; i++)
        {

            grids[i] = Instantiate(gridElement);
            grids[i].transform.SetParent(gridParent);
            grids[i].transform.localScale = Vector3.one;

            gridsData[i] = grids[i].GetComponent<GridElement>();

            gridsData[i].SetText(mathElements[i]);
        }

        // A prefilled first slot counts toward blockFilled, so fewer drops are needed to finish.
        if (_isFirstSet)
        {
            gridsData[0].SetGridComplete(mathElements[0]);
            blockFilled++;
        }
    }
    void SetBlocks(int _countBlocks, bool _isFirstSet)
    {
        int temp = 0;
        // temp shifts the tokens so that, with a prefilled slot, block 0 carries token 1.
        if (_isFirstSet)
        {
            temp = 1;
        }

        blocks = new GameObject[_countBlocks - temp];
        for (int i = 0; i < blocks.Length; i++)
        {
            blocks[i] = Instantiate(mathBlock);
            blocks[i].transform.SetParent(blockParent);
            blocks[i].transform.localScale = Vector3.one;

            float rot = Random.Range(-15f, 15f);
            Vector3 eulerRot = new Vector3(0, 0, rot);

            // Every block starts at the same local point with a random tilt of up to 15 degrees
            // either way, and AnimateBlocks then spreads them out.
            blocks[i].transform.localPosition = new Vector3(-400, -420, 0);
            blocks[i].transform.localRotation = Quaternion.Euler(eulerRot);

            blocks[i].GetComponent<MathBlock>().SetValues(mathElements[i + temp], gridsPos, canvas.localScale.x);
        }
    }
    void AnimateBlocks()
    {
        // Builds a random permutation: step i sends an unplaced block, picked at random, to the
        // i-th evenly spaced x. With a 1200-wide canvas and 5 blocks, the spacing is 1200 / 6 =
        // 200, so the targets are x = 200, 400, 600, 800 and 1000, with each move delayed 0.25 s
        // more than the one before.
        List<int> randomList = new List<int>();
        for (int i = 0; i < blocks.Length; i++)
        {
            randomList.Add(i);
        }

        for (int i = 0; i < blocks.Length; i++)
        {
            int tempRand = Random.Range(0, randomList.Count);
            float tempX = (canvas.rect.width / (blocks.Length + 1)) * i + 200;
            float tempY = Random.Range(-350f, -150f);
            Vector3 endPos = new Vector3(tempX, tempY, 0);
            // The target is also stored as the block's start position.
            blocks[randomList[tempRand]].GetComponent<MathBlock>().SetStartPos(endPos);
            blocks[randomList[tempRand]].transform.SetAsFirstSibling();

            blocks[randomList[tempRand]].transform
                .DOLocalMove(endPos, speed, false)
                .SetDelay(0.25f * i)
                .SetEase(Ease.OutCubic);
            randomList.RemoveAt(tempRand);
        }
    }
    public void ShowGridElement(int _id, string value)
    {
        // Filling the hinted slot only clears the hint id, because SetGridComplete replaces the
        // text; any other fill fades out the visible hint.
        if (hintBlockId == _id)
        {
            hintBlockId = -1;
        }
        else
        {
            HideHint();
        }


        gridsData[_id].SetGridComplete(value);
        blockFilled++;

        // The question is complete once filled slots, prefilled included, reach the token count.
        if (blockFilled >= mathElements.Length)
        {
            SoundManager.instance.PlayCorrect();

            ResetPuzzle();
        }
    }

    //UI.
    public void ShowHint()
    {
        // Works only after ActivateHint. It writes the chosen route's value into the first empty
        // slot and marks the question as hinted.
        if (isHintReady)
        {
            SoundManager.instance.PlayClue();

            CalculateRoute();
            for (int i = 0; i < grids.Length; i++)
            {
                if (!gridsData[i].isComplete)
                {
                    hintBlockId = i;
                    gridsData[i].SetText(posibleResults[possibleRoute, i]);
                    gridsData[i].FadeIn();
                    hintUsed = true;
                    break;
                }
            }
        }
    }
    public void HideHint()
    {
        // Does nothing when no hint is shown.
        if (isHintReady && hintBlockId != -1)
        {
            gridsData[hintBlockId].FadeOut();
        }
    }
    public void ActivateHint()
    {
        // Each activation counts as an attempt, which is passed on to the score through
        // SaveTaskToScore.
        numberOfAttempts++;
        isHintReady = true;
        hintImg.DOColor(Color.red, 1f);
    }
    public void DeactivateHint()
    {
        isHintReady = false;
        hintImg.DOColor(new Color32(0, 144, 210, 255), 1f);
    }

    void StartTask()
    {
        numberOfAttempts = 0;
        TimerSingle.Instance.StartTimer();
    }
    void SaveTaskToScore()
    {
        // Adding one for the final success means a question solved without hint activations
        // records one attempt.
        numberOfAttempts++;
        TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);
    }

    //IEnumerators.
    IEnumerator ISendStars(int stars)
    {
        WWWForm form1 = new WWWForm();
        form1.AddField("method", "set");
        form1.AddField("game", "math-puzzle");
        form1.AddField("id", GameSceneLogic.task_id.ToString());
        form1.AddField("id_child", ChildData.childId);
        form1.AddField("stars", stars);
        if (UserData.email != null)
        {
            form1.AddField("email", UserData.email);
        }
        else
        {
            form1.AddField("email", "guest@mail.example");

        }
        Dictionary<string, string> headers = form1.headers;
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
        byte[] rawData = form1.data;

        WWW www1 = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
        yield return www1;

        if (www1.error != null || string.IsNullOrEmpty(www1.text))
        {
            Debug.Log("[MathPuzzle] www error" + www1.error);
            CheckConnection.instance.CheckInternetConnection();

        }
    }
}
