/*
 * Shows a series tile whose thumbnail loads from a "series_"-prefixed cache file, or is downloaded
 * and then cached, and opens that series on tap. SetElementData stores the id that GoToSeries
 * later writes into SeriesSceneLogic's static field before changing scene.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SeriesElement : MonoBehaviour
{
	public RawImage image;
	public GameObject loadingHolder;
	private int seriesID;

	public void SetElementData (string spriteUrl, int id) {
		seriesID = id;
		StartCoroutine (DownloadImage (spriteUrl));
	}

	IEnumerator DownloadImage (string spriteUrl) {
		if (spriteUrl != string.Empty) {
			string fileName = Utils.RequestUtils.GetFilenameFromUrl(spriteUrl);
			string path =Application.persistentDataPath + "/CachedImages/series_" + fileName;

			Texture2D tex;
			if (File.Exists (path)) {
				tex = new Texture2D (4, 4, TextureFormat.DXT1, false);
				WWW www = new WWW ("file:///" + path);
				yield return www;
				www.LoadImageIntoTexture (tex);
					SetSprite (tex);
				DestroyImmediate (www.texture);
				www.Dispose();
				// Each successful load ends by unloading assets that nothing references anymore.
				Resources.UnloadUnusedAssets ();
			}else{
				tex = new Texture2D (4, 4, TextureFormat.DXT1, false);

				WWW www = new WWW (spriteUrl);
				yield return www;

				if (www.error == null) {
					www.LoadImageIntoTexture (tex);

					CachedImages.Instance.SaveTextureToFile (tex, "series_" + fileName);
					SetSprite (tex);
				DestroyImmediate (www.texture);
				www.Dispose();
				Resources.UnloadUnusedAssets ();
				}else{
	                Debug.Log("[SeriesElement] www error" + www.error);
	                CheckConnection.instance.CheckInternetConnection();
	            }
			}
		}
	}

    private void SetSprite(Texture2D thumbnailSprite)
    {
		image.texture = thumbnailSprite;
		image.color = Color.white;
		loadingHolder.SetActive (false);
	}

	public void GoToSeries () {
		// Scroll positions are saved and the static id is set before any scene load starts. A
		// static field keeps its value across the scene change.
		VideoSceneLogic.instance.SaveScrollsPos ();
		SeriesSceneLogic.idSeries = seriesID;

		// With a GenericLoading instance, the change fades through a color first; without one, the
		// scene loads directly. From VideoScene the target is SeriesScene; from any other scene it
		// is AlbumScene.
		if(GenericLoading._instance != null) {
			if (SceneManager.GetActiveScene().name == "VideoScene"){
			// Dark blue fade, with each channel given as a 0-255 value divided by 255.
			GenericLoading._instance.FadeAndLoad(null, new Color (21.0f / 255.0f, 30.0f / 255.0f, 75.0f / 255.0f),"SeriesScene");
		}else{
			GenericLoading._instance.FadeAndLoad(null, new Color (246.0f / 255.0f, 161.0f / 255.0f, 33.0f / 255.0f),"AlbumScene");
		}

		} else {
			if (SceneManager.GetActiveScene().name == "VideoScene"){
				SceneManager.LoadScene ("SeriesScene");
			}else{
				SceneManager.LoadScene ("AlbumScene");
			}

		}
	}

}
