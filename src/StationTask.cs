/*
 * Keeps one persistent object that fetches a station's task from the server, starts a video or
 * game scene for it, and later posts the result back. ReceiveTask stores the level, topic, station
 * and subject in fields, and GetTaskFromServer posts a "get" request. On success it plays the
 * video or loads the game scene chosen by gameId. When play ends, TaskFinished gathers crowns,
 * stars and time, plus mistakes and clues from TaskScoreLogic outside PathMap. SendResultsBest
 * then posts a "set" request, merges the returned stations into StationsDataHolder and builds the
 * win popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StationTask : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake and kept across scene loads.
	/// </summary>
	public static StationTask _instance;

	public PathMapLogic pathMapLogic;

	/// <summary>
	/// Raw text of the last successful "get" response, handed out by GetTask; it stays null until a
	/// request succeeds.
	/// </summary>
	private string taskJson;
	
	/// <summary>
	/// Set by TaskFinished when finishing outside PathMap, and read once PathMap has loaded, so the
	/// win popup opens on the map rather than in the game scene.
	/// </summary>
	private bool showWinPopup;

	/// <summary>
	/// Passed unchanged to WinPopUp.BuildWinPopUp.
	/// </summary>
	private string comment = "You're good!";

	private string topic;

	/// <summary>
	/// Copied from TaskScoreLogic in TaskFinished and sent only with game-type results.
	/// </summary>
	public int mistakesNo; //game
	public int cluesUsedNo; //game

	private int starsNumber;

	private int crownsNumber;

	private float timeOfTask;

	private int levelNo;

	/// <summary>
	/// Only key stations with at least one star ask PathMapLogic for the replay animation.
	/// </summary>
	private bool keyStation;

	private string videoUrl;
	private string backupVideoUrl;
	private int stationId;
	private int subjectId;

	private bool isVideo;

	/// <summary>
	/// A later copy destroys itself, so the first instance and its stored task state survive every
	/// load.
	/// </summary>
	private void Awake(){
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else if (_instance != this) {
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Subscribed here and removed in OnDisable, so a destroyed copy never receives load events.
	/// </summary>
	void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// PathMap and the listed game scenes keep the object alive; any other scene destroys it, and
	/// Unity's null check then lets a new instance take over in Awake.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		if(scene.name == "PathMap"){
			if(showWinPopup == true){
				// The flag is cleared first so a later PathMap load does not show the popup a
				// second time.
				showWinPopup = false;
				ShowWinPopup ();
			}
		} else if(scene.name == "FallingBalls" || scene.name == "MathPuzzle" || scene.name == "WordsPuzzle" || scene.name == "ABCTrace" || scene.name == "123Trace" || scene.name == "PathMap" || scene.name == "EmptyLoading" || scene.name == "ShapeTrace" || scene.name == "DinoCounting" || scene.name == "SnowWords" || scene.name == "blockLight"){

		} else {
			Debug.Log ("[StationTask] deleting object");
			Destroy (this.gameObject);
		}
	}
		

	/// <summary>
	/// The stored fields are reused by SendResultsBest after the task ends; this is the only
	/// non-debug place keyStation is set.
	/// </summary>
	public void ReceiveTask(bool _isVideo, int gameId, int levelNumero, string topicName, int _stationId, int _subjectId, bool _keyStation){
		levelNo = levelNumero;
		keyStation = _keyStation;
		topic = topicName;
		stationId = _stationId;
		subjectId = _subjectId;
		isVideo = _isVideo;
		// The request runs as a coroutine, so the swap-world button is hidden before any reply
		// arrives.
		StartCoroutine (GetTaskFromServer (isVideo, gameId, stationId, subjectId, false));
		if (pathMapLogic != null) {
			pathMapLogic.HideSwapWorldButton();
		}
	}

	/// <summary>
	/// Same request with debugOn true: on success it calls PlayPopUp.SendStars instead of starting
	/// the task, and keyStation is left unchanged.
	/// </summary>
	public void ReceiveTaskDebug(bool _isVideo, int gameId, int levelNumero, string topicName, int _stationId, int _subjectId){
		levelNo = levelNumero;
		topic = topicName;
		stationId = _stationId;
		subjectId = _subjectId;
		isVideo = _isVideo;
		StartCoroutine (GetTaskFromServer (isVideo, gameId, stationId, subjectId, true));
		if (pathMapLogic != null) {
			pathMapLogic.HideSwapWorldButton();
		}
	}

	IEnumerator GetTaskFromServer(bool isVideo, int gameId, int stationId, int subjectId, bool debugOn){
		WWWForm form = new WWWForm();
		// A childId of 0 falls back to child 1.
		int curChildId = 1;
		if(ChildData.childId != 0){
			curChildId = ChildData.childId;
		}
		form.AddField ("id_child", curChildId);
		form.AddField ("id", stationId);
		form.AddField ("id_subject", subjectId);
		form.AddField ("number", levelNo);

		if (isVideo) {
			form.AddField ("type", "video");
		} else {
			form.AddField ("type", "game");
		}

		form.AddField ("method", "get");

		Dictionary<string,string> headers = form.headers;
		headers.Add( "login", "test" );
		headers.Add( "password", "password" );

		byte[] rawData = form.data;


		WWW www = new WWW (ServerData.Instance.serverURL + ServerData.Instance.getAStationTask, rawData, headers);
		// The coroutine pauses here until the WWW request completes.
		yield return www;
		Debug.Log(www.text);

		// A transport error or an empty body triggers a connection check and re-enables PlayPopUp
		// so the player can press again.
		if (www.error != null || string.IsNullOrEmpty(www.text)) {
			Debug.Log ("[StationTask] www error");
			CheckConnection.instance.CheckInternetConnection ();
			PlayPopUp.instance.canPress = true;
		} else {
			VerifySuccess verifySuccess = JsonUtility.FromJson<VerifySuccess> (www.text);
			if (!verifySuccess.success) {
				// Only "user blocked" (localized block text) and "Should subscribe" (subscribe
				// popup) are shown; any other failure message is only logged.
				if (verifySuccess.message == "user blocked") {
					AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
				} else if (verifySuccess.message == "Should subscribe") {
					Subscribe_PopUp.instance.Open_SubscribePopUp ();
				}
				Debug.Log ("[StationTask] receiving task not success");
				PlayPopUp.instance.canPress = true;
			} else {
				// Stored before branching so a game scene loaded next can read the task through
				// GetTask.
				taskJson = www.text;
				if (debugOn == false) {
					if (isVideo == true) {
						VideoTask videoTask = JsonUtility.FromJson<VideoTask> (www.text);
						PlayPopUp.instance.canPress = true;
						PlayPopUp.instance.ClosePopup ();
						string usedVideoUrl = "";
						// A "device" preference of "sd" picks the alternative stream; in both
						// cases the alternative link is also passed on as the backup URL.
						if (PlayerPrefs.GetString ("device") == "sd") {
							usedVideoUrl = videoTask.station.stream_alternative_link;
						} else {
							usedVideoUrl = videoTask.station.stream_main_link;
						}
						PlayMovie (usedVideoUrl, videoTask.station.stream_alternative_link, videoTask.station.id, videoTask.station.name, videoTask.station.description, videoTask.station.image);
					} else {
						StartTask (isVideo, gameId);
					}
				} else {
					PlayPopUp.instance.SendStars (); //debug function
				}
			}
		}
	}

	private void StartTask(bool isVideo, int gameId){
		if (isVideo == false) {
			// Each scene named here must also appear in the list in OnLevelFinishedLoading, or
			// this object is destroyed on load and its task state is lost; an unknown id, such as
			// 10, shows the update-version popup instead.
			switch(gameId){
			case 1:
				LoadScene ("FallingBalls");
				break;
			case 2:
				LoadScene ("MathPuzzle");
				break;
			case 3:
				LoadScene ("WordsPuzzle");
				break;
			case 4:
				LoadScene ("ABCTrace");
				break;
			case 5:
				LoadScene ("123Trace");
				break;
			case 6:
				LoadScene ("ShapeTrace");
				break;
			case 7:
				LoadScene ("DinoCounting");
				break;
			case 8:
				LoadScene ("SnowWords");
				break;
			case 9:
				LoadScene ("blockLight");
				break;
			default:
				AlertsSingleton._instance.UpdateVersion_PopUp_Show (true);
				break;
			}
		}
	}

	/// <summary>
	/// It hides the stats bar and flags TouchRaycast as playing a video, and it expects a PlayVideo
	/// object in the current scene.
	/// </summary>
	void PlayMovie(string videoUrl, string backupUrl, int idOfVideo, string videoTitle, string videoDescription, string thumbnailURL){		
		if (StatsBar.instance) {
			StatsBar.instance.HideStatsBar ();
		}
		TouchRaycast touchRaycast = FindObjectOfType<TouchRaycast> ();
		if (touchRaycast) {
			touchRaycast.playingVideo = true;
		}
		FindObjectOfType<PlayVideo> ().PlayMovie (videoUrl, backupUrl, idOfVideo, videoTitle, videoDescription, thumbnailURL);
	}

	private void LoadScene(string sceneName){
		// It fades through GenericLoading when that instance exists, and otherwise loads the scene
		// directly.
		if (GenericLoading._instance) {
			GenericLoading._instance.FadeAndLoad (null, new Color (8.0f / 255.0f, 70.0f / 255.0f, 99.0f / 255.0f), sceneName);
		} else {
			SceneManager.LoadScene (sceneName);
		}
	}

	public string GetTask(){
		return taskJson;
	}

	/// <summary>
	/// Debug finish: the time is fixed at 10000, and for videos TimerSingle.GetLastTime is called
	/// before the popup.
	/// </summary>
	public void TaskFinishedDebug(float movieDur, bool videoTask, int crownsNo, int starsNo, bool _keyStation){
		AnalyticsSingleton._instance.SendStationPass (levelNo);
		keyStation = _keyStation;
		crownsNumber = crownsNo;
		starsNumber = starsNo;
		timeOfTask = 10000.0f;
		if (videoTask == false) {
			ShowWinPopup (); // debug function
		} else {
			TimerSingle.Instance.GetLastTime ();
			ShowWinPopup ();
		}
	}

	//Call task results from game and video objects
	public void TaskFinished(float movieDur, float timeOfComplection){
        AnalyticsSingleton._instance.SendStationPass (levelNo);
		// The active scene decides the kind: anywhere but PathMap counts as a game, and its scores
		// are read from TaskScoreLogic before PathMap is loaded.
		if (SceneManager.GetActiveScene ().name != "PathMap") { //this is a game
			// Read by OnLevelFinishedLoading after the PathMap load, which then calls
			// ShowWinPopup.
			showWinPopup = true;
			timeOfTask = timeOfComplection;
			crownsNumber = TaskScoreLogic._instance.GetScore ();
			starsNumber = TaskScoreLogic._instance.GetStars ();
			mistakesNo = TaskScoreLogic._instance.mistakesNo;
			cluesUsedNo = TaskScoreLogic._instance.cluesUsedNo;
			LoadScene ("PathMap");
		} else { // this is a video
			// Video on PathMap: crowns and stars come from VideoScoreLogic using the movie
			// duration and the elapsed TimerSingle time, and the popup is shown at once.
			timeOfTask = TimerSingle.Instance.GetCurTime ();
			crownsNumber = VideoScoreLogic._instance.GetScore (movieDur, timeOfTask);
			starsNumber = VideoScoreLogic._instance.GetStars (movieDur, timeOfTask);
			ShowWinPopup ();
		}
	}

	void ShowWinPopup(){
		// The send runs as a coroutine while SetStarsAndOpenLevel runs half a second later, so the
		// map gets the stars before the server reply returns.
		StartCoroutine (SendResultsBest ());
		// Invoked by name, so renaming SetStarsAndOpenLevel would silently stop this call.
		Invoke ("SetStarsAndOpenLevel", 0.5f);
	}

	void SetStarsAndOpenLevel(){
		// PathMapLogic is looked up again here because the map may have been reloaded since the
		// field was assigned.
		PathMapLogic pathMapLogic = FindObjectOfType<PathMapLogic> ();
		if (pathMapLogic != null) {
			pathMapLogic.lastLevelNo = levelNo;
			pathMapLogic.starsForLastLevel = starsNumber;
		}
	}

	IEnumerator SendResultsBest(){

		// Same endpoint as the "get" request, with method "set" plus the result fields; mistakes
		// and clues are added only for games.
		var request = new BestHTTP.HTTPRequest(new System.Uri (ServerData.Instance.serverURL + ServerData.Instance.getAStationTask), BestHTTP.HTTPMethods.Post);
		int curChildId = 1;
		if(ChildData.childId != 0){
			curChildId = ChildData.childId;
		}
		request.AddField ("id_child", curChildId.ToString ());
		request.AddField ("id", stationId.ToString());
		request.AddField ("id_subject", subjectId.ToString());
		if (isVideo == true) {
			request.AddField ("type", "video");
		} else {
			request.AddField ("type", "game");
			request.AddField ("mistakes", mistakesNo.ToString());
			request.AddField ("clues", cluesUsedNo.ToString());
		}

		request.AddField ("method", "set");
		request.AddField ("number", levelNo.ToString());
		request.AddField ("score", crownsNumber.ToString());
		request.AddField ("time", timeOfTask.ToString());
		request.AddField ("stars", starsNumber.ToString());

		request.AddHeader ("login", "test");
		request.AddHeader ("password", "password");

		request.Send ();

		// The BestHTTP request is awaited as a coroutine; a null Response means no reply was
		// received.
		yield return StartCoroutine (request);

		if (request.Response == null) {
			CheckConnection.instance.CheckInternetConnection ();
			AlertsSingleton._instance.CantSaveGame_Show (true);
		} else {
			string dataText = request.Response.DataAsText;
			if (!request.Response.IsSuccess || string.IsNullOrEmpty(dataText)) {
				Debug.Log ("[StationTask] www error");
				CheckConnection.instance.CheckInternetConnection ();
				AlertsSingleton._instance.CantSaveGame_Show (true);
			} else {
				StationsData newStationData = JsonUtility.FromJson<StationsData> (dataText);
				if (newStationData.success == false) {
					// A "user blocked" message is not "Should subscribe", so it also reaches
					// InfoPopup and two popups open.
					if (newStationData.message == "user blocked") {
						AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
					}
					if(newStationData.message == "Should subscribe"){
						Subscribe_PopUp.instance.Open_SubscribePopUp ();
					} else {
						InfoPopup._instance.ShowInfoPopup (newStationData.message);
					}

					// Stations numbered above levelNo are closed on the map and removed from the
					// holder; for levelNo 3, stations 4 and up go.
					if (newStationData.close_all_stations == true) {
						PathMapLogic pathMapLogic = FindObjectOfType<PathMapLogic> ();
						if (pathMapLogic) {
							pathMapLogic.CloseNextStations (levelNo);
						}
						// Removal happens in a second loop because removing from a List while a
						// foreach walks it throws.
						List<StationsData.StationData> stationsToDelete = new List<StationsData.StationData> ();
						foreach (StationsData.StationData newSt in StationsDataHolder._instance.stationsData.stations) {
							if (newSt.station_number > levelNo) {
								stationsToDelete.Add (newSt);
							}
						}

						foreach (StationsData.StationData stNewDelete in stationsToDelete) {
							StationsDataHolder._instance.stationsData.stations.Remove (stNewDelete);
						}
					}
				} else {
					// Stations are merged by station_number: a match gets six fields copied in
					// place and any other station is appended. For example, with 1–5 held and 5–6
					// returned, 5 is updated and 6 is added.
					if (newStationData.stations != null) {
						PathMapLogic pathMap = FindObjectOfType<PathMapLogic> ();
						if (pathMap) {
							pathMap.SetStationsFromServer (newStationData, true, false, true);
						}
						foreach (StationsData.StationData newSt in newStationData.stations) {
							bool alreadyExist = false;
							foreach (StationsData.StationData st in StationsDataHolder._instance.stationsData.stations) {
								if (st.station_number == newSt.station_number) {
									alreadyExist = true;
									st.game = newSt.game;
									st.topic = newSt.topic;
									st.type = newSt.type;
									st.subject = newSt.subject;
									st.id = newSt.id;
									st.title = newSt.title;
								}
							}
							if (!alreadyExist) {
								StationsDataHolder._instance.stationsData.stations.Add (newSt);
							}
						}
					}
				}



				// The badge flag compares the new total with the threshold for the old count, and
				// the local count only ever grows. For example, with 8 held, a threshold of 10 for
				// 8 and 11 returned, the flag is set and the count becomes 11.
				bool closeToNextCrownBadge = false;
				if (newStationData.crowns > ChildData.crownsNo) {
					Debug.Log ("ChildData.crownsNo: " + ChildData.crownsNo.ToString());
					Debug.Log ("MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo): " + MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo).ToString());
					if (newStationData.crowns >= MainConfig.Instance.GetCrownsForNextBadge (ChildData.crownsNo)) {
						closeToNextCrownBadge = true;
					}
					ChildData.crownsNo = newStationData.crowns;
				}

				bool replayed = false;
				if (starsNumber > 0 && keyStation == true) {
					PathMapLogic pathMapL = FindObjectOfType<PathMapLogic> ();
					if (pathMapL != null) {
						replayed = pathMapL.ReplayedAnimationStation (levelNo);
					}
				}

					// Runs after a success or a server-side failure alike, but not after a
					// transport error.
					if (WinPopUp.instance != null) {
						WinPopUp.instance.BuildWinPopUp (topic, comment, starsNumber, crownsNumber, levelNo, closeToNextCrownBadge, replayed);
					}
			}
		}
	}



	void OnSendResultsFinished(){
		
	}



	/// <summary>
	/// WWW version of the "set" request with step-by-step logging; Content-Type is added only when
	/// the form does not already supply it.
	/// </summary>
	IEnumerator SendResults(){
		Debug.Log ("[StationTask] Sending task results!");
		WWWForm form = new WWWForm();


		int curChildId = 1;
		if(ChildData.childId != 0){
			curChildId = ChildData.childId;
		}
		Debug.Log ("[StationTask] Solrevex form id_child: " + curChildId.ToString());
		form.AddField ("id_child", curChildId);

		Debug.Log ("[StationTask] Solrevex form id: " + stationId.ToString());
		form.AddField ("id", stationId);

		Debug.Log ("[StationTask] Solrevex form id_subject: " + subjectId.ToString());
		form.AddField ("id_subject", subjectId);

		if (isVideo == true) {
			form.AddField ("type", "video");
			Debug.Log ("[StationTask] Solrevex form type: video");
		} else {
			form.AddField ("type", "game");
			Debug.Log ("[StationTask] Solrevex form type: game");
			form.AddField ("mistakes", mistakesNo);
			Debug.Log ("mistakes: " + mistakesNo.ToString());
			form.AddField ("clues", cluesUsedNo);
			Debug.Log ("cluesUsedNo: " + cluesUsedNo.ToString());
		}

		form.AddField ("method", "set");
		Debug.Log ("[StationTask] Solrevex form method: set");

		form.AddField ("number", levelNo);
		Debug.Log ("[StationTask] Solrevex form number: " + levelNo.ToString());

		form.AddField ("score", crownsNumber);
		Debug.Log ("[StationTask] Solrevex form score: " + crownsNumber.ToString());

		form.AddField ("time", timeOfTask.ToString());
		Debug.Log ("[StationTask] Solrevex form time: " + timeOfTask.ToString());

		form.AddField ("stars", starsNumber);
		Debug.Log ("[StationTask] Solrevex form stars: " + starsNumber.ToString());

		var headers = form.headers;
		if( !headers.ContainsKey("Content-Type") )
			headers.Add("Content-Type", "application/x-www-form-urlencoded");

		headers.Add( "login", "test" );
		headers.Add( "password", "password" );
		var rawData = form.data;

		WWW www = new WWW (ServerData.Instance.serverURL + ServerData.Instance.getAStationTask, rawData, headers);
		yield return www;
		Debug.Log ("[StationTask] set request returned www: " + www.text);
		if (www.error != null || string.IsNullOrEmpty(www.text)) {
			Debug.Log ("[StationTask] www error");
			CheckConnection.instance.CheckInternetConnection ();
			AlertsSingleton._instance.CantSaveGame_Show (true);
		} else {
			StationsData newStationData = JsonUtility.FromJson<StationsData> (www.text);
			if (newStationData.success == false) {
				if (newStationData.message == "user blocked") {
					AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
				}
				Debug.Log ("[StationTask] send task not success");
				if(newStationData.message == "Should subscribe"){
					Subscribe_PopUp.instance.Open_SubscribePopUp ();
				} else {
					InfoPopup._instance.ShowInfoPopup (newStationData.message);
				}

				if (newStationData.close_all_stations == true) {
					PathMapLogic pathMapL = FindObjectOfType<PathMapLogic> ();
					if (pathMapL) {
						pathMapL.CloseNextStations (levelNo);
					}
					List<StationsData.StationData> stationsToDelete = new List<StationsData.StationData> ();
					foreach (StationsData.StationData newSt in StationsDataHolder._instance.stationsData.stations) {
						if (newSt.station_number > levelNo) {
							stationsToDelete.Add (newSt);
							// Stations above the level are also flagged closed before they leave
							// the holder.
							newSt.closed = true;
						}
					}

					foreach (StationsData.StationData stNewDelete in stationsToDelete) {
						StationsDataHolder._instance.stationsData.stations.Remove (stNewDelete);
					}
				}
			} else {
				if (newStationData.stations != null) {
					PathMapLogic pathMap = FindObjectOfType<PathMapLogic> ();
					if (pathMap) {
						pathMap.SetStationsFromServer (newStationData, true, false, true);
					}
					foreach (StationsData.StationData newSt in newStationData.stations) {
						bool alreadyExist = false;
						foreach (StationsData.StationData st in StationsDataHolder._instance.stationsData.stations) {
							if (st.station_number == newSt.station_number) {
								alreadyExist = true;
								st.game = newSt.game;
								st.topic = newSt.topic;
								st.type = newSt.type;
								st.subject = newSt.subject;
								st.id = newSt.id;
								st.title = newSt.title;
							}
						}
						if (!alreadyExist) {
							StationsDataHolder._instance.stationsData.stations.Add (newSt);
						}
					}
				}
			}

			bool closeToNextCrownBadge = false;
			if (newStationData.crowns > ChildData.crownsNo) {
				Debug.Log ("ChildData.crownsNo: " + ChildData.crownsNo.ToString());
				Debug.Log ("MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo): " + MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo).ToString());
				if (newStationData.crowns >= MainConfig.Instance.GetCrownsForNextBadge (ChildData.crownsNo)) {
					closeToNextCrownBadge = true;
				}
				ChildData.crownsNo = newStationData.crowns;
			}

			bool replayed = false;
			if (starsNumber > 0 && keyStation == true) {
				PathMapLogic pathMapL = FindObjectOfType<PathMapLogic> ();
				if (pathMapL) {
					replayed = pathMapL.ReplayedAnimationStation (levelNo);
				}
			}

			// The badge and replay flags computed above are passed to the popup together with the
			// stored topic, comment and scores.
			WinPopUp.instance.BuildWinPopUp (topic, comment, starsNumber, crownsNumber, levelNo, closeToNextCrownBadge, replayed);
		}
	}
}
