/*
 * Keeps one persistent instance that drives the app's on-screen alerts: an animated banner for
 * connection and download status, and many popup objects that are switched on and off. Each banner
 * method stops this object's coroutines, recolors the background, sets up or hides the dismiss and
 * try-again buttons, sets localized text and fires the animator's "Show" trigger, usually with a
 * coroutine that fires "Hide" three seconds later. Popup methods mostly set a popup's active state
 * and pass the user's choice on to other singletons for downloads, the parent zone, connection
 * checks and registration. Two coroutines post forms to the server, one to list logged-in devices
 * and one to log out, and the mail methods send a message over SMTP. For right-to-left languages,
 * the localized pieces are joined in reverse order.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Net.Mail;
using System.Net;

public class AlertsSingleton : MonoBehaviour
{
	/// <summary>
	/// Set by Awake to the first instance. Other classes, and ILogOut itself, reach the alerts
	/// through it.
	/// </summary>
	public static AlertsSingleton _instance;

	// Video Alerts
	public Animator alertAnimator;
	public Image alertBack;
	public Color redColor, blueColor, greenColor;
	public Button dismissButton, tryAgainButton;
	public GameObject loadingAnimation;
	public Text alertText;

	// Other Alerts & Pop Ups
	[Space]
	public GameObject loadingVideoError_PopUp;
	public GameObject limitExceeded_PopUp;
	public Text limitText;
	public GameObject noticeAvailability_PopUp;
	public GameObject pathCompleted_PopUp;
	public Text availabilityTime;
	public GameObject notAvailable_PopUp;
	public GameObject noFacebookMail_PopUp;
	public GameObject deviceLimit_PopUp;
	public GameObject device_Prefab;
	public RectTransform device_content;
	/// <summary>
	/// Rows created by the last successful GetDevices. DevicesLimit_PopUp_Show destroys them before
	/// it fetches again, so the list never holds stale entries from an earlier fetch.
	/// </summary>
	private GameObject[] devices;
	public GameObject noChildren_PopUp;
	public Button[] noChildren_Bt;
	public GameObject resetPath_PopUp;
	public Text resetPath_text;
	public GameObject serverMessage_PopUp;
	public Text serverMessage_text;
	public GameObject changeMail_PopUp;
	public GameObject kidsLimit_PopUp;
	public Text kidsLimit_text;
	/// <summary>
	/// Set to true only by ServerMessage_PopUp_Show and reset only by a successful logout. While it
	/// is true, every hide of the server message starts a logout.
	/// </summary>
	bool isBlocked;
	public GameObject deleteMedia_PopUp;
	/// <summary>
	/// Id saved when the delete popup opens and used when the user confirms. If the popup was never
	/// shown, it keeps the default 0.
	/// </summary>
	private int mediaId;
	public GameObject resetPassword_PopUp;
	public Text resetPassword_text;
	public GameObject subscriptionFailed_PopUp;
	public Text subscriptionFailed_Title;
	public Text subscriptionFailed_Text;
	public Text subscriptionFailed_BtnText;
	public GameObject subscriptionSucceded_PopUp;
	public Text subscriptionSucceded_Title;
	public Text subscriptionSucceded_Text;
	public Text subscriptionSucceded_BtnText;
	public GameObject downloadsActive_PopUp;
	public GameObject connectionEstablished_PopUp;
	public GameObject connectionEstablished_button;
	public GameObject detailsUpdated_PopUp;
	public GameObject cantSaveGame_PopUp;
	public GameObject noInternetVideo_PopUp;
	public Button noInternetVideo_button;
	public GameObject noInternet_PopUp;

	public GameObject updateVersion_PopUp;


	public GameObject windowsStartSubscribe;
	public GameObject windowsEndSubscribe;

	public GameObject deleteTheAccountHolder;
	public GameObject deleteTheAccountConformation;
	public GameObject deleteTheAccountButtonYes;
	public GameObject deleteTheAccountButtonNo;

	// ***** Awake ***** \\
	private void Awake()
	{
		// The first instance wins and survives scene loads. A copy placed in a later scene
		// destroys its own game object, so only one set of alert UI stays alive.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else if (_instance != this)
			Destroy(this.gameObject);
	}


    // ***** Alerts ***** \\

    #region ** Offline/Online Alerts **

	public void ShowNoInternet()
	{
		// StopAllCoroutines cancels a pending auto-dismiss from an earlier banner so it cannot
		// hide this one early. It also stops any GetDevices or ILogOut coroutine running on this
		// object.
		StopAllCoroutines();
		alertBack.color = redColor;
		dismissButton.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("dwl_btn_dismiss");
		// Both buttons are shared by every banner, so old runtime listeners are removed first.
		// Without this, a click here could also run a previous banner's handler, such as
		// Redownload.
		dismissButton.onClick.RemoveAllListeners();
		dismissButton.onClick.AddListener(() => DismissAlert());
		dismissButton.gameObject.SetActive(true);
		tryAgainButton.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("dwl_btn_try_again");
		tryAgainButton.onClick.RemoveAllListeners();
		tryAgainButton.onClick.AddListener(() => Reconnect());
		tryAgainButton.gameObject.SetActive(true);
		loadingAnimation.SetActive(false);
		alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_no_connection");
		alertAnimator.SetTrigger("Show");
		// Hides the banner after 3 seconds unless the user taps first. DismissAlert stops this
		// coroutine when it runs.
		StartCoroutine(DismissAlertInTime(3));
	}

	/// <summary>
	/// No auto-dismiss is scheduled, so this banner stays until another banner replaces it or
	/// something calls DismissAlert.
	/// </summary>
	public void ShowConnectingInternet()
	{
		StopAllCoroutines();
		alertBack.color = blueColor;
		dismissButton.gameObject.SetActive(false);
		tryAgainButton.gameObject.SetActive(false);
		alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_connecting");
		loadingAnimation.SetActive(true);
		alertAnimator.SetTrigger("Show");
	}

	public void ShowConnectedInternet()
	{
		StopAllCoroutines();
		alertBack.color = greenColor;
		dismissButton.gameObject.SetActive(false);
		tryAgainButton.gameObject.SetActive(false);
		alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_connecred");
		loadingAnimation.SetActive(false);
		alertAnimator.SetTrigger("Show");
		StartCoroutine(DismissAlertInTime(3));
	}

	public void ShowDownloadFailed(string fileName, int fileId)
	{
		StopAllCoroutines();
		alertBack.color = redColor;
		dismissButton.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("dwl_btn_dismiss");
		dismissButton.onClick.RemoveAllListeners();
		// fileId is captured by both lambdas. Dismissing clears errored downloads through
		// DownloadsSingleton, and try-again restarts this id.
		dismissButton.onClick.AddListener(() => DismissAlertAndCloseDownload(fileId));
		dismissButton.gameObject.SetActive(true);
		tryAgainButton.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("dwl_btn_try_again");
		tryAgainButton.onClick.RemoveAllListeners();
		tryAgainButton.onClick.AddListener(() => Redownload(fileId));
		tryAgainButton.gameObject.SetActive(true);
		loadingAnimation.SetActive(false);

		// Left to right, the text reads downloading, name, failed. Right to left, the two
		// localized parts swap and the name is passed through FlipText.FlipString.
		if (!TextsHolder._instance.RTL)
			alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_downloading") + " " + fileName + " " + TextsHolder._instance.GetTextForKey("dwl_status_failed");
		else
			alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_failed") + " " + FlipText.FlipString(fileName) + " " + TextsHolder._instance.GetTextForKey("dwl_status_downloading");

		alertAnimator.SetTrigger("Show");
		// When the timer runs out, the download is closed just as if the user had tapped dismiss.
		StartCoroutine(DismissAlertInTimeAndCloseDownload(3, fileId));

	}

	public void ShowDownloadSucceded(string fileName, int hoursAvailable)
	{
		bool isVideoPlayerActive = false;
		GameObject videoPlayer = GameObject.FindGameObjectWithTag("VideoPlayer");

		if (videoPlayer != null)
			if (videoPlayer.activeSelf == true)
				isVideoPlayerActive = true;


		// The banner is used everywhere except DownloadScene with no active video player. In that
		// one case the larger availability popup opens instead.
		if (SceneManager.GetActiveScene().name != "DownloadScene" || isVideoPlayerActive == true)
		{
			StopAllCoroutines();
			alertBack.color = greenColor;
			dismissButton.gameObject.SetActive(false);
			tryAgainButton.gameObject.SetActive(false);

			// With a name "Clip" and 48 hours, the left-to-right text is "Clip", the be_available
			// text, "48", then the hours text, each separated by a space.
			if (!TextsHolder._instance.RTL)
				alertText.text = fileName + " " + TextsHolder._instance.GetTextForKey("dwl_status_be_available") + " " + hoursAvailable.ToString() + " " + TextsHolder._instance.GetTextForKey("dwl_status_hours");
			else
				alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_hours") + " " + hoursAvailable.ToString() + " " + TextsHolder._instance.GetTextForKey("dwl_status_be_available") + " " + FlipText.FlipString(fileName);

			loadingAnimation.SetActive(false);
			alertAnimator.SetTrigger("Show");
			StartCoroutine(DismissAlertInTime(3));

		}
		else
		{
			if (!TextsHolder._instance.RTL)
				availabilityTime.text = fileName + " " + TextsHolder._instance.GetTextForKey("dwl_status_be_available") + " " + hoursAvailable.ToString() + " " + TextsHolder._instance.GetTextForKey("dwl_status_hours");
			else
				availabilityTime.GetComponent<DescriptionAlignment>().SetText(fileName + " " + TextsHolder._instance.GetTextForKey("dwl_status_be_available", false) + " " + hoursAvailable.ToString() + " " + TextsHolder._instance.GetTextForKey("dwl_status_hours", false));

			noticeAvailability_PopUp.SetActive(true);
		}
	}

	public void ShowDownloadingNow()
	{
		StopAllCoroutines();
		alertBack.color = blueColor;
		dismissButton.gameObject.SetActive(false);
		tryAgainButton.gameObject.SetActive(false);
		alertText.text = TextsHolder._instance.GetTextForKey("dwl_status_now");
		loadingAnimation.SetActive(true);
		alertAnimator.SetTrigger("Show");
		// The spinner is shown, but unlike the connecting banner this one still hides itself after
		// 3 seconds.
		StartCoroutine(DismissAlertInTime(3));
	}

	IEnumerator DismissAlertInTime(float timeToDismiss)
	{
		yield return new WaitForSeconds(timeToDismiss);
		DismissAlert();
	}

	IEnumerator DismissAlertInTimeAndCloseDownload(float timeToDismiss, int fileId)
	{
		yield return new WaitForSeconds(timeToDismiss);
		DismissAlertAndCloseDownload(fileId);
	}

	void DismissAlert()
	{
		// Stopping the coroutines first means a pending timer cannot fire a second Hide later.
		StopAllCoroutines();
		alertAnimator.SetTrigger("Hide");
	}
	void Reconnect()
	{
		StopAllCoroutines();
		// Only starts a new check. The banner stays as it is until CheckConnection calls back into
		// one of the Show methods.
		CheckConnection.instance.CheckInternetConnection();
	}
	void DismissAlertAndCloseDownload(int fileId)
	{
		StopAllCoroutines();
		alertAnimator.SetTrigger("Hide");
		DownloadsSingleton._instance.DeleteErrorDownloads();
	}
	void Redownload(int fileId)
	{
		StopAllCoroutines();
		// Switches the banner to the downloading state before asking DownloadsSingleton to restart
		// this id. ShowDownloadingNow also resets the buttons' visibility.
		ShowDownloadingNow();
		DownloadsSingleton._instance.Redownload(fileId);
	}
    #endregion

    #region ** Video Complete Pop Ups **

	// Availability Time
	public void AvailabilityTime_PopUp_Hide()
	{
		noticeAvailability_PopUp.SetActive(false);
	}

	// Loading Video Error
	public void LoadingVideoError_PopUp_Show(bool val)
	{
		loadingVideoError_PopUp.SetActive(val);
        // Closing the error popup brings the stats bar back. Opening it leaves the stats bar as it
        // is.
        if (val == false)
        {
			StatsBar.instance.ShowStatsBar();
        }
	}
    #endregion

    #region ** Device Limit Pop Up **
	public void PathCompleted_PopUp_Show(bool val)
	{
		pathCompleted_PopUp.SetActive(val);
	}

	public void LimitExceeded_PopUp_Show(bool val)
	{
		// The text is rebuilt from MainConfig.Instance.downloadLimit on every call, even when val
		// hides the popup. The limit sits between the exceed and size texts, with their order
		// swapped for right-to-left.
		if (!TextsHolder._instance.RTL)
			limitText.text = TextsHolder._instance.GetTextForKey("dwl_status_exceed") + " " + MainConfig.Instance.downloadLimit.ToString() + " " + TextsHolder._instance.GetTextForKey("dwl_status_size");
		else
			limitText.text = TextsHolder._instance.GetTextForKey("dwl_status_size") + " " + MainConfig.Instance.downloadLimit.ToString() + " " + TextsHolder._instance.GetTextForKey("dwl_status_exceed");

		limitExceeded_PopUp.SetActive(val);
	}

	// No available to you
	public void NotAvailable_PopUp_Show(bool val)
    {
		notAvailable_PopUp.SetActive(val);
    }

	// facebook mail
	public void NoFacebookMail_PopUp_Show(bool val)
	{
		noFacebookMail_PopUp.SetActive(val);
	}


	// Devices Limit Reached
	public void DevicesLimit_PopUp_Show(bool val)
	{

		// On show, old device rows are destroyed and a new fetch starts. Unity delays Destroy to
		// the end of the frame, so the old rows are gone before the new ones arrive.
		deviceLimit_PopUp.SetActive(val);

		if (val)
		{
            if (devices != null) 
			{
				for (global::System.Int32 i = 0; i < devices.Length; i++)
				{
					Destroy(devices[i]);
				}
			}

			StartCoroutine(GetDevices());
		}

	}

	// Get logged devices
	IEnumerator GetDevices()
	{
		// Posts id_user and adds the two header pairs from ServerData to the form's own headers.
		WWWForm form = new WWWForm();
		form.AddField("id_user", UserData.userId);
		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;

		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.userDevices, rawData, headers);
		yield return www;

		// A network error or an empty body only logs and asks CheckConnection to re-check. The
		// popup stays open without rows.
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[AlertSing] registration error");
			CheckConnection.instance.CheckInternetConnection();
		}
		else {
			UserDevices userDevices = JsonUtility.FromJson<UserDevices>(www.text);
			// A response with success false is only logged, and the previous array keeps its
			// destroyed entries.
			if (!userDevices.success) {
				Debug.Log("[AlertSing] GetDevices error");
			} else {

				// Builds one new row per logged device under device_content, and gives each
				// DeviceObject its name, model and udid.
				devices = new GameObject[userDevices.logged_devices.Length];
				// create the list of devices
				for (int i = 0; i < userDevices.logged_devices.Length; i++) { 
				
				devices[i] = Instantiate(device_Prefab, device_content);
					devices[i].GetComponent<DeviceObject>().SetDevice_Data(userDevices.logged_devices[i].device_name, userDevices.logged_devices[i].device_model, userDevices.logged_devices[i].device_udid);
                
			    }
			}
		}

	}

	// No Children Added
	public void NoChildren_PopUp_Show(bool val)
	{
		noChildren_PopUp.SetActive(val);
        // The popup's buttons can be clicked only while it is visible, and turn off again when it
        // hides.
        for (int i = 0; i < noChildren_Bt.Length; i++)
        {
			noChildren_Bt[i].interactable = val;
		}
	}

	public void NoChildren_GotIt()
	{
		ParentZone_Controller._instance.noChildren = true;
		ParentZone_Controller._instance.ShowHide_ParentZone();
	}

	public void NoChildren_Close()
	{
		// The buttons are disabled first so further taps cannot start a second default creation.
		for (int i = 0; i < noChildren_Bt.Length; i++)
		{
			noChildren_Bt[i].interactable = false;
		}

		// Create Defatult Child with user name
		if (UserData.userId != 0)
		{
			ParentZone_Controller._instance.CreateDefault_Child();
		}
        else
        {
			ParentZone_Controller._instance.CreateDefault_User();
        }
	}

	// Reset Path
	public void ResetPath_PopUp_Show(string name)
	{
		resetPath_PopUp.SetActive(true);

		// The right-to-left branch keeps the same word order and passes false as GetTextForKey's
		// second argument to both keys, leaving layout to DescriptionAlignment.
		if(!TextsHolder._instance.RTL)
			resetPath_text.text = TextsHolder._instance.GetTextForKey("dwl_status_reset", true) + " " + name + " " + TextsHolder._instance.GetTextForKey("dwl_status_inf_ach", true);
		else
			resetPath_text.GetComponent<DescriptionAlignment>().SetText(TextsHolder._instance.GetTextForKey("dwl_status_reset", false) + " " + name + " " + TextsHolder._instance.GetTextForKey("dwl_status_inf_ach", false));
	}

	public void ResetPath_PopUp_Hide()
	{
		resetPath_PopUp.SetActive(false);
	}

	public void ResetPath()
	{
		ParentZone_Controller._instance.curriculum.Reset_Path();
	}

	// Message from server
	public void ServerMessage_PopUp_Show(string message, bool _isBlocked = false)
	{
		serverMessage_PopUp.SetActive(true);
		serverMessage_text.text = message;
		// Passing false never clears a block set earlier, so the flag is sticky until a successful
		// logout.
		if (_isBlocked)
		{
			isBlocked = _isBlocked;
		}
		
	}

	public void ServerMessage_PopUp_Hide()
	{
		serverMessage_PopUp.SetActive(false);
		// The text is cleared on hide. If the message was a block, closing it starts a logout.
		serverMessage_text.text = string.Empty;

		if (isBlocked)
		{
			LogOut();
		}
	}

	public void LogOut()
	{
		StartCoroutine(ILogOut());
	}

	/// <summary>
	/// Sends the device id stored in PlayerPrefs under "deviceUniqueId" and the parent id, with the
	/// same ServerData header pairs as GetDevices.
	/// </summary>
	IEnumerator ILogOut()
	{
		WWWForm form = new WWWForm();
		form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
		form.AddField("id_parent", UserData.userId);

		Dictionary<string, string> headers = form.headers;

		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.logout, rawData, headers);
		yield return www;

		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection();
		}
		else
		{
			SolrevexAuth auth = JsonUtility.FromJson<SolrevexAuth>(www.text);

			if (!auth.success)
			{
				// A "user blocked" reply reopens the server message with the blocked flag set, so
				// closing it tries the logout again. Any other failure is only logged.
				if(auth.message == "user blocked")
                {
					_instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
				}

				Debug.Log("not success");
				yield break;
			}
			else
			{
				Debug.Log("success");
				// On success, the blocked flag, the parent zone, the stats bar, user and child
				// data and the lobby menu index are all reset before the LogIn scene loads.
				isBlocked = false;
				ParentZone_Controller._instance.HideParentZone_Reset();
				StatsBar.instance.HideStatsBar();
				UserData.Instance.ResetUser();
				ChildData.Instance.ResetChild();
				Lobby.menuIndex = 0;

				// When GenericLoading exists, the LogIn scene loads through its fade; otherwise it
				// loads directly. Dividing each color channel by 255 puts it in Unity's 0–1 range.
				if (GenericLoading._instance)
					GenericLoading._instance.FadeAndLoad(null, new Color(222.0f / 255.0f, 111.0f / 255.0f, 45.0f / 255.0f), "LogIn");
				else
					SceneManager.LoadScene("LogIn");

				yield break;
			}

		}

	}

	public void ChangeMail_PopUp_Show()
	{
		changeMail_PopUp.SetActive(true);
	}

	public void ChangeMail_PopUp_Hide()
	{
		changeMail_PopUp.SetActive(false);
		// Switches the account panel from the subscription toggle to the details toggle.
		// SetToggleZone then applies the new toggle states.
		ParentZone_Controller._instance.myAccount.subscriptionToggle.isOn = false;
		ParentZone_Controller._instance.myAccount.detailsToggle.isOn = true;
		ParentZone_Controller._instance.myAccount.SetToggleZone();
	}


	/// <summary>
	/// ContextMenu lets this run from the component's Inspector menu. Alpha is set back to 1
	/// because SendMail sets it to 0.
	/// </summary>
	[ContextMenu("testSometings")]
	public void DeleteTheAccount()
	{
		deleteTheAccountHolder.SetActive(true);
		deleteTheAccountHolder.GetComponent<CanvasGroup>().alpha = 1;
		deleteTheAccountHolder.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("ram_subtitle");
		deleteTheAccountButtonYes.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("con_btn_got_it");
		deleteTheAccountButtonNo.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("discon_chr_btn_cancel");
	}

		// Kids Limit Reached
		public void KidsLimit_PopUp_Show(int val)
	{
		// Puts the number after the subtitle, or before it for right-to-left languages. The text
		// is set before the popup is shown.
		if(!TextsHolder._instance.RTL)
			kidsLimit_text.text = TextsHolder._instance.GetTextForKey("kids_lmt_subtitle") + " " + val.ToString();
		else
			kidsLimit_text.text = val.ToString() + " " + TextsHolder._instance.GetTextForKey("kids_lmt_subtitle");

		kidsLimit_PopUp.SetActive(true);
	}

	public void KidsLimit_PopUp_Hide()
	{
		kidsLimit_PopUp.SetActive(false);
        // In the LogIn scene, closing this popup continues the login flow through
        // RegistrationSystem.GetFirstChild.
        if (SceneManager.GetActiveScene().name == "LogIn")
        {
			RegistrationSystem._instance.GetFirstChild();
		}
	}
	#endregion

	#region ** Download Manager Pop Ups **
	// Download Manager Pop Ups
	public void DeleteMedia_PopUp_Show(int id)
	{
		mediaId = id;
		deleteMedia_PopUp.SetActive(true);
	}

	public void DeleteMedia_PopUp_Hide()
	{
		deleteMedia_PopUp.SetActive(false);
	}

	public void DeleteMedia_PopUp_Delete()
	{
		deleteMedia_PopUp.SetActive(false);
		// Deletes the task whose id was saved by the last DeleteMedia_PopUp_Show.
		DownloadsSingleton._instance.DeleteDownloadTaskByID(mediaId);
	}
	#endregion

	#region ** Reset Password Pop Up **
	public void ResetPassword_PopUp_Show(string message)
	{
		resetPassword_text.GetComponent<DescriptionAlignment>().SetText(message);
		resetPassword_PopUp.SetActive(true);
	}

	public void ResetPassword_PopUp_Hide()
	{
		resetPassword_PopUp.SetActive(false);
	}
	#endregion

	#region ** Subscription Pop Ups **
	public void SubscriptionFailed_Show(bool show)
	{
		subscriptionFailed_PopUp.SetActive(show);
	}

	public void SubscriptionSucceded_Show(bool show)
	{
		subscriptionSucceded_PopUp.SetActive(show);
	}
	#endregion

	#region ** Downloads Avtive ** 
	public void DownloadsActive_PopUp_Show(bool show)
	{
		downloadsActive_PopUp.SetActive(show);
	}
	#endregion

	#region ** Connection Lost -> Established Pop Up **

	public void ConnectionEstablished_PopUp_Show(bool show)
    {
        // Does nothing in scenes that have no ParentZone_Controller.
        if (!ParentZone_Controller._instance)
        {
			return;
        }

        // Closes the side panel if it is open and hides the no-children popup, which also disables
        // its buttons, before toggling this popup.
        if (ParentZone_Controller._instance.sidePanel_isOn)
        {
			ParentZone_Controller._instance.ShowHide_ParentZone();
		}
        NoChildren_PopUp_Show(false);
        if (connectionEstablished_PopUp != null)
        {
			connectionEstablished_PopUp.SetActive(show);
		}

	}

	public void RestoreConnection()
    {
		CheckConnection.instance.RestoreConnection();
	}

	#endregion

	#region ** Details Updated Pop Up **

	public void DetailsUpdated_PopUp_Show(bool show)
    {
		detailsUpdated_PopUp.SetActive(show);
    }

    #endregion

	#region ** Can't Save Game Pop Up **

	public void CantSaveGame_Show(bool show)
	{
		cantSaveGame_PopUp.SetActive(show);
	}

	#endregion

	#region ** No Internet Video Play **

	public void NoInernetVideo_PopUp_Show(bool show)
	{
		noInternetVideo_PopUp.SetActive(show);
	}

	#endregion

	#region ** No Internet **

	public void NoInernet_PopUp_Show(bool show)
	{
		noInternet_PopUp.SetActive(show);
	}

	#endregion

	#region ** update version Popup

	public void UpdateVersion_PopUp_Show(bool show)
	{
		updateVersion_PopUp.SetActive(show);
	}

	public void UpdateVersion_PopUp_GoToUrl()
	{
		UpdateVersion_PopUp_Show(false);
	}
	#endregion

	[ContextMenu("SendMail")]
	public void SendMail()
	{

		// The holder is faded out before the send. Send is synchronous and blocks the calling
		// thread for up to the 10000 ms timeout.
		deleteTheAccountHolder.GetComponent<CanvasGroup>().alpha = 0;
		System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage();
		System.Net.Mail.SmtpClient SmtpServer = new System.Net.Mail.SmtpClient("smtpout.secureserver.net");
		SmtpServer.Timeout = 10000;
		SmtpServer.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;

		SmtpServer.Port = 587;
		SmtpServer.EnableSsl = true;
		mail.From = new System.Net.Mail.MailAddress(@"app@mailer.example");
		mail.To.Add(new MailAddress("support@service.example"));


		// The subject carries the app identifier, and the body carries the user's email and the
		// product name.
		mail.Subject = Application.identifier+ ": User deletion request notification";
		mail.Body = Application.identifier + "  :    USER NAME:  " + UserData.email + " Want to quit the app " + Application.productName + "  "; 


		SmtpServer.Credentials = new System.Net.NetworkCredential("app@mailer.example", "SMTP_PASSWORD");

        // ServicePointManager's callback is process-wide, so it applies to later connections as
        // well. It accepts a certificate only when there are no SSL policy errors.
        ServicePointManager.ServerCertificateValidationCallback =
			(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors) =>
			{
				return errors == System.Net.Security.SslPolicyErrors.None;
			};

		// Asks for a delivery status notice only if delivery fails.
		mail.DeliveryNotificationOptions = System.Net.Mail.DeliveryNotificationOptions.OnFailure;

		// If Send throws, the lines after it do not run, so the holder stays active at alpha 0 and
		// no confirmation appears.
		SmtpServer.Send(mail);
		deleteTheAccountHolder.SetActive(false);
		SetDeleteTheAccountConformation();
	}
	
	private void SetDeleteTheAccountConformation()
	{
		deleteTheAccountConformation.SetActive(true);
		deleteTheAccountConformation.GetComponentInChildren<Text>().text = TextsHolder._instance.GetTextForKey("fba_title");
	}

	#region ** start subscribe **
	public void ShowWindowsStartSubscribe()
	{
		// Opens the start window and closes the subscribe popup through its own singleton.
		windowsStartSubscribe.SetActive(true);
		Subscribe_PopUp.instance.Close_SubscribePopUp();
	}
	
	public void OnPreesShowWindowsStartSubscribe()
	{
		// Moves to the end window first. A web portal then opens only for Hebrew or French; other
		// languages open no URL.
		ShowWindowsEndSubscribe();
		if(LanguageDataSingleton.S._language == Language.hebrew)
		{
			Application.OpenURL("https://me.portal-he.example/login");
		}
		else if (LanguageDataSingleton.S._language == Language.french)
		{
			Application.OpenURL("https://me.portal-fr.example/");
		}
	}






	public void ShowWindowsEndSubscribe()
	{
		windowsStartSubscribe.SetActive(false);
		windowsEndSubscribe.SetActive(true);
	}	
	
	public void OnPreesShowWindowsEndSubscribe()
	{
		windowsStartSubscribe.SetActive(false);
		windowsEndSubscribe.SetActive(false);
		// Hides both windows, asks the account panel to re-check the subscription, and reloads the
		// current scene so it shows the new state.
		ParentZone_Controller._instance.myAccount.CheckSubscriptionStats();
		 SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	#endregion
}

/// <summary>
/// A plain class with one private method. It builds a message with a localized subject and a body
/// holding the user's email and access token, then sends it synchronously over port 465 with SSL
/// and the same certificate rule as AlertsSingleton.SendMail.
/// </summary>
public class SendEmail
{
	[ContextMenu("SendMail")]
	private void SendMail()
	{
		System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage();
		System.Net.Mail.SmtpClient SmtpServer = new System.Net.Mail.SmtpClient("smtp.gmail.com");
		SmtpServer.Timeout = 10000;
		SmtpServer.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
		SmtpServer.UseDefaultCredentials = false;
		SmtpServer.Port = 465;
		SmtpServer.EnableSsl = true;
		mail.From = new System.Net.Mail.MailAddress("app sender");
		mail.To.Add("recipient@inbox.example");
		mail.Subject = TextsHolder._instance.GetTextForKey("fba_subtitle");
		mail.Body = TextsHolder._instance.GetTextForKey("fba_title") + "USER NAME" + UserData.email + "accessToken" + UserData.accessToken;

		SmtpServer.Credentials = new System.Net.NetworkCredential("SMTP_USERNAME", "SMTP_PASSWORD");

		System.Net.ServicePointManager.ServerCertificateValidationCallback =
			delegate (object s, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
			System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
			{ return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; };
		mail.DeliveryNotificationOptions = System.Net.Mail.DeliveryNotificationOptions.OnFailure;

		SmtpServer.Send(mail);
	}
}
