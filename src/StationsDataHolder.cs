/*
 * Keeps one StationsData list alive across scene loads; StationTask merges server stations into
 * it, and loading the Lobby scene destroys the holder, discarding that data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StationsDataHolder : MonoBehaviour {
	public static StationsDataHolder _instance;

	public StationsData stationsData;

	private void Awake(){
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else if (_instance != this) {
			Destroy (this.gameObject);
		}
	}

	void OnEnable()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		if(scene.name == "Lobby"){
			Destroy (this.gameObject);
		}
	}
}
