/*
 * Runs one round of an arithmetic game. It loads questions such as "3 + 4 = 7", either from the
 * active path station or from the server with a locally cached fallback, and gives each one three
 * distinct colors. Every example is spawned as falling balls at once, and curExNo tracks the one
 * being solved; addition examples also show their operands as counted balls in downBoxes. Filling
 * every SolutionNumber slot triggers CheckAnswer, which after half a second either records the
 * score and advances through DropNextEx, or counts a wrong attempt and resets the slots. After the
 * last example the result goes to the station or is posted to the server as stars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FallingBalls
{
    public class FallingBlocksLogic : MonoBehaviour
    {
        public FallingBallsUI uiScript;
        public ClueLogic logicScript;

        public List<MathExample> mExamples;
        public List<FallingBall> allBalls;

        /// <summary>
        /// Index into mExamples of the example being solved; DropNextEx compares it with
        /// FallingBall.exNo to find that example's balls.
        /// </summary>
        int curExNo;

        public GameObject downPanel;
        public GameObject downBallPrefab;
        public List<RectTransform> downBoxes;

        public Transform solutionBlock;
        public GameObject solutionNumberPrefab;

        /// <summary>
        /// Palette for SetNewColors; it needs at least three entries, since each example redraws
        /// indices until three differ.
        /// </summary>
        public Color[] colors;

        /// <summary>
        /// Attempts on the current example: StartTask resets it, each wrong answer adds one, and a
        /// solve adds one more, so two misses and then a hit report 3.
        /// </summary>
        public int numberOfAttempts;

        /// <summary>
        /// Read from the server's task data and passed to TaskScoreLogic with every solved example.
        /// </summary>
        int averageTime;

        void Start()
        {
            // Inside a path station the questions come from the station, so there is no analytics
            // call and no server request.
            if (StationTask._instance)
            {
                ParseTasks(StationTask._instance.GetTask());
                if (StatsBar.instance)
                    StatsBar.instance.ShowStatsBar();
            }
            else
            {
                AnalyticsSingleton._instance.SendGamePlayed("FallingBalls");
                StartCoroutine(GetTasksFromServer());

                if (StatsBar.instance)
                    StatsBar.instance.ShowStatsBar();
            }
        }

        /// <summary>
        /// Posts a notice that this game was played, tagged "path" or "game" by whether a station
        /// is active; a failure only logs and triggers a connection check.
        /// </summary>
        IEnumerator SendPlayedGame()
        {
            WWWForm f = new WWWForm();
            f.AddField("game", "falling-balls");
            f.AddField("id_child", ChildData.childId);

            if (StationTask._instance)
                f.AddField("type", "path");
            else
                f.AddField("type", "game");

            Dictionary<string, string> headers = f.headers;
            headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
            headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

            byte[] rawData = f.data;

            WWW testWWW = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, rawData, headers);
            yield return testWWW;
            Debug.Log(testWWW.text);

            if (testWWW.error == null && !string.IsNullOrEmpty(testWWW.text))
            {
                Debug.Log("success");
            }
            else
            {
                Debug.Log("[FallingBlocksLogic] ERROR" + testWWW.error);
                CheckConnection.instance.CheckInternetConnection();
            }
        }

        /// <summary>
        /// Requests this task's questions. A good reply is cached under a key built from the task
        /// id and then parsed; a failed request parses the last cached copy stored under that same
        /// key.
        /// </summary>
        IEnumerator GetTasksFromServer()
        {
            WWWForm f = new WWWForm();
            f.AddField("method", "get");
            f.AddField("game", "falling-balls");
            f.AddField("id", GameSceneLogic.task_id);
            f.AddField("id_child", ChildData.childId);
            if (UserData.email == null)
            {
                f.AddField("email", "test1@example.com");
            }
            else
            {
                f.AddField("email", UserData.email);
            }

            Dictionary<string, string> headers = f.headers;
            headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
            headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

            byte[] rawData = f.data;

            WWW testWWW = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
            yield return testWWW;
            Debug.Log(testWWW.text);

            if (testWWW.error == null && !string.IsNullOrEmpty(testWWW.text))
            {
                //save tasks into device local memory
                SingleGameTasksHolder._instance.SaveData("Tasksfalling-balls_" + GameSceneLogic.task_id, testWWW.text);

                ParseTasks(testWWW.text);
            }
            else
            {
                Debug.Log("[FallingBlocksLogic] ERROR loading falling balls tasks: " + testWWW.error);
                CheckConnection.instance.CheckInternetConnection();
                ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasksfalling-balls_" + GameSceneLogic.task_id));
            }

        }

        /// <summary>
        /// Closes the loading window first, so it goes away even when the reply reports failure. A
        /// reply with success false stops here and builds no examples; the "user blocked" message
        /// also shows a popup.
        /// </summary>
        void ParseTasks(string wwwText)
        {
            uiScript.CloseLoadingWindow();
            
            Debug.Log(wwwText);
            FallingBallsTasks fbt = JsonUtility.FromJson<FallingBallsTasks>(wwwText);
            if (!fbt.success)
            {
                if (fbt.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }

                Debug.Log("[FallingBlocksLogic] receiving task not success");
                return;
            }

            averageTime = fbt.averageTime;
            TaskScoreLogic._instance.clueUsedPercentageDrop = fbt.percent; //% if clue is used

            PopulateTasks(fbt.questions);
        }

        /// <summary>
        /// Each question is split at '=', so "3 + 4 = 7" gives example "3 + 4 " and solution " 7";
        /// every question must contain '='.
        /// </summary>
        void PopulateTasks(string[] tasks)
        {
            mExamples = new List<MathExample>();
            foreach (string t in tasks)
            {
                string[] taskSplits = t.Split('=');

                MathExample mEx = new MathExample();
                // A '+' anywhere on the left side marks an addition example, the only kind that
                // shows counted balls.
                mEx.additionTask = taskSplits[0].Contains("+");
                mEx.example = taskSplits[0];
                mEx.solution = taskSplits[1];
                SetNewColors(mEx);
                mExamples.Add(mEx);
            }

            // Progress slots must exist before the first one is marked current.
            ProgressBar._instance.SpawnTasks(tasks.Length);

            curExNo = 0;
            ProgressBar._instance.SetCurrentTaskBall(false, logicScript.usedClue, curExNo);
            SpawnExamples();
            uiScript.MonsterAnimation();

            MathExample currentMExample = mExamples[curExNo];
            // SpawnExamples has already started the timer; the slots for example 0 are built here,
            // and the clue button starts disabled.
            SetSolutionBlock(currentMExample);

            this.logicScript.SetClueButton(false);
        }

        /// <summary>
        /// Draws three pairwise different palette indices, redrawing on any clash; colors[0] and
        /// colors[2] paint the two operands' counted balls.
        /// </summary>
        void SetNewColors(MathExample mEx)
        {
            int colorIndex0 = Random.Range(0, colors.Length);
            Color color0 = colors[colorIndex0];

            int colorIndex1 = Random.Range(0, colors.Length);
            while (colorIndex1 == colorIndex0)
            {
                colorIndex1 = Random.Range(0, colors.Length);
            }
            Color color1 = colors[colorIndex1];

            int colorIndex2 = Random.Range(0, colors.Length);
            while (colorIndex2 == colorIndex1 || colorIndex2 == colorIndex0)
            {
                colorIndex2 = Random.Range(0, colors.Length);
            }
            Color color2 = colors[colorIndex2];

            mEx.colors = new Color[] { color0, color1, color2 };
        }

        /// <summary>
        /// Creates falling balls for every example and passes its index j, but creates counted
        /// balls only for example 0; later examples get theirs through RespawnDownBalls.
        /// </summary>
        void SpawnExamples()
        {
            int j = 0;
            allBalls = new List<FallingBall>();
            foreach (MathExample mEx in mExamples)
            {
                uiScript.SpawnFallingBalls(mEx, j);

                if (j == 0)
                    SpawnDownBalls(mEx);
                j++;
            }

            StartTask();
        }

        //KADA SE NETACNO ODGOVORI, RESETUJU SE KUGLICE
        public void RespawnDownBalls(bool wrongAnswer)
        {
            if (wrongAnswer)
            {
                uiScript.WrongAnswer();
            }

            // Clears and re-drops the current example's counted balls, then enables the clue
            // button; DropNextEx calls this and disables the button afterwards, so that order must
            // stay.
            ClearBoxes();

            MathExample mEx = mExamples[curExNo];
            SpawnDownBalls(mEx);

            this.logicScript.SetClueButton(true);
        }

        // SPAWN DOLE - LEVO KUGLICE
        void SpawnDownBalls(MathExample mEx)
        {
            // The panel shows only for addition examples and is hidden again when the solution is
            // above 20.
            downPanel.SetActive(mEx.additionTask);
            if (!mEx.additionTask)
                return;

            int firstStartNumber = 0;
            // int.TryParse accepts the leading space left by the '=' split, so " 7" gives 7; an
            // unparsable solution leaves 0 and the panel stays visible.
            int.TryParse(mEx.solution, out firstStartNumber);
            if (firstStartNumber > 20)
            {
                downPanel.SetActive(false);
            }


            // "3 + 4 " splits into "3", "+", "4" and an empty part; part 0 fills boxes 0 to 2 with
            // color 0, then part 2 fills boxes 3 to 6 with color 2, so each box gets at most one
            // ball.
            string[] tasks = mEx.example.Split(' ');
            int taskPartIndex = 0;
            int startBoxIndex = 0;
            foreach (string s in tasks)
            {
                int num = 0;
                int.TryParse(s, out num);

                if (taskPartIndex == 0)
                {
                    SpawnDownBall(startBoxIndex, num, s, mEx.colors[taskPartIndex]);
                    startBoxIndex += num;
                }
                else if (taskPartIndex == 2)
                {
                    SpawnDownBall(startBoxIndex, num, s, mEx.colors[taskPartIndex]);
                }

                taskPartIndex++;
            }
        }

        //kreiranje kuglice
        void SpawnDownBall(int startBoxIndex, int ballsNumber, string ballType, Color colorBall)
        {
            for (int i = 0; i < ballsNumber; i++)
            {
                // Balls past the last box are not created, so totals above downBoxes.Count are cut
                // off.
                if (startBoxIndex + i >= downBoxes.Count)
                    return;

                GameObject newBall = Instantiate(downBallPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                newBall.transform.SetParent(downBoxes[startBoxIndex + i]);
                newBall.GetComponent<RectTransform>().localScale = Vector3.one;
                // Each ball starts 190 units above its box and bounces down to the box center over
                // 0.6 seconds.
                newBall.GetComponent<RectTransform>().localPosition = new Vector3(0, 190, 0);
                newBall.GetComponent<RectTransform>().DOLocalMoveY(0, 0.6f).SetEase(Ease.OutBounce);

                newBall.GetComponent<DownBall>().SetBallColor(colorBall);
            }
        }

        void ClearBoxes()
        {
            foreach (RectTransform box in downBoxes)
            {
                // Child 0 of each box stays; child 1 is the ball added by SpawnDownBall, and only
                // that one is destroyed.
                if (box.childCount > 1)
                {
                    Destroy(box.GetChild(1).gameObject);
                }
            }
        }

        //POMERA PRIMER PADAJUCE KUGLE
        public void DropNextEx()
        {
            //DESTROY CURRENT EX
            foreach (FallingBall fb in allBalls)
            {
                // Balls of the solved example lose their collider before their timed destroy, and
                // the next example's balls move to layer 8.
                if (fb.exNo == curExNo)
                {
                    fb.GetComponent<BoxCollider2D>().enabled = false;
                    fb.DestroyInTime();
                }
                else if (fb.exNo == curExNo + 1)
                {
                    fb.gameObject.layer = 8;
                }
            }

            // The score is saved while curExNo still points at the solved example and before the
            // timer restarts.
            SaveTaskToScore();
            curExNo++;

            //PRVI ZADATAK JE URADJEN- SALJEMO ODABRANU IGRU
            if (curExNo == 1)
            {
                // curExNo equals 1 only right after the first solve, so this notice goes out once
                // per round.
                StartCoroutine(SendPlayedGame());
            }


            // Past the last example, its star is shown; the result then goes to the station as a
            // completion time or, in standalone play, to the server as a star count.
            if (curExNo >= mExamples.Count)
            {//finished

                ProgressBar._instance.StarCurrentTaskBall(logicScript.usedClue, curExNo);

                if (StationTask._instance)
                    StationTask._instance.TaskFinished(0, TaskScoreLogic._instance.GetTimeOfComplection());
                else
                    StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));

                uiScript.ShowFinal();
            }
            else
            {
                // Otherwise the next example is prepared: progress ball, counted balls, old slots
                // cleared and new ones built, timer restarted, and the clue button turned off
                // last.
                ProgressBar._instance.SetCurrentTaskBall(true, logicScript.usedClue, curExNo);
                RespawnDownBalls(false);
                uiScript.MonsterAnimation();
                ClearSolutionBlocks();
                MathExample mEx = mExamples[curExNo];
                SetSolutionBlock(mEx);
                StartTask();

                this.logicScript.SetClueButton(false);
            }
        }

        //instantate broj resenja u prazna polja
        //SOLUTION
        void SetSolutionBlock(MathExample mEx)
        {
            // Relies on the solution starting with a space, so part 1 of " 12" is "12"; one slot
            // is made per digit, here "1" and "2".
            string[] solutionSplits = mEx.solution.Split(' ');

            char[] tmp = solutionSplits[1].ToCharArray();
            foreach (char c in tmp)
            {
                GameObject newSolutionNumber = Instantiate(solutionNumberPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                newSolutionNumber.transform.SetParent(solutionBlock);
                newSolutionNumber.GetComponent<RectTransform>().localScale = Vector3.one;
                newSolutionNumber.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                newSolutionNumber.GetComponent<SolutionNumber>().SetNumber(c.ToString());
            }
        }

        public void ClearSolutionBlocks()
        {
            // Destroy takes effect at the end of the frame, so children keep their indexes while
            // the loop runs over the count read first; slots built in the same frame sit beside
            // the old ones until then.
            int childs = solutionBlock.childCount;
            for (int i = 0; i < childs; i++)
            {
                Destroy(solutionBlock.GetChild(i).gameObject);
            }
        }

        public void CheckAnswer()
        {
            // Slots are found across the whole scene, so only the current example's slots may
            // exist when this runs.
            SolutionNumber[] slotArray = FindObjectsOfType<SolutionNumber>();

            bool allSolved = true;
            foreach (SolutionNumber slot in slotArray)
            {
                if (slot.solved == false)
                {
                    allSolved = false;
                }
            }
            Debug.Log("allsolved: " + allSolved);

            // Nothing is judged until every slot holds a dropped number.
            if (!allSolved)
                return;

            bool correctAnswer = true;
            foreach (SolutionNumber slot in slotArray)
            {
                if (slot.RightAnswer() == false)
                {
                    correctAnswer = false;
                }
            }
            Debug.Log("correctAnswer: " + correctAnswer);

            if (correctAnswer)
            {
                // Invoke calls by method name, so renaming RightAnswerLogic or WrongAnswerLogic
                // breaks the delayed call; the half second passes before any sound or reset.
                Invoke("RightAnswerLogic", 0.5f);
            }
            else
            {
                Invoke("WrongAnswerLogic", 0.5f);
            }
        }

        void RightAnswerLogic()
        {
            SoundManager.instance.PlayCorrect();
            Debug.Log("RightAnswer!");
            uiScript.ReceiveStar();
            DropNextEx();
        }

        void WrongAnswerLogic()
        {
            // The last example plays a different mistake sound.
            if (curExNo < mExamples.Count - 1)
            {
                SoundManager.instance.PlayMistake();
            }
            else
            {
                SoundManager.instance.PlayMistakeFinal();
            }

            // A wrong answer counts an attempt, rebuilds empty slots for the same example and
            // re-drops its counted balls.
            numberOfAttempts++;
            ClearSolutionBlocks();
            MathExample mEx = mExamples[curExNo];
            SetSolutionBlock(mEx);
            RespawnDownBalls(true);
        }

        void StartTask()
        {
            // Runs once per example, so attempts and time are measured per example.
            numberOfAttempts = 0;
            TimerSingle.Instance.StartTimer();
        }

        void SaveTaskToScore()
        {
            numberOfAttempts++;
            // The total example count is sent with every solved example, along with attempts,
            // elapsed time, clue use and averageTime.
            TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), this.logicScript.usedClue, averageTime, mExamples.Count);
        }

        /// <summary>
        /// Posts the star total to the same endpoint as the question request, using method "set"; a
        /// failure only logs and checks the connection, with no retry.
        /// </summary>
        IEnumerator ISendStars(int stars)
        {
            WWWForm f = new WWWForm();
            f.AddField("method", "set");
            f.AddField("game", "falling-balls");
            f.AddField("id", GameSceneLogic.task_id);
            f.AddField("id_child", ChildData.childId);
            f.AddField("stars", stars);
            if (UserData.email != null)
            {
                f.AddField("email", UserData.email);
            }
            else
            {
                f.AddField("email", "test1@example.com");
            }

            Dictionary<string, string> headers = f.headers;
            headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
            headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

            byte[] rawData = f.data;

            WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
            yield return www;
            
            if (www.error != null || string.IsNullOrEmpty(www.text))
            {
                Debug.Log("[MathPuzzle] www error" + www.error);
                CheckConnection.instance.CheckInternetConnection();
            }
        }
    }


    /// <summary>
    /// One question split at '=': example is the left side, solution is the right side with its
    /// leading space, and colors holds the three colors from SetNewColors.
    /// </summary>
    public class MathExample
    {
        public string solution;
        public string example;
        public bool additionTask; //da li je zadatak na sabiranje ili oduzimanje
        public Color[] colors;
    }
}
