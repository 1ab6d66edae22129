/*
 * Plays videos through an AVPro MediaPlayer and shares counters and flags with the VideoPlayer
 * base: index, MaxMoveToSee, loopIsActive, yes and timer. BuildVideoPlayer hands each request to
 * the NewVideoPlayer singleton, and PlayMovie opens and plays a URL. Start subscribes to
 * NewVideoPlayer's start and end events. When a video ends with loop active and a VideoSceneLogic
 * present, Next plays the following scene or series item, increments index and runs
 * AreYouStillWatching. Once index reaches MaxMoveToSee, playback pauses and a ten-second prompt
 * bar decides whether to resume or close the player. Fullscreen state scales the prompt, and
 * Escape or the video-end event leaves fullscreen.
 */
using DG.Tweening;
using RenderHeads.Media.AVProVideo;
using UnityEngine;

public class AvVideoPlayer : VideoPlayer
{
	#region Old editor

	public MediaPlayer mediaPlayer = null;

	private VideoSceneLogic temp;
	public CanvasGroup videoPlayerCanvas;

	public GameObject loopActiveFull;
	public GameObject loopDisactiveFull;
	public NewVideoPlayer newVideoPlayer;
	public bool inFullScreen;
	public CanvasGroup fullscreen;

	/// <summary>
	/// Records the flag that FixedUpdate reads and scales the still-watching prompt to 2x in
	/// fullscreen, or back to 1x otherwise.
	/// </summary>
	public void SetFullScreen(bool inFullScreen)
	{
		this.inFullScreen = inFullScreen;

		if (inFullScreen)
		{
			AraYouStillWatchingScreen.transform.localScale = Vector3.one * 2f;
		}
		else
		{
			AraYouStillWatchingScreen.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Caches the scene logic that next and previous navigation index into. For RTL languages, all
	/// three text fields get Assistant fonts through SetFont.
	/// </summary>
	private void Awake()
	{
		instance = this;
		languageDataSingleton = FindObjectOfType<LanguageDataSingleton>();
		temp = FindObjectOfType<VideoSceneLogic>();
		StartCoroutine(getChildCount());
		if (TextsHolder._instance.RTL)
		{
			SetFont(description);
			SetFont(videoName);
			SetFont(episodeName);
		}
	}

	public GameObject[] preButton;

	/// <summary>
	/// Events raised by NewVideoPlayer during the first 0.2 s are not received, because
	/// subscription happens only after this wait.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		yield return new WaitForSeconds(0.2f);
		newVideoPlayer.onVideoStart += OnVideoStart;
		newVideoPlayer.onVideoEnd += CloseFullScreen;
	}

	/// <summary>
	/// In fullscreen, Escape stops the media and then leaves fullscreen.
	/// </summary>
	private void FixedUpdate()
	{
		if (inFullScreen)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				mediaPlayer.Stop();
				CloseFullScreen();
			}
		}
	}

	/// <summary>
	/// The fade to alpha 0 takes one second through DOTween, but input is disabled at once.
	/// </summary>
	private void CloseFullScreen()
	{
		SetFullScreen(false);
		fullscreen.DOFade(0, 1);
		fullscreen.interactable = false;
		fullscreen.blocksRaycasts = false;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		newVideoPlayer.onVideoStart -= OnVideoStart;
	}

	/// <summary>
	/// Pauses any newly started video once index has reached the limit.
	/// </summary>
	private void OnVideoStart()
	{
		if (index >= MaxMoveToSee)
		{
			StopVideo();
		}
	}

	/// <summary>
	/// Resets the counter and sets yes, so the running FillBar returns without closing the player.
	/// </summary>
	public override void YesImStillWatching()
	{
		index = 0;
		mediaPlayer.Play();
		AraYouStillWatchingScreen.SetActive(false);
		yes = true;
	}

	/// <summary>
	/// Acts only at the limit and only if the prompt exists: it shows the prompt, pauses, starts
	/// the countdown and clears yes. The final WaitUntil completes immediately.
	/// </summary>
	protected override System.Collections.IEnumerator AreYouStillWatching()
	{
		if (index >= MaxMoveToSee)
		{
			if (AraYouStillWatchingScreen != null)
			{
				AraYouStillWatchingScreen.SetActive(true);

				StopVideo();
				StartCoroutine(FillBar());

				yes = false;
			}

			yield return new WaitUntil(() => { return true; });
		}
	}

	/// <summary>
	/// Fills the bar over ten seconds of frame time, so timer 2.5 gives fillAmount 0.25. It then
	/// resets timer and index. If yes was not set meanwhile, it hides the prompt, closes the player
	/// and, 0.1 s later, hides the fullscreen group instantly.
	/// </summary>
	public override System.Collections.IEnumerator FillBar()
	{
		while (timer < 10)
		{
			timer += Time.deltaTime;

			bar.fillAmount = timer / 10; //set bar value

			yield return null;
		}
		timer = 0;
		index = 0;

		if (yes == true) yield break;

		AraYouStillWatchingScreen.SetActive(false);
		CloseVideoPlayer();
		yield return new WaitForSeconds(0.1f);
		fullscreen.alpha = 0;
		fullscreen.interactable = false;
		fullscreen.blocksRaycasts = false;
	}

	/// <summary>
	/// Mirrors the base loop state onto the fullscreen toggle objects.
	/// </summary>
	public override void SetLoopActive()
	{
		base.SetLoopActive();
		if (loopIsActive == false)
		{
			loopActiveFull.SetActive(false);

			loopDisactiveFull.SetActive(true);
		}
		if (loopIsActive == true)
		{
			loopDisactiveFull.SetActive(false);
			loopActiveFull.SetActive(true);
		}
	}

	/// <summary>
	/// Both Semibold and Bold map to Assistant-Bold, and any unlisted font falls back to
	/// Assistant-Regular.
	/// </summary>
	private void SetFont(UnityEngine.UI.Text textComponent)
	{
		switch (textComponent.font.name)
		{
			case "SourceSansPro-Light":
				textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Light");
				break;
			case "SourceSansPro-Regular":
				textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");

				break;
			case "SourceSansPro-Semibold":
				textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");

				break;
			case "SourceSansPro-Bold":
				textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Bold");

				break;
			default:
				textComponent.font = Resources.Load<Font>("RTL_Fonts/Assistant-Regular");

				break;

		}
	}

	/// <summary>
	/// Looks up the scene logic again on each enable.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		temp = FindObjectOfType<VideoSceneLogic>();
	}

	public void SetReports(bool _isRecommended, bool _isPromoted)
	{
		isPromoted = _isPromoted;
		isRecommended = _isRecommended;
	}

	/// <summary>
	/// Hides the stats bar when one exists, keeps the id locally and forwards every argument to
	/// NewVideoPlayer.
	/// </summary>
	public override void BuildVideoPlayer(int _videoId, string _videoUrl, string _alternative_videoUrl, string _description, string _videoName, string _episodeName, string _lengh, Texture _sprite, bool isOnDrive = false)
	{
		if (StatsBar.instance)
		{
			StatsBar.instance.HideStatsBar();
		}
		videoId = _videoId;
		NewVideoPlayer.instance.BuildVideoPlayer(_videoId, _videoUrl, _alternative_videoUrl, _description, _videoName, _episodeName, _lengh, _sprite, isOnDrive);
	}

	[ContextMenu("CloseVideoPlayer")]

	public override void CloseVideoPlayer()
	{
		mediaPlayer.Stop();
		StartCoroutine(FadeOutPlayer());
		base.CloseVideoPlayer();
	}

	/// <summary>
	/// Lowers alpha by 0.1 every 0.05 s, so a fully visible canvas reaches zero after about ten
	/// steps, roughly 0.5 s.
	/// </summary>
	public System.Collections.IEnumerator FadeOutPlayer()
	{
		if (VideoSceneLogic.instance != null)
		{
			VideoSceneLogic.instance.backNavigationCanvas.SetActive(true);
		}
		videoPlayerCanvas.interactable = false;
		videoPlayerCanvas.blocksRaycasts = false;
		while (videoPlayerCanvas.alpha > 0)
		{
			yield return new WaitForSeconds(0.05f);
			videoPlayerCanvas.alpha -= 0.1f;
		}
	}

	/// <summary>
	/// Clears the loop flag and shows the inactive toggle directly, without calling
	/// base.SetLoopActive.
	/// </summary>
	public void StopLoop()
	{
		loopIsActive = false;

		loopDisactiveFull.SetActive(true);

		loopActiveFull.SetActive(false);
	}

	/// <summary>
	/// The loader appears only outside the downloads scene: the Luda variant for French, the
	/// Solrevex variant otherwise. The previous sleepTimeout is saved before the screen is kept
	/// awake.
	/// </summary>
	public override void PlayMovie(string videoLink)
	{
		tamp = FindObjectOfType<DownloadsScene_Logic>();

		if (videoLodaer != null && tamp == null)
		{
			if (languageDataSingleton.language != Language.french)
			{
				videoLodaer.gameObject.SetActive(true);
				videoLodaerSolrevex.gameObject.SetActive(true);
				videoLodaerLuda.gameObject.SetActive(false);
			}
			else
			{
				videoLodaer.gameObject.SetActive(true);
				videoLodaerLuda.gameObject.SetActive(true);
				videoLodaerSolrevex.gameObject.SetActive(false);
			}
		}

		deviceSleepTimeout = Screen.sleepTimeout;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		playButtonIcon.sprite = pauseSprite;
		movieControls.SetActive(true);
		showControlsButton.SetActive(true);

		mediaPlayer.OpenMedia(new MediaPath(videoLink, MediaPathType.AbsolutePathOrURL), true);
		mediaPlayer.Play();
	}

	/// <summary>
	/// With no AlertsSingleton present, nothing happens and the player stays open.
	/// </summary>
	protected override void CantLoadVideo()
	{
		if (AlertsSingleton._instance)
		{
			AlertsSingleton._instance.LoadingVideoError_PopUp_Show(true);
			CloseVideoPlayer();
		}

	}

	public override void PlayPause()
	{
		Debug.Log("playIsPress");
	}

	public override void PauseMovie()
	{
		Debug.Log("stop");
	}

	/// <summary>
	/// Pauses rather than stops, so the media position is kept.
	/// </summary>
	public override void StopVideo()
	{
		mediaPlayer.Pause();
	}

	public override void Update()
	{

	}

	public override void NextVideo()
	{
		if (loopIsActive)
		{

			StartCoroutine(Next());
		}
		else
		{
			StopVideo();
			CloseVideoPlayer();

		}

	}

	/// <summary>
	/// Recommended content advances by nextVideoIndex, while VideoElements replays curVideoIndex.
	/// Without scene logic, it uses SeriesSceneLogic's list.
	/// </summary>
	[ContextMenu("OnPressNext")]
	public void OnPressNext()
	{
		Debug.Log("next has pressd");
		if (temp != null)
		{
			Debug.Log("next has pressd vide");
			if (temp.IsRecommendedContent == true)
			{
				temp.recomended[temp.nextVideoIndex].PlayVideo();
			}
			else
			{
				temp.VideoElements[temp.curVideoIndex].PlayVideo();

			}
		}
		else
		{
			SeriesSceneLogic _temp = FindObjectOfType<SeriesSceneLogic>();
			if (_temp != null)
			{
				_temp.videosToDownload[_temp.nextVideoIndex].PlayVideo();
			}
		}

	}

	/// <summary>
	/// Recommended steps back one from curVideoIndex and VideoElements steps back two:
	/// curVideoIndex 5 plays VideoElements[3]. The series path uses preVideoIndex instead.
	/// </summary>
	[ContextMenu("OnPressPre")]
	public void OnPressPre()
	{
		if (temp != null)
		{
			if (temp.IsRecommendedContent == true)
			{
				temp.recomended[temp.curVideoIndex - 1].PlayVideo();
			}
			else temp.VideoElements[temp.curVideoIndex - 2].PlayVideo();
			temp.DisablePreButton();
		}
		else
		{
			Debug.Log("pre has preesd");
			SeriesSceneLogic _temp = FindObjectOfType<SeriesSceneLogic>();
			if (_temp != null)
			{
				Debug.Log("pre has preesd seires");
				_temp.videosToDownload[_temp.preVideoIndex].PlayVideo();
			}
		}
	}

	/// <summary>
	/// Scene lists wait 0.2 s more than the series path before playing. Afterwards the previous
	/// buttons are re-enabled, index is incremented and the limit is checked.
	/// </summary>
	protected override System.Collections.IEnumerator Next()
	{
		yield return new WaitForSeconds(0.2f);
		if (temp == null)
		{
			SeriesSceneLogic series = FindObjectOfType<SeriesSceneLogic>();
			series.videosToDownload[series.nextVideoIndex].PlayVideo();
			index++;
			StartCoroutine(AreYouStillWatching());
			yield break;
		}

		if (temp.IsRecommendedContent == true)
		{
			yield return new WaitForSeconds(0.2f);
			temp.recomended[temp.nextVideoIndex].PlayVideo();
		}
		else
		{
			yield return new WaitForSeconds(0.2f);
			temp.VideoElements[temp.curVideoIndex].PlayVideo();
		}

		for (int i = 0; i < preButton.Length; i++)
		{
			preButton[i].SetActive(true);
		}

		index++;
		StartCoroutine(AreYouStillWatching());
	}

	/// <summary>
	/// With loop active and scene logic present, it advances and resets the progress UI. Otherwise
	/// it resets the UI and runs CloseOnEnd.
	/// </summary>
	public override void OnEnd()
	{
		if (temp != null)
		{
			if (loopIsActive == true)
			{
				index++;
				StartCoroutine(Next());

				videoEnd = true;
				m_bFinish = true;

				progressBar.value = 0;
				curTimeText.text = "00:00";

				playButtonIcon.sprite = playSprite;
				return;
			}
		}
		videoEnd = true;
		m_bFinish = true;

		progressBar.value = 0;
		curTimeText.text = "00:00";

		playButtonIcon.sprite = playSprite;

		StartCoroutine(CloseOnEnd());
	}

	#endregion
}
