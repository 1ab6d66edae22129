/*
 * Runs a counting game. In a station, questions come from StationTask. Otherwise they come from a
 * server config that is cached locally and reused when the download fails. For each question,
 * PrepareTask clears the old cards and blocks, reads the answers, loads an optional block image,
 * spawns four cards (the correct one in a random slot) and correctAnswer blocks, then starts the
 * timer. Cards call CheckAnswer. A wrong pick counts an attempt and arms the hint; a right pick
 * records the score, then either prepares the next question or finishes the game. Blocks call
 * GetCountingNumber to label themselves in click order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

using System.IO;

public class DinoCounting_Logic : MonoBehaviour {

	/// <summary>
	/// Set in OnEnable. Cards and blocks reach this object through it, so the most recently enabled
	/// instance receives their calls.
	/// </summary>
	public static DinoCounting_Logic instance;

	List<int> wrongAnswer = new List<int>();
	public GameObject card_prefab;
	public GameObject block_prefab;
	public RectTransform blockHolder_oneRow;
	public RectTransform blockHolder_twoRows;
	public RectTransform cardHolder;
	public Animator popUpAnim;
	/// <summary>
	/// Running label for clicked blocks; reset to zero for each question.
	/// </summary>
	int countingNumber;
	int indexOfQuestion;

	bool hintUsed = false;
	int averageTime = 0;
	/// <summary>
	/// Incremented by ActivateHint for each wrong pick and by SaveTaskToScore for the correct one,
	/// so a first-try answer records 1.
	/// </summary>
	int numberOfAttempts = 0;
	
	int correctAnswer;
    Sprite valueBlock_sprite;
	CardCtrl correctCard;
	GameObject[] cards;
	GameObject[] blocks;
	public Image hintImg;
	bool isHintReady;

    DinoData gameData;

	void OnEnable()
	{
		instance = this;
	}
	void Start()
	{
        // In a station the task text is parsed at once. Otherwise the play is logged to analytics
        // and the config is downloaded first.
        if(StationTask._instance)
        {
            ParseTasks(StationTask._instance.GetTask());
			if(StatsBar.instance)
			{
				StatsBar.instance.ShowStatsBar();
			}
        }
        else
        {
            AnalyticsSingleton._instance.SendGamePlayed("DinoCounting");
            StartCoroutine(IDownloadConfig());
            if(StatsBar.instance)
            {
                StatsBar.instance.ShowStatsBar();
            }
        }
	}

	IEnumerator SendPlayedGame ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("game", "math-count");
		form.AddField ("id_child", ChildData.childId);
		// The server is told whether the game was played inside a station path or on its own.
		if (StationTask._instance) {
			form.AddField ("type", "path");
		} else {
			form.AddField ("type", "game");
		}

		Dictionary<string, string> header = form.headers;
		header.Add (ServerData.Instance.key1, ServerData.Instance.value1);
		header.Add (ServerData.Instance.key2, ServerData.Instance.value2);

		WWW www = new WWW (ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, form.data, header);
		yield return www;

		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log ("[DinoCounting] www error" + www.error);
			CheckConnection.instance.CheckInternetConnection ();
		} else {
			Debug.Log ("success");
		}
	}

	IEnumerator IDownloadConfig()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("method", "get");
		form.AddField ("game", "math-count");
		form.AddField ("id", GameSceneLogic.task_id.ToString ());
		form.AddField ("id_child", ChildData.childId);
		if (UserData.email != null) {
			form.AddField ("email", UserData.email);
		} else {
			form.AddField ("email", "tester@example.com");
		}

		Dictionary<string, string> header = form.headers;
		header.Add (ServerData.Instance.key1, ServerData.Instance.value1);
		header.Add (ServerData.Instance.key2, ServerData.Instance.value2);

		WWW www = new WWW (ServerData.Instance.serverURL + ServerData.Instance.gameLevels, form.data, header);
		yield return www;

		// On failure it parses the copy saved for this task id instead. On success it saves the
		// reply under the same key before parsing it.
		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log("[DinoCounting] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();

            ParseTasks(SingleGameTasksHolder._instance.LoadData("Tasksmath-count_" + GameSceneLogic.task_id.ToString()));
		} else {
            SingleGameTasksHolder._instance.SaveData("Tasksmath-count_" + GameSceneLogic.task_id.ToString(), www.text);
			
			ParseTasks (www.text);
		}

	}


    private void ParseTasks(string wwwText)
    {
		if(GenericLoading._instance)
		{
			GenericLoading._instance.ShowLoading(false);
		}
        // A failed parse or success == false stops here with no questions spawned. Only the "user
        // blocked" message shows a popup.
        gameData = JsonUtility.FromJson<DinoData>(wwwText);

		if (gameData == null || gameData.success == false) {
            if (gameData != null && gameData.message == "user blocked")
            {
                AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
            }
			Debug.Log ("[DinoCounting] not success");
			return;
		}

		Debug.Log ("[DinoCounting] success");
		// The server supplies the reference time and percentage used in scoring, and the question
		// count sets how many progress balls are shown.
		averageTime = gameData.averageTime;
        TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;
        ProgressBar._instance.SpawnTasks(gameData.questions.Length);

        StartCoroutine(PrepareTask());
	}

	IEnumerator PrepareTask ()
	{
		ClearData();
        if(indexOfQuestion < gameData.questions.Length)
            correctAnswer = int.Parse(gameData.questions[indexOfQuestion].correct_answer);
		for (int i=0; i < gameData.questions[indexOfQuestion].wrong_answer.Length;i++)
        {
            // Answers arrive as strings. A non-numeric value makes int.Parse throw
            // FormatException.
            wrongAnswer.Add(int.Parse(gameData.questions[indexOfQuestion].wrong_answer[i]));
        }

		if (!string.IsNullOrEmpty(gameData.questions[indexOfQuestion].image))
		{
			// Spaces are escaped for the URL, and the escaped form is also what is passed to the
			// image cache.
			gameData.questions[indexOfQuestion].image = gameData.questions[indexOfQuestion].image.Replace(" ", "%20");
            string cachedImage_filePath = Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(gameData.questions[indexOfQuestion].image);
			// Starts as a 4×4 texture that LoadImageIntoTexture resizes to the downloaded image.
			// On a download error, this small texture still becomes the sprite.
			Texture2D imageTexture = new Texture2D(4, 4, TextureFormat.DXT1, false); // Create a texture in DXT1 format
            WWW www;
                www = new WWW(gameData.questions[indexOfQuestion].image);

			yield return www;

            if (www.error == null)
			{
				www.LoadImageIntoTexture(imageTexture);
				CachedImages.Instance.SaveTextureToFile(imageTexture, gameData.questions[indexOfQuestion].image);
				// Once the image is copied into imageTexture, the download's own texture and
				// handle are released and unused assets are unloaded.
				DestroyImmediate(www.texture);
				www.Dispose();
				Resources.UnloadUnusedAssets();
			}
			else
			{
				Debug.Log("[DinoCounting] www error" + www.error);
                CheckConnection.instance.CheckInternetConnection();
			}
            

            // If a question has no image, valueBlock_sprite keeps the previous question's sprite,
            // or null for the first question.
            valueBlock_sprite = Sprite.Create(imageTexture, new Rect(0f, 0f, imageTexture.width, imageTexture.height), new Vector2(0.5f, 0.5f), 100f);

		}

        ProgressBar._instance.SetCurrentTaskBall(false,false, indexOfQuestion);

		SpawnCards();

		SpawnBlocks();

		StartTask ();
	}

	void StartTask ()
	{
		numberOfAttempts = 0;
		Debug.Log("StartTask.numberOfAttempts: " + numberOfAttempts);
		TimerSingle.Instance.StartTimer ();
	}

    void CorrectAnswer ()
	{
		// The index advances before scoring, so it becomes 1 on the first correct answer and the
		// played-game report goes out once per run.
		indexOfQuestion++;
		if(indexOfQuestion == 1)
		{
			StartCoroutine(SendPlayedGame());
		}
        SaveTaskToScore();


        // With 5 questions, correct answers at indexes 0 to 3 prepare the next question; the fifth
        // raises the index to 5 and ends the game.
        if (indexOfQuestion < gameData.questions.Length)
        {
			ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);

            StartCoroutine(PrepareTask());
		} else
        {
			ProgressBar._instance.StarCurrentTaskBall(hintUsed, indexOfQuestion);
			if(StationTask._instance)
			{
				StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
			}
			else
			{
            StartCoroutine(ISendStars(TaskScoreLogic._instance.GetStars()));
			}

    		popUpAnim.SetTrigger ("final");
        }
	}

	void SaveTaskToScore()
	{
        numberOfAttempts++;
        // Stops the timer and hands attempts, elapsed time, hint use and the server's averageTime
        // to the score logic.
        TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);


    }

	void ClearData ()
	{
		countingNumber = 0;
		// A fresh list for each question. SpawnCards removes entries from it as it uses them.
		wrongAnswer = new List<int> ();
		hintUsed = false;

		if (cards != null) {
			for (int i = 0; i < cards.Length; i++) {
				Destroy (cards [i].gameObject);
			}
		}

		if (blocks != null) {
			for (int i = 0; i < blocks.Length; i++) {
				Destroy (blocks [i].gameObject);
			}
		}
	}

	void SpawnCards ()
	{

		// The integer Random.Range excludes its upper bound, so the slot is 0 to 3.
		int pos_correctAnswer = UnityEngine.Random.Range(0, 4);

        cards = new GameObject[4];
        
		for (int i = 0; i < 4; i++) {
            GameObject obj = Instantiate(card_prefab, cardHolder);
            
            cards[i] = obj;
            if(i != pos_correctAnswer)
            {
                int wrong = 0;
                // Each wrong card takes a random unused wrong answer and removes it, so the three
                // wrong cards differ. This requires at least three wrong answers.
                int wrongIndex = UnityEngine.Random.Range(0, wrongAnswer.Count);
                wrong = wrongAnswer[wrongIndex];
                wrongAnswer.RemoveAt(wrongIndex);
                obj.GetComponent<CardCtrl>().SetCardData(wrong);
            }
            else
            {
                obj.GetComponent<CardCtrl>().SetCardData(correctAnswer);
                correctCard = obj.GetComponent<CardCtrl>();
            }
            
		}
	}

	void SpawnBlocks ()
	{
		blocks = new GameObject[correctAnswer];

		for (int i = 0; i < correctAnswer; i++)
        {
            // Up to 10 blocks go in the one-row holder; 11 or more use the two-row holder.
            if(correctAnswer <= 10)
			    blocks [i] = Instantiate (block_prefab, blockHolder_oneRow);
            else
                blocks[i] = Instantiate(block_prefab, blockHolder_twoRows);
            blocks[i].GetComponent<ValueBlock>().SetImage(valueBlock_sprite);
		}
	}

	public void CheckAnswer (int value)
	{
		// A wrong pick leaves the cards in place so the player can try again.
		if (correctAnswer == value) {
			DeactivateHint ();
			CorrectAnswer ();
			SoundManager.instance.PlayCorrect ();
		} else {
			ActivateHint ();
			SoundManager.instance.PlayMistakeNoDelay ();
		}
	}

	public int GetCountingNumber ()
	{
		// Increments before returning, so the first block clicked in a question shows 1.
		countingNumber++;
		SoundManager.instance.PlayPutDown ();
		return countingNumber;
	}

	public void ShowHint ()
	{
		// Only acts after a wrong pick in the current question. Setting hintUsed here marks the
		// task as hinted for scoring and the progress ball.
		if (isHintReady) {
			hintUsed = true;
			correctCard.ShowHint ();
		}
	}

	void ActivateHint ()
	{
		numberOfAttempts++;
		isHintReady = true;
		// Fades the hint button's color over one second to show that a hint is available.
		hintImg.DOColor (Color.red, 1f);
	}

	void DeactivateHint ()
	{
		isHintReady = false;
		hintImg.DOColor (new Color32 (104, 183, 61, 255), 1f);
	}

	public void ChangeScene (string scene)
	{
		// In a station this reports the task finished, and the requested scene is not loaded here.
		if(StationTask._instance)
		{
			StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
		}
		else
		{
        GameSceneLogic.previous_game_name = "DinoCounting";
		if(GenericLoading._instance)
		{
			GenericLoading._instance.FadeAndLoad(null, new Color(79f / 255f, 145f / 255f, 244f / 255f), scene);
		}
		else
			SceneManager.LoadScene (scene);
		}
	}
    IEnumerator ISendStars(int stars)
    {

        WWWForm form = new WWWForm();
        // Uses the same endpoint as the config download, with method "set" and the star count.
        form.AddField("method", "set");
        form.AddField("game", "math-count");
        form.AddField("id", GameSceneLogic.task_id.ToString());
        form.AddField("id_child", ChildData.childId);
        form.AddField("stars", stars);
        if (UserData.email != null)
        {
            form.AddField("email", UserData.email);
        }
        else
        {
            form.AddField("email", "tester@example.com");
        }

        Dictionary<string, string> header = form.headers;
        header.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        header.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, form.data, header);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[DinoCounting] www error" + www.error);
            CheckConnection.instance.CheckInternetConnection();
        }
    }
}
