/*
 * Runs one number-tracing session. It loads a question list from the active station task or by
 * posting to the server's levels endpoint, then works through the questions one at a time.
 * ParseTasks turns the JSON into gameData and, on success, sizes the progress bar and calls
 * SetTask. SetTask shows the number in letterHandler, adjusts the guide lines, drops counting
 * balls and starts the timer. NextShape is called when a number is traced; StartNextShape scores
 * it after a short pause and then either sets up the next index or ends the session. Hint flags
 * and the attempt counter are shared by the hint methods and scoring, and are reset for each
 * question.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using FallingBalls;
using System.Collections.Generic;


public class NumberTraceLogic : MonoBehaviour
{
	/// <summary>
	/// Static handle set in OnEnable and cleared in OnDestroy, so other scripts reach the live
	/// session; the most recently enabled instance wins.
	/// </summary>
	public static NumberTraceLogic instance = null;
	public Image hintImg;
	/// <summary>
	/// Set by ActivateHint and cleared by DeactivateHint; ShowHint and HideHint do nothing while it
	/// is false.
	/// </summary>
	bool isHintReady = false;
	/// <summary>
	/// True once ShowHint has run for the current question; SetTask resets it, and it is passed to
	/// scoring and the progress bar.
	/// </summary>
	bool hintUsed = false;

	//------DOTS GAME VARIABLES
	public ABCTraceData gameData;
	/// <summary>
	/// Index into gameData.questions of the question on screen; only StartNextShape advances it.
	/// </summary>
	public int indexOfQuestion = 0;
	public Animator popUpAnim;
	/// <summary>
	/// Counts ActivateHint calls for the current question plus one added when it is scored, so a
	/// question solved without any hint activation records 1.
	/// </summary>
	int numberOfAttempts = 0;
	public GameObject canvasUI;
	//---------

	//-------DOWN PANEL
	public GameObject downPanel;
	public GameObject downBallPrefab;
	//downboxes we show where the balls are positioned
	public List<RectTransform> downBoxes;
	/// <summary>
	/// One color is picked at random per question and used for every ball of that question.
	/// </summary>
	public Color[] colors;
	public LetterHandler letterHandler;

	public RectTransform lineUp;
	public RectTransform lineCenter;
	public RectTransform lineDown;

	/// <summary>
	/// Copied from the server data in ParseTasks and passed unchanged to TaskScoreLogic with each
	/// scored question.
	/// </summary>
	int averageTime = 0;

	// Use this for initialization
	void OnEnable()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Inside a station the questions come straight from StationTask, with no analytics call and no
	/// download. Otherwise the game is reported and the config is fetched asynchronously, so
	/// gameData only exists after that request completes.
	/// </summary>
	void Start()
	{
		//If for typePuzzle, from station else from app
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
			//pass game name
			if(AnalyticsSingleton._instance != null)
			{
				AnalyticsSingleton._instance.SendGamePlayed("NumberTrace");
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
	/// Posts a "played" record; StartNextShape starts it once, when the first question is finished.
	/// The type field tells the server whether play came from a station path or from free play. The
	/// result is only logged, and a failure triggers a connection check.
	/// </summary>
	IEnumerator SendPlayedGame()
	{
		WWWForm form = new WWWForm();
		form.AddField("game", "123-trace");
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
		// Two server-defined header pairs are added to the form's own headers before the request
		// is built.
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, rawData, headers);
		yield return www;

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
		// Requests this task's question list by task_id. On success the raw response is cached
		// under a key built from the task id and then parsed. On an error or empty text the cached
		// copy is parsed instead, but only when a CheckConnection instance exists.
		WWWForm form = new WWWForm();
		form.AddField("method", "get");
		form.AddField("game", "123-trace");
		form.AddField("id", GameSceneLogic.task_id.ToString());
		form.AddField("id_child", ChildData.childId);
		if(UserData.email != null)
		{
			form.AddField("email", UserData.email);
		}
		else
		{
			form.AddField("email", "player@mail.example");
		}
		form.AddField("game", "123-trace");

		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, rawData, headers);
		yield return www;

		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[NumberTraceLogic] www error" + www.error);

			//show com alert pop up
			if(CheckConnection.instance != null)
			{
				CheckConnection.instance.CheckInternetConnection();

				ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasks123-trace_" + GameSceneLogic.task_id.ToString()));
			}
		}
		else
		{
			SingleGameTasksHolder._instance.SaveData("Tasks123-trace_" + GameSceneLogic.task_id.ToString(), www.text);
			ParseTasks(www.text);
		}
	}

	/// <summary>
	/// Hides the loading overlay first, so it clears even when parsing fails. A null result or
	/// success set to false stops here with no question set up. A "user blocked" message also shows
	/// a server alert.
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
            if(gameData != null && gameData.message == "user blocked")
            {
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
            }
            Debug.Log("[NumberTraceLogic] not success");
			return;
		}
		Debug.Log("[NumberTraceLogic] success");

		averageTime = gameData.averageTime;
		// The percent value goes to the score logic as the drop applied when a clue is used.
		TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;

		// The progress bar gets one ball per question before the first question is shown.
		ProgressBar._instance.SpawnTasks(gameData.questions.Length);
		SetTask();

	}

	/// <summary>
	/// Rebuilds the screen for questions[indexOfQuestion]. textChar must parse as an integer,
	/// because it drives both the panel visibility and the ball count.
	/// </summary>
	void SetTask()
	{
		ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);

		hintUsed = false;
		
		//show down panel
		Debug.Log(gameData.questions);
		// Counting balls are shown only for numbers up to 20. For example, "7" keeps the panel on
		// and "25" hides it.
		if (int.Parse(gameData.questions[indexOfQuestion].textChar) > 20)
		{
			downPanel.SetActive(false);
		}
		else
		{
			downPanel.SetActive(true);
		}

		//------ADJUST LINES
		if (lineUp != null)
		{
			// Two-character text gets the wider set of line widths; text of any other length gets
			// the narrower set.
			if (gameData.questions[indexOfQuestion].textChar.Length == 2)
			{
				lineUp.sizeDelta = new Vector2(1318, lineDown.sizeDelta.y);
				lineCenter.sizeDelta = new Vector2(13181, lineCenter.sizeDelta.y);
				lineDown.sizeDelta = new Vector2(1318, lineDown.sizeDelta.y);
			}
			else
			{
				lineUp.sizeDelta = new Vector2(865, lineDown.sizeDelta.y);
				lineCenter.sizeDelta = new Vector2(8576, lineCenter.sizeDelta.y);
				lineDown.sizeDelta = new Vector2(865, lineDown.sizeDelta.y);
			}

		}

		
		letterHandler.SetNumber(gameData.questions[indexOfQuestion].textChar);
		// Balls are rebuilt before StartTask resets the attempt counter and the timer for this
		// question.
		RespawnDownBalls();
		StartTask();
	}

	public void NextShape()
	{
		StartCoroutine(StartNextShape());
	}

	/// <summary>
	/// The index is incremented before the wait, so the check below compares the next index with
	/// the count. For example, with 3 questions, finishing the third makes it 3 and ends the
	/// session.
	/// </summary>
	IEnumerator StartNextShape()
	{
		indexOfQuestion++;
		if (indexOfQuestion == 1)
		{
			StartCoroutine(SendPlayedGame());
		}

		yield return new WaitForSeconds(1f);
		SaveTaskToScore();

		//play sound
		SoundManager.instance.PlayCorrect();

		if (indexOfQuestion < gameData.questions.Length)
		{
			// Marks the progress ball for the new index, passing whether a hint was used on the
			// finished question, then sets up the next question.
			ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);
			SetTask();
		}
		else
		{ 
			// After the last question the UI canvas is hidden. Station play reports completion to
			// StationTask; free play sends the star count, hides the number text and triggers the
			// final popup.
			canvasUI.SetActive(false);
			ProgressBar._instance.StarCurrentTaskBall(hintUsed, indexOfQuestion);
			if (StationTask._instance)
			{
				StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
			}
			else
			{
				StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));

				if (letterHandler != null)
				{
					letterHandler.DisableText();
				}

				popUpAnim.SetTrigger("final");
				
			}

		}
	}

	/// <summary>
	/// Hint use counts only while a hint is ready; hintUsed stays true until the next SetTask.
	/// </summary>
	public void ShowHint()
	{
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
	/// Each call counts as an attempt and fades the hint button to red over one second;
	/// DeactivateHint fades it back to the resting color.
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
		hintImg.DOColor(new Color32(163, 204, 43, 255), 1);
	}

	void StartTask()
	{
		numberOfAttempts = 0;
		TimerSingle.Instance.StartTimer();
	}

	/// <summary>
	/// Adds the final attempt and hands the attempts, timer reading, hint flag, average time and
	/// question count to TaskScoreLogic.
	/// </summary>
	void SaveTaskToScore()
	{
		numberOfAttempts++;

		TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);
	}

	/// <summary>
	/// Inside a station the task is reported finished and the requested scene is not loaded.
	/// Otherwise the previous game name is recorded, then the scene loads with a fade when
	/// GenericLoading exists.
	/// </summary>
	public void ChangeScene(string scene)
	{ 

		if (StationTask._instance)
		{
			StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
		}
		else
		{
			GameSceneLogic.previous_game_name = "123Trace";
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
	//-----FALLING BALLS
	//Clear previously placed balls
	void ClearBoxes()
	{
		// The first child of each box is kept; only the child at index 1, the ball placed for the
		// previous question, is destroyed.
		foreach (RectTransform box in downBoxes)
		{
			if (box.childCount > 1)
			{
				Destroy(box.GetChild(1).gameObject);
			}
		}
	}

	public void RespawnDownBalls()
	{
		ClearBoxes();
		SpawnDownBalls(int.Parse(gameData.questions[indexOfQuestion].textChar));
	}


	/// <summary>
	/// Every ball starts from box 0 and shares one randomly chosen color.
	/// </summary>
	void SpawnDownBalls(int mEx)
	{
		int startIndex = 0;
		SpawnDownBall(startIndex, mEx, colors[UnityEngine.Random.Range(0, colors.Length)]);
	}

	/// <summary>
	/// Places one ball per box starting at startBoxIndex and stops once the boxes run out. For
	/// example, 15 balls with 10 boxes fills all 10 and spawns no more.
	/// </summary>
	void SpawnDownBall(int startBoxIndex, int ballsNumber, Color colorBall)
	{
		for (int i = 0; i < ballsNumber; i++)
		{
			//check if downboxex has index
			if (startBoxIndex + i >= downBoxes.Count)
			{
				return;
			}
			GameObject downBall = Instantiate(downBallPrefab, Vector3.zero, Quaternion.identity);
			downBall.transform.SetParent(downBoxes[startBoxIndex + i]);
			downBall.GetComponent<RectTransform>().localScale = Vector3.one;
			// Each ball starts 190 units above its box's center and bounces down to it over 0.6
			// seconds.
			downBall.GetComponent<RectTransform>().localPosition = new Vector3(0, 190, 0);

			downBall.GetComponent<RectTransform>().DOLocalMoveY(0, 0.6f).SetEase(Ease.OutBounce);
			downBall.GetComponent<DownBall>().SetBallColor(colorBall);
		}
	}


	//----------

	IEnumerator ISendStars(int stars)
	{
		// Sends the final star count for free play to the same levels endpoint as the download,
		// using method "set". The response is logged, and a failure only triggers a connection
		// check.
		WWWForm form = new WWWForm();
		form.AddField("method", "set");
		form.AddField("game", "123-trace");
		form.AddField("id", GameSceneLogic.task_id.ToString());
		form.AddField("id_child", ChildData.childId);
		
		form.AddField("stars", stars);
		if(UserData.email != null)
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
