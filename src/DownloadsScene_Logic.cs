/*
 * Builds the downloads screen from two sources: paged server lists of downloadable videos, and the
 * local download tasks kept by DownloadsSingleton, which are shown as in-progress or
 * ready-for-offline entries. Start requests the first page and starts four self-rescheduling
 * Invoke loops: new tasks every 0.5 s, progress every 0.5 s, ready-section layout every 0.5 s and
 * removal of ready items every 60 s. Three lists hold the shared state, and completed tasks move
 * from the in-progress list to freshly spawned ready copies. OnEnable creates the lists before
 * Start runs, and a loop stops rescheduling itself if it finds its list null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DownloadsScene_Logic : MonoBehaviour {

	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy, so other components can reach the live screen; it
	/// is null while no screen exists.
	/// </summary>
	public static DownloadsScene_Logic instance;
	public RectTransform scrollContent;

	/// <summary>
	/// Section objects for the ready-offline area, switched on or off together by CheckIfReady
	/// depending on whether any ready element exists.
	/// </summary>
	public GameObject[] 					readyOffline_Gameobjects;
	public RectTransform 					readyContent_Holder;
	public RectTransform 					readyContent;
	public Text 							readyText;

	public RectTransform	 				toDownloadContent; 
	public Text 							toDownloadText;

	public GameObject 						downloadElement;
	public GameObject 						rtl_downloadElement; 
	public GameObject 						loadMore_bt;

	/// <summary>
	/// Offline copies spawned under readyContent; they are separate objects from the online
	/// elements, so removing one destroys it.
	/// </summary>
	private List<GameObject> 				readyElementsList;
	/// <summary>
	/// Holds the GameObjects of online elements from videosToDownload whose task is still in
	/// progress; the same objects stay in videosToDownload.
	/// </summary>
	private List<GameObject> 				downloadsElementsList;
	/// <summary>
	/// Every element spawned from server pages, in spawn order, across all loaded pages.
	/// </summary>
	private List<DownloadsElement> 			videosToDownload;
	/// <summary>
	/// While true, CheckTimeLeft skips its removal pass; NotPlayingMedia clears it.
	/// </summary>
	public bool								isPlaying;

	/// <summary>
	/// maxPages comes from the last successful page's pageCount; pageNumber starts at the int
	/// default 0 and only LoadMore advances it.
	/// </summary>
	private int                             maxPages;
    private int                             pageNumber;

	void OnEnable() {
		instance = this;
		readyElementsList = new List<GameObject>();
		downloadsElementsList = new List<GameObject>();
		videosToDownload = new List<DownloadsElement>();

		if(DownloadsSingleton._instance) {	DownloadsSingleton._instance.CheckDownloads();	}

		//LANGUAGE DEPENDED THINGS:
		if(!TextsHolder._instance.RTL) {
			readyText.alignment = TextAnchor.MiddleLeft;
			toDownloadText.alignment = TextAnchor.MiddleLeft;
		} 
		else {
			readyText.alignment = TextAnchor.MiddleRight;
			toDownloadText.alignment = TextAnchor.MiddleRight;
			// For RTL text the grids start in the upper right corner, so elements fill right to
			// left to match the right-aligned headings.
			toDownloadContent.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperRight;
			toDownloadContent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperRight;
			readyContent.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperRight;
			readyContent.GetComponent<GridLayoutGroup>().startCorner = GridLayoutGroup.Corner.UpperRight;
		}

		UserReports.instance.SendEntering_Downloads();
    }

	void OnDestroy() {
		instance = null;
	}

	void Start () {
		if(GenericLoading._instance) {	GenericLoading._instance.HideLoadingInTime(.5f);	}
		if(StatsBar.instance) { StatsBar.instance.ShowStatsBar(); }
		
		if(DownloadsSingleton._instance) {
			CheckIfNewDownloads();
		}
		// pageNumber is still 0 here, so this is the first page request; later pages are appended
		// by LoadMore.
		StartCoroutine(GetDownloadsPages(pageNumber));
		// Each of these three schedules itself with Invoke, so one call here starts its loop.
		CheckIfDownloaded();
		CheckIfReady();
		CheckTimeLeft();
    }

    #region SPAWN_DOWNLOADS
	/// <summary>
	/// Runs only if DownloadsSingleton existed at Start, then repeats every 0.5 s with no stop
	/// condition of its own.
	/// </summary>
	void CheckIfNewDownloads() {
		SpawnMedia();
		Invoke("CheckIfNewDownloads", .5f);
	}

	void SpawnMedia() {
		foreach(LocalDownload task in DownloadsSingleton._instance.localDownloads.downloads) {
			InstantiateMedia(task, task.completed);
		}
	}

	/// <summary>
	/// Returns early if the task's fileId is already in the ready or in-progress list, so repeated
	/// polls never duplicate entries. A completed task gets a new ready element. An unfinished task
	/// spawns nothing: it reuses the matching online element from videosToDownload, so if that
	/// video's page is not loaded yet nothing happens and the next poll tries again.
	/// </summary>
	void InstantiateMedia(LocalDownload downloadTask, bool isCompleted) {
		GameObject newMedia;
		if(readyElementsList != null) {
			for(int f = 0 ; f < readyElementsList.Count ; f++) {
				if(readyElementsList[f].GetComponent<DownloadsElement>().id == downloadTask.fileId) {
					return;
				}
			}
		}
		if(downloadsElementsList != null) {
			for(int f = 0 ; f < downloadsElementsList.Count ; f++) {
				if(downloadsElementsList[f].GetComponent<DownloadsElement>().id == downloadTask.fileId) {
					return;
				}
			}
		}
		if(isCompleted) {
			if(TextsHolder._instance.RTL==false) newMedia = (GameObject)Instantiate(downloadElement, readyContent);
			else newMedia = (GameObject)Instantiate(rtl_downloadElement, readyContent);

			newMedia.GetComponent<DownloadsElement>().SetDownloadBar(DownloadsSingleton._instance.GetAvailabilityPercent(downloadTask), DownloadsSingleton._instance.GetAvailabilityStringForTask(downloadTask));
			newMedia.GetComponent<DownloadsElement>().SetReadyForPlay_Offline();
			readyElementsList.Add(newMedia);
			newMedia.transform.localScale = Vector3.one;
			newMedia.transform.localPosition = Vector3.zero;

			if(newMedia.GetComponent<DownloadsElement>() != null) {
				newMedia.GetComponent<DownloadsElement>().SetElementData(downloadTask.fileId, 
																		 downloadTask.seriesName, 
																		 downloadTask.episodeName, 
																		 downloadTask.episodeLength, 
																		 DownloadsSingleton._instance.GetSpriteForTask(downloadTask), 
																		 downloadTask.localVideoUrl, 
																		 downloadTask.longDescription, 
																		 downloadTask, 
																		 downloadTask.fullName, 
																		 downloadTask.type, 
																		 downloadTask.show);
				// Rebuilding now makes the scroll content size include the new element in this
				// frame.
				LayoutRebuilder.ForceRebuildLayoutImmediate(scrollContent);
			}
		} 
		else {
			if(videosToDownload!=null) {
				for(int i = 0 ; i < videosToDownload.Count ; i++) {
					if(videosToDownload[i].id == downloadTask.fileId) {
						newMedia = videosToDownload[i].gameObject;

						// The label order flips with the text direction: at progress 42, LTR gives
						// "42 %" followed directly by the localized label, RTL gives the label, a
						// space, then "42%".
						string str = string.Empty;
						if(TextsHolder._instance.RTL==false) {
							str = DownloadsSingleton._instance.GetProgressForTask(downloadTask).ToString() + " %"  + TextsHolder._instance.GetTextForKey("time_completed", true); 
						} else {
							str = TextsHolder._instance.GetTextForKey("time_completed", true) + " " +  DownloadsSingleton._instance.GetProgressForTask(downloadTask).ToString() + "%";
						}

						newMedia.GetComponent<DownloadsElement>().SetDownloadBar(DownloadsSingleton._instance.GetProgressForTask(downloadTask), str);
						newMedia.GetComponent<DownloadsElement>().ShowDownload_Bar();
						downloadsElementsList.Add(newMedia);
					}
				}
			}
		}
	}

	/// <summary>
	/// For each in-progress element this finds its task. A completed task spawns a ready copy,
	/// refreshes the online element's data, calls DelayForPlay and drops the element from the
	/// in-progress list. An unfinished task only refreshes the progress bar. The break ends the
	/// task search once the matching task is handled.
	/// </summary>
	void CheckIfDownloaded() {
		if(downloadsElementsList==null) return;
		if(downloadsElementsList.Count != 0) {
			for(int i=0 ; i <downloadsElementsList.Count ; i++) {
				foreach(LocalDownload task in DownloadsSingleton._instance.localDownloads.downloads) {
					if(downloadsElementsList[i].GetComponent<DownloadsElement>().id == task.fileId) {
						if(task.completed) {
							GameObject newMedia;
							if(TextsHolder._instance.RTL==false) newMedia = (GameObject)Instantiate(downloadElement, readyContent);
							else newMedia = (GameObject)Instantiate(rtl_downloadElement, readyContent);

							newMedia.GetComponent<DownloadsElement>().SetDownloadBar(DownloadsSingleton._instance.GetAvailabilityPercent(task), DownloadsSingleton._instance.GetAvailabilityStringForTask(task));
							newMedia.GetComponent<DownloadsElement>().SetElementData(task.fileId, task.seriesName, task.episodeName, task.episodeLength, DownloadsSingleton._instance.GetSpriteForTask(task), task.localVideoUrl, task.longDescription, task, task.fullName, task.type, task.show);
							newMedia.GetComponent<DownloadsElement>().SetReadyForPlay_Offline();

							newMedia.transform.localScale = Vector3.one;
							newMedia.transform.localPosition = Vector3.zero;
							readyElementsList.Add(newMedia);
							// The holder height becomes the grid height plus 80, e.g. 400 gives
							// 480; copying it into preferredHeight makes the parent layout use the
							// new size.
							readyContent_Holder.sizeDelta = new Vector2(readyContent_Holder.rect.width,readyContent.rect.height + 80);
							readyContent_Holder.GetComponent<LayoutElement> ().preferredHeight = readyContent_Holder.rect.height;
							downloadsElementsList[i].GetComponent<DownloadsElement>().SetDownloadBar(DownloadsSingleton._instance.GetAvailabilityPercent(task), DownloadsSingleton._instance.GetAvailabilityStringForTask(task));
							downloadsElementsList[i].GetComponent<DownloadsElement>().SetElementData(task.fileId, task.seriesName, task.episodeName, task.episodeLength, DownloadsSingleton._instance.GetSpriteForTask(task), task.localVideoUrl, task.longDescription, task, task.fullName, task.type, task.show);
							downloadsElementsList[i].GetComponent<DownloadsElement>().DelayForPlay();
							downloadsElementsList.RemoveAt(i);					

							LayoutRebuilder.ForceRebuildLayoutImmediate(scrollContent);
							break;
						} 
						else {
							string str = string.Empty;
							if(TextsHolder._instance.RTL==false) {
								str = DownloadsSingleton._instance.GetProgressForTask(task).ToString() + "% "  + TextsHolder._instance.GetTextForKey("time_completed", true); 
							} else {
								str = TextsHolder._instance.GetTextForKey("time_completed", true) + " " +  DownloadsSingleton._instance.GetProgressForTask(task).ToString() + "%";
							}

							downloadsElementsList[i].GetComponent<DownloadsElement>().SetDownloadBar(DownloadsSingleton._instance.GetProgressForTask(task), str);
							break;
						}
					}
				}
			}
		}
		// Repeats every 0.5 s; the early return on a null list ends the loop.
		Invoke("CheckIfDownloaded", .5f);
	}

	/// <summary>
	/// Hides the ready section when it is empty; otherwise it shows the section and resizes the
	/// holder to the grid plus 80, every 0.5 s.
	/// </summary>
	void CheckIfReady() {
		if(readyElementsList == null) return;
		if(readyElementsList.Count==0) {
			for(int i=0 ; i < readyOffline_Gameobjects.Length ; i++) {
				readyOffline_Gameobjects[i].SetActive(false);
			}
		} else {
			for(int i=0 ; i < readyOffline_Gameobjects.Length ; i++) {
				readyOffline_Gameobjects[i].SetActive(true);
			}
			readyContent_Holder.sizeDelta = new Vector2(readyContent_Holder.rect.width,readyContent.rect.height + 80);
			readyContent_Holder.GetComponent<LayoutElement> ().preferredHeight = readyContent_Holder.rect.height;
		}
		Invoke("CheckIfReady", .5f);
	}

	/// <summary>
	/// Every 60 s, while nothing plays, this removes ready elements whose availability percent is
	/// exactly 100. It then asks DownloadsSingleton to check downloads.
	/// </summary>
	void CheckTimeLeft() {
		if(readyElementsList == null) return;
		if(readyElementsList.Count != 0 && !isPlaying) {
			for(int i=0 ; i <readyElementsList.Count ; i++) {
				foreach(LocalDownload task in DownloadsSingleton._instance.localDownloads.downloads) {
					if(readyElementsList[i].GetComponent<DownloadsElement>().id == task.fileId) {
						if(DownloadsSingleton._instance.GetAvailabilityPercent(task)==100) {
							// The list entry goes at once, while Unity destroys the GameObject at
							// the end of the frame.
							Destroy(readyElementsList[i].gameObject);
							readyElementsList.RemoveAt(i);
							LayoutRebuilder.ForceRebuildLayoutImmediate(scrollContent);
						}
						break;
					}
				}
			}
			DownloadsSingleton._instance.CheckDownloads();
		}
		Invoke("CheckTimeLeft", 60f);
	}

	public void NotPlayingMedia() {
		isPlaying = false;
	}

	#endregion

	/// <summary>
	/// Scene changes are blocked with a message while the "ram" preference is "few" and at least
	/// one simultaneous download is running. Otherwise the scene fades in through GenericLoading if
	/// it exists, or loads directly.
	/// </summary>
	public void ChangeScene(string scene) {
		if(PlayerPrefs.GetString("ram") == "few" && DownloadsSingleton._instance.simultaneousDownloads > 0) {
			AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("ram_subtitle", true), false);
			return;
		}
		if(GenericLoading._instance) {	GenericLoading._instance.FadeAndLoad(null, new Color(.53333336f, .80784315f, 1f), scene);	}
		else { SceneManager.LoadScene(scene); }
	}

	#region PAGES
	/// <summary>
	/// Fetches one page of downloadable videos. When page 0 fails it falls back to the cached copy of
	/// page 0, and only a successful page 0 refreshes that cache.
	/// </summary>
	IEnumerator GetDownloadsPages(int pageNum) {
		// The form sends the page index and child id; two extra header pairs from ServerData are
		// added to the form's own headers.
		WWWForm form = new WWWForm();
		form.AddField("page", pageNum.ToString());
		form.AddField("id_child", ChildData.childId);
		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getDownloadsPages, rawData, headers);
		yield return www;
		// A network error and an empty body both count as failure; CheckInternetConnection shows
		// the connecting alert and starts its own ping.
		if(www.error != null || string.IsNullOrEmpty(www.text)) {
			//error
			Debug.Log("[DownloadsScene_Logic] GetDownloads error");
			CheckConnection.instance.CheckInternetConnection();
			
			// The cached list is shown only for page 0 and only when the body is empty, not for
			// every error. The load-more button is hidden because later pages are never cached.
			if(string.IsNullOrEmpty(www.text) && pageNum == 0) {
				//load more sould not be visible if we have cached scene
				loadMore_bt.SetActive(false);
				DownloadsPage page = JsonUtility.FromJson<DownloadsPage>(CachedVideoDesc.Instance.LoadCachedDesc("DownloadsDescData"));
				SpawnVideosToDownload(page);
			}
		} else {
			DownloadsPage page = JsonUtility.FromJson<DownloadsPage>(www.text);
			// A failed response spawns nothing; only the "user blocked" message shows a popup, any
			// other message is just logged.
			if(page.success == false) {
				if(page.message == "user blocked")
				{
					AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
				}
				Debug.Log("[DownloadsScene_Logic]GetDownloadsPages not success");
			} else {
				Debug.Log("[DownloadsScene_Logic]GetDownloadsPages success");
				if (pageNum==0) {
					CachedVideoDesc.Instance.SaveCachedDesc("DownloadsDescData", www.text);
					Debug.Log("CACHED VERSION SAVED!");
				}

				// The page count bounds LoadMore, and the server can hide the load-more button
				// through load_more_btn.
				maxPages = page.pageCount;
				if(page.load_more_btn == false) {
					loadMore_bt.SetActive(false);
				}
				SpawnVideosToDownload(page);
			}
		}
	}

	/// <summary>
	/// A null page or a null video array ends quietly. Each video becomes an online element and is
	/// appended to videosToDownload, which is where InstantiateMedia looks for in-progress matches.
	/// </summary>
	public void SpawnVideosToDownload(DownloadsPage data) {
		if(data == null || data.videos == null) return;
		for(int i=0 ; i < data.videos.Length ; i++) {
			GameObject newVideo;
			if(TextsHolder._instance.RTL==false) {
				newVideo = (GameObject)Instantiate(downloadElement, toDownloadContent);
			} 
			else { 
				newVideo = (GameObject)Instantiate(rtl_downloadElement, toDownloadContent); 
			}
			newVideo.transform.localScale = Vector3.one;
			newVideo.transform.localPosition = Vector3.zero;
			DownloadsPage.VideosOnPage v = data.videos[i];
			newVideo.GetComponent<DownloadsElement>().SetElementData_Online(v.fileId, v.thumbnailLink, v.seriesName, v.episodeName, v.episodeLength, v.streamMainLink, v.streamAlternativeLink, v.longDescription, false, v.fullName, v.accessible, false, v.show, v.a_name, v.type, v.download_sd, v.download_hd, v.download_full_hd);
			videosToDownload.Add(newVideo.GetComponent<DownloadsElement>());
		}
		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollContent);
	}

	/// <summary>
	/// With maxPages 3, pageNumber 2 requests page 3, and at 3 nothing happens; since counting
	/// starts at 0, pages 0 through maxPages can be requested.
	/// </summary>
	public void LoadMore() {
		if(pageNumber + 1 <= maxPages) {
			pageNumber ++;
			StartCoroutine(GetDownloadsPages(pageNumber));
		}
	}
	#endregion

	#region CheckingVideos
	/// <summary>
	/// Sends one status code to all three lists: only code 1 removes entries from the in-progress
	/// and ready lists, while every code reaches the matching online elements through
	/// ChengeDownloadStatus.
	/// </summary>
	public void CheckDownloadStatus(int _id, int _codeId) {
		CheckDownloadingVideos(_id, _codeId);
		CheckReadyVideos(_id, _codeId);
		CheckToDownloadVideos(_id, _codeId);
	}

	public void CheckDownloadingVideos(int _id, int _codeId) {
		if(_codeId==1) {
			if(downloadsElementsList==null) return;
			for(int i = 0 ; i < downloadsElementsList.Count ; i++) {
				if(downloadsElementsList[i].GetComponent<DownloadsElement>().id == _id) {
					// Only the list entry is removed; the GameObject stays because it is still the
					// online element in videosToDownload.
					downloadsElementsList.RemoveAt(i);
				}
			}
		}
	}

	public void CheckReadyVideos(int _id, int _codeId) {
		if(_codeId==1) {
			if(readyElementsList==null) return;
			for(int i = 0 ; i < readyElementsList.Count ; i++) {
				if(readyElementsList[i].GetComponent<DownloadsElement>().id == _id) {
					// Ready entries are separate copies, so they are destroyed as well as dropped
					// from the list.
					Destroy( readyElementsList[i].gameObject );
					readyElementsList.RemoveAt(i);
				}
			}
		}
	}

	public void CheckToDownloadVideos(int _id, int _codeId) {
		for(int i = 0 ; i < videosToDownload.Count ; i++) {
			if(videosToDownload[i].id == _id) {
				Debug.Log("video element found");
				videosToDownload[i].ChengeDownloadStatus(_codeId);
			}
		}
	}

	/// <summary>
	/// Calls UnlockElement on every online element from every loaded page.
	/// </summary>
	public void UnlockElements() {
		for(int i = 0 ; i < videosToDownload.Count ; i++) {
			videosToDownload[i].UnlockElement();
		}
	}
	#endregion
}
