/*
 * Runs a spelling puzzle. The letters of each question's word appear as colored circles, and the
 * player holds the mouse button and passes over them in order. The question JSON comes from
 * StationTask, or otherwise from a server request that falls back to a locally cached copy.
 * StartPuzzle builds each question, and Update turns raycast hits into WordHit calls. A wrong word
 * or an early release resets the letters and enables the hint. After the last question,
 * CorrectAnswer reports to StationTask or sends a star count to the server.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SnowWords_Logic : MonoBehaviour
{
	public GameObject correctWord_prefab;

	public GameObject valueWord_prefab;

	public RectTransform correctWord_holder;

	public Transform valueWord_holder;

	public Transform[] valueWord_positions;

	public Color[] valueWord_colors;

	public GameObject trace_particle;

	public GameObject explosion_particle;

	/// <summary>
	/// This is the trail that follows the pointer, or null when there is none. It is replaced on
	/// every letter hit and destroyed on a reset or a new question.
	/// </summary>
	private Transform trace_particle_temp;

	private bool collideWord;

	private List<GameObject> valueWord_arr;

	private List<GameObject> correctWord_arr;

	/// <summary>
	/// Index of the next slot to fill. It reaches word.Length once every letter has been picked.
	/// </summary>
	private int currentLetter;

	private string word;

	private int indexOfQuestion;

	private bool isDrawing;

	private bool isHintReady;

	private bool hintUsed;

	/// <summary>
	/// StartTask resets this for each question. Every failed attempt in ActivateHint raises it, and
	/// the success in SaveTaskToScore raises it once more, so a first-try answer counts 1.
	/// </summary>
	private int numberOfAttempts;

	public Image hintImg;

	public Image wordImage;

	private SnowWordsData gameData;

	private int averageTime;

	public Animator popUpAnim;

	/// <summary>
	/// Update ignores input until a question is fully built, and again after the last one is
	/// solved.
	/// </summary>
	private bool ready;

	public Text hintText;

	public GameObject song_bt;

	/// <summary>
	/// Cleared by any letter picked out of order. It is checked only once every slot is filled.
	/// </summary>
	private bool isCorrect = true;

	private void Start()
	{
		// Inside a station, the task JSON comes straight from StationTask. Otherwise the play is
		// logged and the config is downloaded.
		if (StationTask._instance)
		{
			CreatePuzzle(StationTask._instance.GetTask());

			if (StatsBar.instance)
			{
				StatsBar.instance.ShowStatsBar();
			}
		}
		else
		{
			AnalyticsSingleton._instance.SendGamePlayed("SnowWords");


			StartCoroutine(IDownloadConfig());

			if (StatsBar.instance)
			{
				StatsBar.instance.ShowStatsBar();
			}

		}
	}

	/// <summary>
	/// Parses the JSON and starts the first question only if parsing worked and success is set.
	/// Otherwise nothing starts and ready stays false, so input stays blocked.
	/// </summary>
	private void CreatePuzzle(string wwwText)
	{
		if (GenericLoading._instance)
		{
			GenericLoading._instance.ShowLoading(false);
		}
		gameData = JsonUtility.FromJson<SnowWordsData>(wwwText);
		indexOfQuestion = 0;
		if (gameData != null && gameData.success)
		{
			Debug.Log("[SnowWords] success");
			averageTime = gameData.averageTime;
			TaskScoreLogic._instance.clueUsedPercentageDrop = gameData.percent;
			// The progress bar gets one ball per question.
			ProgressBar._instance.SpawnTasks(gameData.questions.Length);
			StartCoroutine(StartPuzzle());
		}
	}

	/// <summary>
	/// Sets up the question at indexOfQuestion: the hint state, song button, word label, optional
	/// image, then fresh circles and slots and a restarted timer. ready is set last, so input waits
	/// for the image download.
	/// </summary>
	private IEnumerator StartPuzzle()
	{
		DeactivateHint();
		word = gameData.questions[indexOfQuestion].word;
		hintText.text = gameData.questions[indexOfQuestion].word;
		if (!string.IsNullOrEmpty(gameData.questions[indexOfQuestion].song))
		{
			song_bt.SetActive(true);
		}
		else
		{
			song_bt.SetActive(false);
		}
		if (gameData.questions[indexOfQuestion].show_word == 1)
		{
			hintText.gameObject.SetActive(true);
		}
		else
		{
			hintText.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(gameData.questions[indexOfQuestion].image))
		{
			// Spaces are escaped for the request. The escaped URL is also the name handed to the
			// image cache.
			gameData.questions[indexOfQuestion].image = gameData.questions[indexOfQuestion].image.Replace(" ", "%20");
			string wwwFilePath = Application.persistentDataPath + "/CachedImages/" + Path.GetFileName(gameData.questions[indexOfQuestion].image);
			// LoadImageIntoTexture fills this small texture on success. After a failed download,
			// the sprite is built from it unfilled.
			Texture2D imageTexture = new Texture2D(4, 4, TextureFormat.RGB24, mipChain: false);
			WWW www = new WWW(gameData.questions[indexOfQuestion].image);
			yield return www;
			if (www.error == null)
			{
				www.LoadImageIntoTexture(imageTexture);
				CachedImages.Instance.SaveTextureToFile(imageTexture, gameData.questions[indexOfQuestion].image);
				Object.DestroyImmediate(www.texture);
				www.Dispose();
				Resources.UnloadUnusedAssets();
			}
			else
			{
				Debug.Log("[SnowWords] www error" + www.error);
				CheckConnection.instance.CheckInternetConnection();
			}
			wordImage.sprite = Sprite.Create(imageTexture, new Rect(0f, 0f, imageTexture.width, imageTexture.height), new Vector2(0.5f, 0.5f), 100f);
			wordImage.color = Color.white;
		}
		ProgressBar._instance.SetCurrentTaskBall(false, false, indexOfQuestion);
		currentLetter = 0;
		isCorrect = true;
		// Removes any trail left from the previous question before the new letters appear.
		if (trace_particle_temp)
		{
			trace_particle_temp.GetComponent<SnowWord_Particle>().DestroyParticle();
			trace_particle_temp = null;
		}
		// Both spawn methods create one object per letter of word.
		SpawnValueWords();
		SpawnCorrectWords();
		StartTask();
		hintUsed = false;
		ready = true;
	}

	private IEnumerator SendPlayedGame()
	{
		// Posts a played record tagged "path" inside a station and "game" otherwise. A failure
		// only triggers a connection check.
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("game", "snow-word");
		wWWForm.AddField("id_child", ChildData.childId);
		if (StationTask._instance)
		{
			wWWForm.AddField("type", "path");
		}
		else
		{
			wWWForm.AddField("type", "game");
		}
		// Two header pairs from ServerData are added to the form's own headers.
		Dictionary<string, string> headers = wWWForm.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] data = wWWForm.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.sendGamePlayed, data, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[SnowWords] www error" + www.error);
			CheckConnection.instance.CheckInternetConnection();
		}
		else
		{
			Debug.Log("success");
		}
	}

	private IEnumerator IDownloadConfig()
	{
		// Requests this task's levels. A good reply is saved under a key built from the task id.
		// On an error or empty text, the copy saved under that key is used instead.
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("method", "get");
		wWWForm.AddField("game", "snow-word");
		wWWForm.AddField("id", GameSceneLogic.task_id.ToString());
		wWWForm.AddField("id_child", ChildData.childId);
		if (UserData.email != null)
		{
			wWWForm.AddField("email", UserData.email);
		}
		else
		{
			wWWForm.AddField("email", "test1@example.com");
		}
		Dictionary<string, string> headers = wWWForm.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] data = wWWForm.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, data, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[SnowWords] www error" + www.error);
			CheckConnection.instance.CheckInternetConnection();
			CreatePuzzle(SingleGameTasksHolder._instance.LoadData("Taskssnow-word_" + GameSceneLogic.task_id));
		}
		else
		{
			SingleGameTasksHolder._instance.SaveData("Taskssnow-word_" + GameSceneLogic.task_id, www.text);
			CreatePuzzle(www.text);
		}
	}

	/// <summary>
	/// Replaces the previous slots with one empty slot per letter under correctWord_holder.
	/// </summary>
	private void SpawnCorrectWords()
	{
		if (correctWord_arr != null)
		{
			for (int i = 0; i < correctWord_arr.Count; i++)
			{
				Object.Destroy(correctWord_arr[i].gameObject);
			}
		}
		correctWord_arr = new List<GameObject>();
		for (int j = 0; j < word.Length; j++)
		{
			GameObject item = Object.Instantiate(correctWord_prefab, correctWord_holder);
			correctWord_arr.Add(item);
		}
	}

	/// <summary>
	/// Gives each letter its own color and its own anchor position, both drawn without replacement,
	/// then adds a random offset of up to 0.4 units on x and y.
	/// </summary>
	private void SpawnValueWords()
	{
		List<int> list = new List<int>();
		List<int> list2 = new List<int>();
		if (valueWord_arr != null)
		{
			for (int i = 0; i < valueWord_arr.Count; i++)
			{
				Object.Destroy(valueWord_arr[i].gameObject);
			}
		}
		valueWord_arr = new List<GameObject>();
		for (int j = 0; j < valueWord_colors.Length; j++)
		{
			list.Add(j);
		}
		for (int k = 0; k < valueWord_positions.Length; k++)
		{
			list2.Add(k);
		}
		for (int l = 0; l < word.Length; l++)
		{
			GameObject gameObject = Object.Instantiate(valueWord_prefab, valueWord_holder);
			// This needs at least word.Length colors and positions. Each pick removes its index,
			// so no two letters share a color or an anchor.
			int index = Random.Range(0, list.Count);
			gameObject.GetComponent<ValueWord>().SetData(valueWord_colors[list[index]], word[l].ToString());
			list.RemoveAt(index);
			int index2 = Random.Range(0, list2.Count);
			Vector3 localPosition = valueWord_positions[list2[index2]].localPosition;
			// An anchor at (1, 2) can land anywhere between (0.6, 1.6) and (1.4, 2.4).
			localPosition = new Vector3(localPosition.x + Random.Range(-0.4f, 0.4f), localPosition.y + Random.Range(-0.4f, 0.4f), localPosition.z);
			gameObject.transform.localPosition = new Vector3(localPosition.x, localPosition.y, localPosition.z);
			list2.RemoveAt(index2);
			valueWord_arr.Add(gameObject);
		}
	}

	/// <summary>
	/// While the button is held, the trail follows the pointer and each collider under it counts as
	/// the next letter. Releasing before all slots are filled fails the attempt.
	/// </summary>
	private void Update()
	{
		if (!ready)
		{
			return;
		}
		if (Input.GetMouseButton(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Vector3 vector = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (trace_particle_temp)
			{
				trace_particle_temp.position = new Vector3(vector.x, vector.y, 0f);
			}
			RaycastHit hitInfo;
			// A hit circle disables its SphereCollider in HideWord, so holding still over it does
			// not count it twice.
			if (Physics.Raycast(ray, out hitInfo) && hitInfo.collider != null)
			{
				isDrawing = true;
				SoundManager.instance.PlayPutDown();
				WordHit(hitInfo);
			}
		}
		else if (currentLetter < word.Length && isDrawing)
		{
			SoundManager.instance.PlayMistakeFinalNoDelay();
			ResetPuzzle();
			ActivateHint();
			isDrawing = false;
		}
	}

	/// <summary>
	/// Creates a new trail at the hit circle, tinted with its color, and tracks it as the current
	/// trail.
	/// </summary>
	private void SpownTrace(Vector3 pos, Color circleColor)
	{
		GameObject gameObject = Object.Instantiate(trace_particle);
		trace_particle_temp = gameObject.transform;
		trace_particle_temp.position = pos;
		trace_particle_temp.GetComponent<ParticleSystem>().startColor = circleColor;
		collideWord = true;
	}

	/// <summary>
	/// Uses the hit circle as the letter for slot currentLetter. It swaps the trail, plays a burst,
	/// hides the circle and shows the letter in the slot. For example, with the word CAT and picks
	/// C, T, A, isCorrect turns false at the second pick. After the third pick, the puzzle resets
	/// half a second later with the hint enabled.
	/// </summary>
	private void WordHit(RaycastHit hit)
	{
		collideWord = false;
		if (!collideWord && trace_particle_temp == null)
		{
			SpownTrace(hit.collider.GetComponent<Transform>().position, hit.collider.GetComponent<SpriteRenderer>().color);
		}
		else if (!collideWord && trace_particle_temp != null)
		{
			trace_particle_temp.GetComponent<SnowWord_Particle>().DestroyParticle();
			SpownTrace(hit.collider.GetComponent<Transform>().position, hit.collider.GetComponent<SpriteRenderer>().color);
		}
		Object.Instantiate(explosion_particle, valueWord_holder).GetComponent<SnowWord_Explosion>().SetParticle(hit.collider.GetComponent<ValueWord>().valueWord_img.color, hit.collider.GetComponent<Transform>().position);
		hit.collider.GetComponent<ValueWord>().HideWord();
		correctWord_arr[currentLetter].GetComponent<WordCircle>().SetText(hit.collider.GetComponent<ValueWord>().valueWord_img.color, hit.collider.GetComponent<ValueWord>().valueWord_text.text);
		// The letters are compared as strings, so the exact character and its case must match.
		if (word[currentLetter].ToString() != hit.collider.GetComponent<ValueWord>().valueWord_text.text)
		{
			isCorrect = false;
		}
		currentLetter++;
		if (currentLetter >= word.Length)
		{
			if (isCorrect)
			{
				isDrawing = false;
				SoundManager.instance.PlayCorrect();
				Invoke("CorrectAnswer", 0.5f);
			}
			else
			{
				isDrawing = false;
				ActivateHint();
				Invoke("ResetPuzzle", 0.5f);
			}
		}
	}

	/// <summary>
	/// Advances to the next question. The played record is sent only after the first solve.
	/// </summary>
	private void CorrectAnswer()
	{
		indexOfQuestion++;
		if (indexOfQuestion == 1)
		{
			StartCoroutine(SendPlayedGame());
		}
		// Scoring runs before the index check, so the final question is scored too.
		SaveTaskToScore();
		if (indexOfQuestion < gameData.questions.Length)
		{
			ProgressBar._instance.SetCurrentTaskBall(true, hintUsed, indexOfQuestion);
			StartCoroutine(StartPuzzle());
			return;
		}
		ready = false;
		// Reached after the last question: input stops, and the result goes to StationTask or to
		// the server as stars.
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

	/// <summary>
	/// Counts the success as one more attempt and stops this question's timer.
	/// </summary>
	private void SaveTaskToScore()
	{
		numberOfAttempts++;
		TaskScoreLogic._instance.AddDoneTask(numberOfAttempts, TimerSingle.Instance.GetTimeAndStopTimer(), hintUsed, averageTime, gameData.questions.Length);
	}

	/// <summary>
	/// Puts every circle back and empties every slot without respawning, so colors and positions
	/// stay the same for the retry.
	/// </summary>
	private void ResetPuzzle()
	{
		currentLetter = 0;
		isCorrect = true;
		for (int i = 0; i < valueWord_arr.Count; i++)
		{
			valueWord_arr[i].GetComponent<ValueWord>().ShowWord();
		}
		for (int j = 0; j < correctWord_arr.Count; j++)
		{
			correctWord_arr[j].GetComponent<WordCircle>().ResetCircle();
		}
		if (trace_particle_temp)
		{
			trace_particle_temp.GetComponent<SnowWord_Particle>().DestroyParticle();
			trace_particle_temp = null;
		}
	}

	/// <summary>
	/// This works because valueWord_arr is built in word order, so circle i holds letter i.
	/// </summary>
	private void ShowCorrectWords()
	{
		SoundManager.instance.PlayClue();
		for (int i = 0; i < correctWord_arr.Count; i++)
		{
			correctWord_arr[i].GetComponent<WordCircle>().SetText(valueWord_arr[i].GetComponent<ValueWord>().valueWord_img.color, valueWord_arr[i].GetComponent<ValueWord>().valueWord_text.text);
		}
	}

	private void HideCorrectWords()
	{
		for (int i = 0; i < correctWord_arr.Count; i++)
		{
			correctWord_arr[i].GetComponent<WordCircle>().ResetCircle();
		}
	}

	/// <summary>
	/// Only works after a failed attempt. It marks hintUsed for this question, which is passed to
	/// scoring and to the progress bar.
	/// </summary>
	public void ShowHint()
	{
		if (isHintReady)
		{
			hintUsed = true;
			ShowCorrectWords();
		}
	}

	public void HideHint()
	{
		if (isHintReady)
		{
			HideCorrectWords();
		}
	}

	/// <summary>
	/// Each failed attempt adds one to numberOfAttempts, enables the hint and tints its image red.
	/// </summary>
	private void ActivateHint()
	{
		numberOfAttempts++;
		isHintReady = true;
		hintImg.DOColor(Color.red, 1f);
	}

	/// <summary>
	/// Disables the hint and tweens its image back to blue over one second.
	/// </summary>
	private void DeactivateHint()
	{
		isHintReady = false;
		hintImg.DOColor(new Color32(0, 101, 178, byte.MaxValue), 1f);
	}

	private void StartTask()
	{
		numberOfAttempts = 0;
		Debug.Log("StartTask.numberOfAttempts: " + numberOfAttempts);
		TimerSingle.Instance.StartTimer();
	}

	/// <summary>
	/// Inside a station, leaving ends the task through StationTask instead of loading a scene.
	/// </summary>
	public void ChangeScene(string scene)
	{
		if (StationTask._instance)
		{
			StationTask._instance.TaskFinished(0f, TaskScoreLogic._instance.GetTimeOfComplection());
			return;
		}
		GameSceneLogic.previous_game_name = "SnowWords";
		if (GenericLoading._instance)
		{
			GenericLoading._instance.FadeAndLoad(null, new Color(79f / 255f, 145f / 255f, 244f / 255f), scene);
		}
		else
		{
			SceneManager.LoadScene(scene);
		}
	}

	/// <summary>
	/// Sends the final star count with method "set", using the same endpoint and identifying fields
	/// as the config request.
	/// </summary>
	private IEnumerator ISendStars(int stars)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("method", "set");
		wWWForm.AddField("game", "snow-word");
		wWWForm.AddField("id", GameSceneLogic.task_id.ToString());
		wWWForm.AddField("id_child", ChildData.childId);
		wWWForm.AddField("stars", stars);
		if (UserData.email != null)
		{
			wWWForm.AddField("email", UserData.email);
		}
		else
		{
			wWWForm.AddField("email", "test1@example.com");
		}
		Dictionary<string, string> headers = wWWForm.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] data = wWWForm.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.gameLevels, data, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[SnowWords] www error" + www.error);
			CheckConnection.instance.CheckInternetConnection();
		}
	}

	public void PlayAudio()
	{
		StartCoroutine(IPlayAudio());
	}

	/// <summary>
	/// Continues once the request reports at least 1% progress rather than full completion, and
	/// requests the clip as streamed MPEG. The clip plays on channel4 only if it reports being
	/// ready.
	/// </summary>
	private IEnumerator IPlayAudio()
	{

		var www = new WWW(gameData.questions[indexOfQuestion].song);
		while (www.progress<0.01)
		{

			Debug.Log(www.progress);
			yield return new WaitForSeconds(0.1f);
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			AudioClip audioClip = www.GetAudioClip(false, true, AudioType.MPEG);
			if (audioClip.isReadyToPlay)
			{

				SoundManager.instance.channel4.clip = audioClip;
				SoundManager.instance.channel4.Play();
			}
		}
	}
}
