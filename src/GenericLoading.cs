/*
 * Runs scene changes behind a fade screen and makes sure the asset bundles a scene needs are
 * loaded first. FadeAndLoad starts the FadeImage coroutine, which fades in, shows a random loading
 * animation, and fades out to a solid backing. It then switches to the "EmptyLoading" scene, loads
 * bundles, and finally loads the requested scene. The requested name is held in sceneToLoad
 * between these steps. The object survives scene loads, so the coroutine keeps running across
 * them; callers hide the screen later through ShowLoading or HideLoadingInTime.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GenericLoading : MonoBehaviour {

	/// <summary>
	/// Fade length in seconds. It is divided into the per-frame alpha step, so at 0.01 per frame a
	/// fade takes 20 frames.
	/// </summary>
	private float fadeTime = 0.2f;

	/// <summary>
	/// Single shared instance, set by the first object to run Awake.
	/// </summary>
	public static GenericLoading _instance;
	public GameObject fadeScreen;
	public GameObject fadeBack;
	public Image fadeBackImage;
	public Image fadeImage;
	public GameObject[] animations;
	

	[HideInInspector]
	private string sceneToLoad;
	public AssetBundle lobbyBundle;
	public AssetBundle lobbyAssetsBundle;
	public AssetBundle mapBundle;
	public AssetBundle mapAssetsBundle;
	public AssetBundle lettersBundle;
	public AssetBundle numbersBundle;
	public AssetBundle shapesBundle;
	public AssetBundle gamesBundle;
	public AssetBundle volcanoAnimationBundle;
	public AssetBundle badgesAssetBundle;

	public AssetBundle mapGeneralAssetBundle;
	public AssetBundle bookWormAssetBundle;
	public AssetBundle mouthAnimAssetBundle;
	public AssetBundle fireCampAssetBundle;

	private string bundlesFolder;

	/// <summary>
	/// The first instance becomes the singleton and any later copy is destroyed, so only one loader
	/// keeps its bundle references.
	/// </summary>
	void Awake () {
		if (!_instance) {
			_instance = this;
		} else {
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);

		// Subfolder under StreamingAssets that holds every bundle file, e.g. streamingAssetsPath +
		// "/PCBundles/lobbyscene".
		bundlesFolder = "/PCBundles";
	}

	/// <summary>
	/// canvasScaler may be null, in which case no menu elements are animated during the fade.
	/// </summary>
	public void FadeAndLoad(CanvasScaler canvasScaler, Color fadeColor, string sceneName) {
		Debug.Log ("who call me ");
		sceneToLoad = sceneName;
		 
		// When the fade screen is not showing yet, it is reset to a transparent overlay with the
		// backing hidden, and the full fade runs. When it is already visible, the fade is skipped
		// and loading starts at once.
		if (!fadeScreen.activeInHierarchy) {
			fadeImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, 0f);
			fadeBackImage.color = fadeColor;
			fadeScreen.SetActive (true);
			fadeBack.SetActive (false);
			StartCoroutine (FadeImage (canvasScaler, fadeColor, false));
		} else {
			StartCoroutine (FadeImage (canvasScaler, fadeColor, true));
		}
	}

	/// <summary>
	/// Waits half a second, turns off the parent zone if one exists, then loads sceneToLoad
	/// directly, without switching to EmptyLoading or loading bundles.
	/// </summary>
	private IEnumerator LoadScene () {
		yield return new WaitForSeconds (0.5f);
		if (ParentZone_Controller._instance != null) {
			ParentZone_Controller._instance.EnableParentZone (false);
		}
		yield return SceneManager.LoadSceneAsync (sceneToLoad, LoadSceneMode.Single);
	}

	/// <summary>
	/// fadeWasActive true skips the visual fade and goes straight to the EmptyLoading scene, the
	/// bundle loading and the target scene.
	/// </summary>
	private IEnumerator FadeImage (CanvasScaler canvasScaler, Color fadeColor, bool fadeWasActive) {
		if (!fadeWasActive) {
			float curTime = 0;
			float step = 0;
			List<RectTransform> menuElements = new List<RectTransform>();

			// Assumes the canvas has a MenuScroll child; its menu elements are copied so they can
			// grow while the screen fades in.
			if (canvasScaler != null) {
				MenuScroll menuScroll = canvasScaler.GetComponentInChildren<MenuScroll> ();
				menuElements = menuScroll.menuElements.ToList();
			}

			// Alpha advances by a fixed 0.01 per frame rather than by elapsed time. With fadeTime
			// 0.2, step runs 0.05, 0.10 … 1.0. Meanwhile each menu element's scale grows by the
			// frame's deltaTime.
			while (curTime < fadeTime) {
				yield return new WaitForEndOfFrame ();
				foreach (RectTransform element in menuElements) {
					element.transform.localScale += Vector3.one * Time.deltaTime;
				}
				curTime += 0.01f;
				step = curTime / fadeTime;
				fadeImage.color = new Color (fadeColor.r, fadeColor.g, fadeColor.b, step);
			}

			// One animation is picked at random and started only when the array is non-empty;
			// ShowLoading stops and hides them again.
			if (animations.Length > 0) {
				GameObject randomAnim = animations [Random.Range (0, animations.Length)];
				randomAnim.GetComponent<LoadingAnimationController> ().PlayAnimation ();
				randomAnim.SetActive (true);
			}

			// The opaque backing is switched on before the overlay fades back out, so the screen
			// stays covered while the animation shows through.
			fadeBack.SetActive (true);
			while (curTime > 0f) {
				yield return new WaitForEndOfFrame ();
				curTime -= 0.01f;
				step = curTime / fadeTime;
				fadeImage.color = new Color (fadeColor.r, fadeColor.g, fadeColor.b, step);
			}
		}

		// Raises the priority of background loading for the async scene and bundle loads that
		// follow.
		Application.backgroundLoadingPriority = ThreadPriority.High;

		// An intermediate scene is loaded in Single mode so the previous scene is unloaded before
		// any bundles are loaded; OnLevelFinishedLoading reacts to its arrival.
		yield return SceneManager.LoadSceneAsync ("EmptyLoading", LoadSceneMode.Single);

		// systemMemorySize is in megabytes. Above 1800, every bundle group below is loaded and
		// bundles are kept between scenes. Otherwise all bundles are unloaded and only the group
		// whose name matches sceneToLoad is loaded.
		bool loadForEnoughMemory = SystemInfo.systemMemorySize > 1800;

		if (!loadForEnoughMemory) {
			UnloadBundles ();

			Resources.UnloadUnusedAssets ();
			yield return null;
		}

		// Each bundle is loaded only while its field is null, so bundles already held are reused.
		// Device-specific files get a suffix from the "device" preference, defaulting to "hd",
		// e.g. "/badges.hd".
		if (sceneToLoad == "Lobby" || loadForEnoughMemory) {
			AssetBundleCreateRequest bundle;

			if (badgesAssetBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/badges." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				badgesAssetBundle = bundle.assetBundle;
			}

			if (volcanoAnimationBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/volcanoanimation." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				volcanoAnimationBundle = bundle.assetBundle;
			}

			if (lobbyAssetsBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/lobbytextures");
				yield return bundle;
				lobbyAssetsBundle = bundle.assetBundle;
			}
				

			if (lobbyBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/lobbyscene"); 
				yield return bundle;
				lobbyBundle = bundle.assetBundle;
			}
		}


		// Volcano and badge bundles are also checked here, so reaching PathMap first still loads
		// them; if the lobby group already loaded them, the null checks skip them.
		if (sceneToLoad == "PathMap" || loadForEnoughMemory) {
			AssetBundleCreateRequest bundle;

			if (mapBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/mapscene"); 
				yield return bundle;
				mapBundle = bundle.assetBundle;
			}

			if (mapAssetsBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/maptextures");
				yield return bundle;
				mapAssetsBundle = bundle.assetBundle;
			}

			if (mapGeneralAssetBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/mapgeneral." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				mapGeneralAssetBundle = bundle.assetBundle;
			}

			if (volcanoAnimationBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/volcanoanimation." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				volcanoAnimationBundle = bundle.assetBundle;
			}

			if (badgesAssetBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/badges." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				badgesAssetBundle = bundle.assetBundle;
			}

			if (bookWormAssetBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/bookworm." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				bookWormAssetBundle = bundle.assetBundle;
			}

			if (mouthAnimAssetBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/mouthanim." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				mouthAnimAssetBundle = bundle.assetBundle;
			}

			if (fireCampAssetBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/firecamp." + PlayerPrefs.GetString("device","hd"));
				yield return bundle;
				fireCampAssetBundle = bundle.assetBundle;
			}
		}

		// The three tracing scenes share gamesBundle. Whichever of them loads first fetches it,
		// and the others reuse it.
		if (sceneToLoad == "ABCTrace" || loadForEnoughMemory) {
			AssetBundleCreateRequest bundle;

			if (gamesBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/gamesbundle"); 
				yield return bundle;
				gamesBundle = bundle.assetBundle;
			}

			if (lettersBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/lettersscene"); 
				yield return bundle;
				if (bundle == null) {
					Debug.Log ("Loading letters bundle error!!!");
				} else {
					lettersBundle = bundle.assetBundle;
				}
			}

		}

		if (sceneToLoad == "123Trace" || loadForEnoughMemory) {
			AssetBundleCreateRequest bundle;

			if (gamesBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/gamesbundle"); 
				yield return bundle;
				gamesBundle = bundle.assetBundle;
			}

			if (numbersBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/numbersscene"); 
				yield return bundle;
				if (bundle == null) {
					Debug.Log ("Loading letters bundle error!!!");
				} else {
					numbersBundle = bundle.assetBundle;
				}
			}

		}

		if (sceneToLoad == "ShapeTrace" || loadForEnoughMemory) {
			AssetBundleCreateRequest bundle;

			if (gamesBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/gamesbundle"); 
				yield return bundle;
				gamesBundle = bundle.assetBundle;
			}

			if (shapesBundle == null) {
				bundle = AssetBundle.LoadFromFileAsync(Application.streamingAssetsPath + bundlesFolder + "/shapesscene"); 
				yield return bundle;
				if (bundle == null) {
					Debug.Log ("Loading letters bundle error!!!");
				} else {
					shapesBundle = bundle.assetBundle;
				}
			}
		}

		// Runs only after every bundle needed for the target scene has finished loading.
		yield return SceneManager.LoadSceneAsync (sceneToLoad, LoadSceneMode.Single);
	}

	/// <summary>
	/// Unload(false) releases each bundle's data while leaving objects already loaded from it
	/// alive.
	/// </summary>
	private void UnloadBundles () {
		Debug.Log ("UnloadBundles!!");

		if (mapBundle != null) {
			mapBundle.Unload(false);
		}

		if (mapAssetsBundle != null) {
			mapAssetsBundle.Unload (false);
		}

		if (mapGeneralAssetBundle != null) {
			mapGeneralAssetBundle.Unload (false);
		}
			
		if (bookWormAssetBundle != null) {
			bookWormAssetBundle.Unload(false);
		}

		if (mouthAnimAssetBundle != null) {
			mouthAnimAssetBundle.Unload(false);	
		}

		if (fireCampAssetBundle != null) {
			fireCampAssetBundle.Unload(false);
		}

		if (lobbyBundle != null) {
			lobbyBundle.Unload(false);
		}

		if (lobbyAssetsBundle != null) {
			lobbyAssetsBundle.Unload(false);
		}

		if (lettersBundle != null) {
			lettersBundle.Unload(false);
		}

		if (numbersBundle != null) {
			numbersBundle.Unload(false);
		}

		if (shapesBundle != null) {
			shapesBundle.Unload(false);
		}

		if (gamesBundle != null) {
			gamesBundle.Unload(false);
		}

		if (volcanoAnimationBundle != null) {
			volcanoAnimationBundle.Unload(false);
		}

		if (badgesAssetBundle != null) {
			badgesAssetBundle.Unload(false);
		}
	}

	/// <summary>
	/// Switches to EmptyLoading without a fade or any bundle loading; the name is only stored in
	/// sceneToLoad here.
	/// </summary>
	public void LoadScene (string sceneName) {
		sceneToLoad = sceneName;
		SceneManager.LoadSceneAsync ("EmptyLoading", LoadSceneMode.Single);
	}
		
	/// <summary>
	/// Invoke finds HideLoading by its name string, so renaming that method breaks the delayed
	/// hide.
	/// </summary>
	public void HideLoadingInTime (float inTime) {
		Invoke ("HideLoading", inTime);
	}

	void HideLoading() {
    	ShowLoading(false);
	}

	/// <summary>
	/// With the default false this hides the screen. Every animation is stopped and deactivated
	/// whatever the value of show.
	/// </summary>
	public void ShowLoading (bool show = false) {
		fadeScreen.SetActive (show);

		for (int i = 0; i < animations.Length; i++) {
			 animations [i].GetComponent<LoadingAnimationController> ().StopAnimation ();
			 animations [i].SetActive (false);
		}
		
	}

	/// <summary>
	/// The sceneLoaded handler is subscribed while the object is enabled and removed on disable, so
	/// it is not registered twice.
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
	/// Each arrival at EmptyLoading turns off the parent zone, whichever path started the load.
	/// </summary>
	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {	
		if (scene.name == "EmptyLoading" && ParentZone_Controller._instance) {
			ParentZone_Controller._instance.EnableParentZone (false);
		}
	}
}
