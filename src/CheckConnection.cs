using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckConnection : MonoBehaviour {

	public static CheckConnection instance;
	// Indicates if connection is available
	public bool connected = true;
	// Indicates if the connection between client and server is established. Set to false when server can't be reached
	public bool connectionEstablished = true;

	public bool isDone;

	// Refrence to Server ping address
	public string ServerPing
    {	
		get
		{
			// Reachability is tested against this public site, not the app server, so "connected"
			// means general internet access.
			return "https://www.google.com";
		}
	}

	private bool videoPlaying;
	private bool alertShown;

    void OnEnable()
    {
		instance = this;
		// Listen to scene changes, so alert that there is no internet is shown
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
    {
        // Unregister from the scene change event as object is disabled or destroyed
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}


	void OnDestroy() {
		instance = null;
	}

	public void CheckInternetConnection()
    {
		AlertsSingleton._instance.ShowConnectingInternet();
		StartCoroutine(ICheckInternetConnection());
    }

	// Try to connect to server, if connection can be established show confirmation alert
	// otherwise show the no internet alert, set the connected flag to false and start searching for connection
    IEnumerator ICheckInternetConnection()
    {
		WWW www = new WWW(ServerPing);

		yield return www;
		// Any failure marks the app offline. Only the first loss starts the retry loop, because
		// connectionEstablished guards it.
		if (www.error != null || !www.isDone)
        {
			Debug.Log("not conected");
			AlertsSingleton._instance.ShowNoInternet();
			connected = false;
			
			if(connectionEstablished) {		
				connectionEstablished = false;		
				StartCoroutine(ICheckConnection());		
			}
		} else {
			Debug.Log("conected");
			AlertsSingleton._instance.ShowConnectedInternet();
			connected = true;
		}
	}

	#region CHECKER
	public void CheckInternet() {
		isDone = false;
		StartCoroutine(ICheckInternet());
	}

	// Try to connect to server, if succsessful set the connected flag to true
	// otherwise set it to false and if the connection to server was established check the connection again
	IEnumerator ICheckInternet()
    {
		WWW www = new WWW(ServerPing);

		yield return www;

		if (www.error != null)
        {
			Debug.Log("not conected");
			connected = false;
			isDone = true;
			// A retry loop is started only on the transition from established to lost, so repeated
			// failures do not stack coroutines.
			if (connectionEstablished) {	connectionEstablished = false;	StartCoroutine(ICheckConnection());	}
		} else {
			Debug.Log("conected");
			connected = true;
			isDone = true;
		}
	}

	public void GoToLobby(string scene) {
		if(GenericLoading._instance) {	GenericLoading._instance.FadeAndLoad(null, new Color(.8627451f, .9568627f, .9882353f), scene);	}	else { SceneManager.LoadScene(scene); }
	}

	// Every 0.5 seconds, check if the connection is available, once it is stop the ckeck
	// and show restore connection alert
	IEnumerator ICheckConnection()
    {
		do
		{
			//	START SEARCHING FOR CONNECTION
				WWW www = new WWW(ServerPing);
				yield return www;
				if (www.error != null) {
					connected = false;
					isDone = true;
				} else {
					connected = true;
					isDone = true;
				}
			
			yield return new WaitForSeconds(.5f);
		} while (!connected);
		
		//	IF IT FOUNDS CONNECTION
		ShowRestoreConnection();

	}
	#endregion

	#region VIDEO
	/// <summary>
	/// Passing false does not stop the loop at once; it exits after its current iteration once it
	/// sees the flag.
	/// </summary>
	public void CheckConnectionWhileWatchingVideo(bool check)
	{
		videoPlaying = check;

		if (check)
		{
			StartCoroutine(CheckVideoConnection());
		}
	}

	// Check for connection while the player is playing, if connection is lost show alert
	IEnumerator CheckVideoConnection()
	{
		do
		{
			WWW www = new WWW(ServerPing);
			yield return www;
			if (www.error != null)
			{
				
				alertShown = true;
				// PathMap plays through PlayVideo, and other scenes use VideoPlayer.
				// FindObjectOfType assumes the right one exists in the scene.
				if(SceneManager.GetActiveScene().name == "PathMap")
				{
					FindObjectOfType<PlayVideo>().PauseMovie();
				}
				else
				{
					FindObjectOfType<VideoPlayer>().PauseMovie();
				}
				AlertsSingleton._instance.noInternetVideo_button.onClick.RemoveAllListeners();
				AlertsSingleton._instance.noInternetVideo_button.onClick.AddListener( ()=>
				{
					CloseMovie();
				}
				);
				// Show connection error
				AlertsSingleton._instance.NoInernetVideo_PopUp_Show(true);

			}
			else
			{
				// Playback resumes only if this loop itself showed the alert, so a user-paused
				// video is not restarted.
				if (alertShown)
				{
					alertShown = false;
					AlertsSingleton._instance.NoInernetVideo_PopUp_Show(false);
					if (SceneManager.GetActiveScene().name == "PathMap")
					{
						FindObjectOfType<PlayVideo>().PlayPause();
						// Seeks to the slider value after resuming, to put the stream back where
						// the slider shows.
						FindObjectOfType<PlayVideo>().scrMedia.SeekToLiveTime(FindObjectOfType<PlayVideo>().videoSlider.value);
					}
					else
					{
						FindObjectOfType<VideoPlayer>().PlayPause();
					}
				}
			}
			yield return new WaitForSeconds(1f);
		} while (videoPlaying);
	}

	void CloseMovie()
	{
		AlertsSingleton._instance.NoInernetVideo_PopUp_Show(false);
		if (SceneManager.GetActiveScene().name == "PathMap")
		{
			FindObjectOfType<PlayVideo>().CloseMovie();
		}
		else
		{
			FindObjectOfType<VideoPlayer>().CloseVideoPlayer();
		}
	}
	#endregion

	#region RECONNECTION

	// Show the alert that reconnection to server was esteblished and replace the alert button functionality
	// to only restore the connection
	public void ShowRestoreConnection()
    {
		// Without a child or user id the session has to go through login again.
		// connectionEstablished stays false, so the alert reappears on every scene load until
		// RestoreConnection runs.
		if (ChildData.childId == 0 || UserData.userId == 0)
        {
			// Check if in game scene
			string sceneName = SceneManager.GetActiveScene().name;
			// In these game scenes the alert shows with its button active, so the only way out is
			// the restore action.
			if (sceneName == "FallingBalls" || sceneName == "MathPuzzle" || sceneName == "WordsPuzzle" || sceneName == "ABCTrace" || sceneName == "123Trace" || sceneName == "ShapeTrace")
            {
				// Override functionality, allow only restore connection
				AlertsSingleton._instance.connectionEstablished_button.SetActive(true);
				AlertsSingleton._instance.ConnectionEstablished_PopUp_Show(true);
				return;
			}

			// This part is used to restore the connection in video scene only. Not the most optimal solution
			if (VideoPlayer.instance != null)
			{
				if (VideoPlayer.instance.videoPlayer.activeSelf)
				{
					VideoPlayer.instance.needRestoreConnection = true;
					AlertsSingleton._instance.connectionEstablished_button.SetActive(true);
					AlertsSingleton._instance.ConnectionEstablished_PopUp_Show(true);
                }
				else
                {
					AlertsSingleton._instance.connectionEstablished_button.SetActive(false);
					AlertsSingleton._instance.ConnectionEstablished_PopUp_Show(true);
                }
			}
			else
			{
				AlertsSingleton._instance.connectionEstablished_button.SetActive(false);
				AlertsSingleton._instance.ConnectionEstablished_PopUp_Show(true);
            }
		}
		else
		{
			// User data is present, mark the connection as established
			connectionEstablished = true;

			// If in video scene turn off the restore connection script
			if (VideoPlayer.instance != null)
			{
				VideoPlayer.instance.needRestoreConnection = false;
			}
		}
	}

	
	public void RestoreConnection()
	{
		connectionEstablished = true;
		if (VideoPlayer.instance != null)
		{
			VideoPlayer.instance.needRestoreConnection = false;
		}
		StatsBar.instance.HideStatsBar();
		if(GenericLoading._instance) {	GenericLoading._instance.FadeAndLoad(null, new Color(.87058824f, .43529412f, .1764706f), "LogIn");	}	else { SceneManager.LoadScene("LogIn"); }
	}
	#endregion

	#region NO_INTERNET
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		// Show no internet alert if the scene was changed and connection error is on
		if (!connectionEstablished && connected)
		{
			ShowRestoreConnection();
		}
	}
	#endregion
}
