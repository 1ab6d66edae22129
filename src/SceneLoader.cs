/*
 * Streams a map scene in and out by distance. The scene loads additively when the anchor is within
 * distanceToLoad of the camera anchor and unloads only at five times that range: 25 and 125 by
 * default, so distances in between change nothing. While the first load runs, a loading popup is
 * shown. Once it finishes, the stations are populated a single time, guarded by `ok`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public float distanceToLoad = 25f;
    List<AsyncOperation> Load = new List<AsyncOperation>();
    public string mapName = "map1";
	public GameObject anchor;
	public GameObject camAnchor;
	private bool _isLoad;
	public GameObject loadingPopup;

	public PopulateStations populateStations;

	public Transform station;

	

	void LoadScene()
	{
		// _isLoad keeps repeated Update calls from starting more than one load or unload.
		if(!_isLoad)
		{
			Load.Add(SceneManager.LoadSceneAsync(mapName, LoadSceneMode.Additive));
			_isLoad = true;
		}
	}

	void UnloadScene()
	{
		if (_isLoad)
		{
			SceneManager.UnloadSceneAsync(mapName);
			_isLoad = false;
		}
	}

	void Update()
	{
		if (Vector3.Distance (anchor.transform.position, camAnchor.transform.position) <= distanceToLoad)
			LoadScene ();
		else if (Vector3.Distance (anchor.transform.position, camAnchor.transform.position) >= distanceToLoad * 5)
			UnloadScene ();





		// Only the first recorded load drives the popup and the one-time population.
		if (Load.Count < 1)
		{
			return;
		}

		if (!Load[0].isDone)
		{
			loadingPopup.SetActive(true);
		}
		else
		{
			loadingPopup.SetActive(false);
		}

		if(Load[0].isDone && !ok)
		{
			populateStations.SetStations();
			ok = true;
		}
	}

	bool ok;


}
