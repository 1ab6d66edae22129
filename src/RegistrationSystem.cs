/*
 * Drives the account and child-profile flow over HTTP using Unity's WWW and WWWForm, reading user
 * input from RegistrationData and writing results into the static UserData and ChildData. Sign-up
 * runs as a chain of coroutines: IEmailValidation, then IServerRegistration, then CheckLogIn,
 * which routes by MainConfig's funnel_login_path. Log-in runs ILogIn, then GetChilds. Child
 * creation runs ICreateChild and, when onboarding ends, GetFirstChild. Every request adds
 * ServerData's key1/value1 and key2/value2 pairs to the form headers, treats a transport error or
 * empty body as a connection problem, and shows the block popup when the server message is "user
 * blocked". Paths that finish load the "Lobby" scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils.Consts;

public class RegistrationSystem : MonoBehaviour
{
	/// <summary>
	/// Static handle to the enabled instance. Set in OnEnable and cleared to null in OnDestroy, so
	/// it is null whenever no instance is alive.
	/// </summary>
	public static RegistrationSystem _instance;

	/// <summary>
	/// Left-to-right and right-to-left variants of the same widgets. Code picks one of each pair
	/// from TextsHolder._instance.RTL.
	/// </summary>
	public AvatarScroll avatarScroll;

	public AvatarScroll rtl_avatarScroll;

	/// <summary>
	/// Popup that CheckLogIn shows on the FullOnBoarding path. The rtl_ field below is used instead
	/// when RTL is set.
	/// </summary>
	public Notification_PopUp notiffication_popUp;

	public Notification_PopUp rtl_notiffication_popUp;

	/// <summary>
	/// Cached RegistrationData.instance. It is assigned only in OnEnable, so every public entry
	/// point that reads it needs the component to have been enabled first.
	/// </summary>
	private RegistrationData redData;

	/// <summary>
	/// Caching happens on each enable, not once. A re-enable therefore picks up whatever
	/// RegistrationData.instance is at that moment.
	/// </summary>
	private void OnEnable()
	{
		_instance = this;
		redData = RegistrationData.instance;
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public void LogIn()
	{
		// Credentials are read from redData at call time and passed by value, so later edits to
		// the fields do not affect the running request.
		StartCoroutine(ILogIn(redData.loginUsername, redData.loginPassword));
	}

	public void Registration()
	{
		// Menu 1 interaction is switched off before the request chain starts. Each failure path in
		// the sign-up chain calls InteractionMenu1(true) to give it back.
		UIManager.instance.InteractionMenu1(false);
		StartCoroutine(IEmailValidation(redData.emailText, redData.passwordText));
	}

	public void CreateChild()
	{
		// Birthday is always sent as year-month-1, with no zero padding. For example, childYear
		// 2015 and childMonth 4 produce "2015-4-1".
		StartCoroutine(ICreateChild(UserData.userId, redData.avatar, redData.kidsNameOrNickName, redData.boyOrGirl, redData.englishLevel, redData.mathLevel, redData.factsOfLifeLevel, redData.childYear + "-" + redData.childMonth + "-1", isAddNewChild: false));
	}

	public void AddNewChild()
	{
		StartCoroutine(ICreateChild(UserData.userId, redData.avatar, redData.kidsNameOrNickName, redData.boyOrGirl, redData.englishLevel, redData.mathLevel, redData.factsOfLifeLevel, redData.childYear + "-" + redData.childMonth + "-1", isAddNewChild: true));
	}

	public void CreateAndMoveOn()
	{
		// Goes straight to the lobby after creation. Even a generic server failure still loads the
		// lobby, because moveToLobby is true.
		StartCoroutine(ICreateChild(UserData.userId, redData.avatar, redData.kidsNameOrNickName, redData.boyOrGirl, redData.englishLevel, redData.mathLevel, redData.factsOfLifeLevel, redData.childYear + "-" + redData.childMonth + "-1", isAddNewChild: true, moveToLobby: true));
	}

	/// <summary>
	/// First sign-up step: it only checks the email. The password is carried along untouched so
	/// IServerRegistration can use it once the server accepts the address.
	/// </summary>
	private IEnumerator IEmailValidation(string email, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("email", email);
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.validateMail, rawData, headers);
		yield return www;
		// Network failure and empty body are handled the same way: interaction is restored, the
		// connection check runs, and the chain stops.
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			UIManager.instance.InteractionMenu1(true);
			CheckConnection.instance.CheckInternetConnection();
			yield break;
		}
		SolrevexVerifyEmail authResponse = JsonUtility.FromJson<SolrevexVerifyEmail>(www.text);
		if (!authResponse.success)
		{
			if (authResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			Debug.Log("not success");
			UIManager.instance.InteractionMenu1(true);
			// error_code 1 shows the invalid-address text. Any other failure code shows the
			// already-used text. Both use the same red tint.
			if (authResponse.error_code == 1)
			{
				UIManager.instance.ShowInvalidMail(TextsHolder._instance.GetTextForKey("onb_2_invalid_mail"), new Color32(byte.MaxValue, 0, 0, 150));
			}
			else
			{
				UIManager.instance.ShowInvalidMail(TextsHolder._instance.GetTextForKey("onb_2_mail_used"), new Color32(byte.MaxValue, 0, 0, 150));
			}
			// Step-1 fields are cleared on every rejected email, including the blocked case.
			redData.ResetStep1Fields();
		}
		else
		{
			// Starting a new coroutine is how the chain moves on. This coroutine ends right after.
			StartCoroutine(IServerRegistration(email, password));
		}
	}

	/// <summary>
	/// Creates the account with the "store" method, sending email, password and the first and last
	/// names from redData. On success it logs in with the same credentials.
	/// </summary>
	private IEnumerator IServerRegistration(string email, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("method", "store");
		form.AddField("email", email);
		form.AddField("password", password);
		form.AddField("first_name", redData.firstNameText);
		form.AddField("last_name", redData.lastNameText);
		// The credentials are stored on ServerData before the request is sent. CheckLogIn and
		// ILogIn do the same.
		ServerData.Instance.newValue1 = email;
		ServerData.Instance.newValue2 = password;
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.serverReg, rawData, headers);
		yield return www;
		Debug.Log(www.text);
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			UIManager.instance.InteractionMenu1(true);
			CheckConnection.instance.CheckInternetConnection();
			yield break;
		}
		SolrevexAuth authResponse = JsonUtility.FromJson<SolrevexAuth>(www.text);
		if (!authResponse.success)
		{
			if (authResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			// Only a "Validation error!" response shows the weak-password hint. Its text is looked
			// up with the server's message used as the TextsHolder key.
			if (authResponse.error_message == "Validation error!")
			{
				UIManager.instance.ShowWeakPass(TextsHolder._instance.GetTextForKey(authResponse.message), new Color32(byte.MaxValue, 0, 0, 150));
			}
			// Password fields are cleared on every failed registration, whatever the reason.
			redData.ResetPassFields();
			Debug.Log("[RegistrationSystem] not success");
			UIManager.instance.InteractionMenu1(true);
			yield break;
		}
		Debug.Log("[RegistrationSystem] success");
		UserData.userId = authResponse.user.id;
		UserData.email = authResponse.user.email;
		// Marks tutorial step 1 and saves it before the login request. A later login failure in
		// CheckLogIn leaves this saved state in place.
		UserData.tutorialStepReady = 1;
		UserData.Instance.SaveTutorialData();
		UIManager.instance.Registration_Event();
		// Registration does not return a session by itself; a separate login call with the same
		// email and password follows.
		StartCoroutine(CheckLogIn(email, password));
	}

	/// <summary>
	/// Sends one child profile with the "store" method. The isAddNewChild and moveToLobby flags
	/// together choose among four outcomes: finish onboarding, return to the child step to add
	/// another, show the kids-limit popup, or go to the lobby.
	/// </summary>
	private IEnumerator ICreateChild(int userId, int avatar, string childName, string gender, int english, int math, int life, string birthday, bool isAddNewChild, bool moveToLobby = false)
	{
		// Outside FullOnBoarding, both form steps are cleared before the request is even sent. The
		// arguments were already captured, so this does not affect what is submitted.
		if (MainConfig.Instance.funnel_login_path != ConfigConsts.FullOnBoarding)
		{
			RegistrationData.instance.ResetStep1Fields();
			RegistrationData.instance.ResetStep2Fields();
		}
		// Resets the gender choice across every Toggle under the UIManager object, including
		// inactive ones. Names containing "Boy" are set on and names containing "Girl" are set
		// off, so the next form starts on the boy option.
		Toggle[] componentsInChildren = UIManager.instance.gameObject.GetComponentsInChildren<Toggle>(includeInactive: true);
		foreach (Toggle toggle in componentsInChildren)
		{
			if (toggle.gameObject.name.Contains("Boy"))
			{
				toggle.isOn = true;
			}
			if (toggle.gameObject.name.Contains("Girl"))
			{
				toggle.isOn = false;
			}
		}
		WWWForm form = new WWWForm();
		form.AddField("method", "store");
		form.AddField("parent_id", userId);
		form.AddField("avatar_id", avatar);
		form.AddField("name", childName);
		form.AddField("gender", gender);
		form.AddField("math", math);
		form.AddField("writing_reading", english);
		form.AddField("life", life);
		form.AddField("birthday", birthday);
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		// Creating a child and listing children share the same createChild endpoint. The "method"
		// field tells them apart.
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection();
			// On a network error, menu 3 interaction is restored. The can_add_new_kid branch below
			// is the only place in this method that sets it to false.
			UIManager.instance.InteractionMenu3(true);
			yield break;
		}
		CreateChildObj serverResponse = JsonUtility.FromJson<CreateChildObj>(www.text);
		if (!serverResponse.success)
		{
			if (serverResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			else if (serverResponse.message == "Was reached the limit for kids")
			{
				// Both form steps are cleared before the limit popup, which gets the server's
				// kids_limit count.
				RegistrationData.instance.ResetStep1Fields();
				RegistrationData.instance.ResetStep2Fields();
				AlertsSingleton._instance.KidsLimit_PopUp_Show(serverResponse.kids_limit);
			}
			else if (moveToLobby)
			{
				// Unity's overloaded bool check means a missing or destroyed GenericLoading falls
				// back to a direct scene load without a fade.
				if (GenericLoading._instance)
				{
					GenericLoading._instance.FadeAndLoad(null, new Color(0f, 0.20392157f, 93f / 255f), "Lobby");
				}
				else
				{
					SceneManager.LoadScene("Lobby");
				}
			}
			else
			{
				RegistrationData.instance.ResetStep1Fields();
				RegistrationData.instance.ResetStep2Fields();
			}
			Debug.Log("[RegistrationSystem] ICreateChild not success");
			yield break;
		}
		// When isAddNewChild is false the call came from CreateChild. That means the first child
		// of onboarding, so it always ends in GetFirstChild.
		if (isAddNewChild)
		{
			Debug.Log("[RegistrationSystem] add new child success");
			AnalyticsSingleton._instance.Send_Add_Kid();
			if (moveToLobby)
			{
				// Sends the finish-onboarding event to both analytics singletons before loading
				// the first child, the same as the first-child path below.
				AnalyticsSingleton._instance.Send_Finish_Onboarding();
				FbAnalyticsSingleton._instance.Event_Finish_Onboarding();
				GetFirstChild();
			}
			else if (serverResponse.can_add_new_kid)
			{
				// Sends the user back one step so another child can be entered. The move direction
				// mirrors with RTL: left for left-to-right, right for right-to-left.
				UIManager.instance.InteractionMenu3(false);
				if (!TextsHolder._instance.RTL)
				{
					UIManager.instance.MoveSetp_Left();
				}
				else
				{
					UIManager.instance.MoveSetp_Right();
				}
				RegistrationData.instance.ResetStep1Fields();
				RegistrationData.instance.ResetStep2Fields();
				// redData is the same RegistrationData.instance cached in OnEnable unless the
				// singleton changed since then. This second step-2 reset targets that cached
				// object.
				redData.ResetStep2Fields();
				if (!TextsHolder._instance.RTL)
				{
					avatarScroll.ResetAvatar();
				}
				else
				{
					rtl_avatarScroll.ResetAvatar();
				}
			}
			else
			{
				// The server has said no more kids can be added, so the limit popup is shown
				// instead of going back to the form.
				RegistrationData.instance.ResetStep1Fields();
				RegistrationData.instance.ResetStep2Fields();
				AlertsSingleton._instance.KidsLimit_PopUp_Show(serverResponse.kids_limit);
			}
		}
		else
		{
			AnalyticsSingleton._instance.Send_Finish_Onboarding();
			FbAnalyticsSingleton._instance.Event_Finish_Onboarding();
			GetFirstChild();
		}
	}

	public void GetFirstChild()
	{
		StartCoroutine(IGetFirstChild());
	}

	/// <summary>
	/// Lists the parent's children and makes the first one in the response the active child before
	/// loading the lobby. A failed request or a false success flag stops here without any scene
	/// change.
	/// </summary>
	private IEnumerator IGetFirstChild()
	{
		Debug.Log("[RegistrationSystem] ICreateChild success");
		WWWForm form = new WWWForm();
		form.AddField("method", "list");
		form.AddField("parent_id", UserData.userId);
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] getAllChilds error");
			CheckConnection.instance.CheckInternetConnection();
			yield break;
		}
		GetAllChilds serverResponse = JsonUtility.FromJson<GetAllChilds>(www.text);
		if (!serverResponse.success)
		{
			if (serverResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			Debug.Log("not success");
			yield break;
		}
		Debug.Log("success");
		// The raw JSON of the whole list is kept in UserData.childsArr. Only childs[0] is copied
		// into ChildData.
		UserData.childsArr = www.text;
		// count must be positive before childs[0] is read. With zero children the stats bar is
		// left untouched, but the lobby still loads.
		if (UserData.childsArr != null && UserData.childsArr != string.Empty && serverResponse.count > 0)
		{
			ChildData.childId = serverResponse.childs[0].id;
			ChildData.avatarId = serverResponse.childs[0].avatar_id;
			ChildData.childName = serverResponse.childs[0].name;
			ChildData.tempCrownsNo = serverResponse.childs[0].crowns;
			ChildData.crownsNo = serverResponse.childs[0].crowns;
			ChildData.stationNo = serverResponse.childs[0].current_station;
			StatsBar.instance.FillNameAndAvatar();
			// The experience bar is given stationNo minus one, so station 1 maps to 0.
			StatsBar.instance.SetExpBar(ChildData.stationNo - 1, true);
			// The right-hand label is "180" below station 180 and "360" from 180 up. For example,
			// station 200 shows "200" and "360", and station 50 shows "50" and "180".
			int num = ChildData.stationNo;
			string set_Max = "180";
			if (num >= 180)
			{
				set_Max = "360";
			}
			else if (num > 360)
			{
				num = 360;
			}
			StatsBar.instance.SetLeftAndRightText(num.ToString(), set_Max);
			// Both the current and temporary crown counts are set to the same server value, and
			// the badge bounds and sprites come from MainConfig for that count.
			StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);
		}
		if (GenericLoading._instance)
		{
			GenericLoading._instance.FadeAndLoad(null, new Color(0f, 0.20392157f, 93f / 255f), "Lobby");
		}
		else
		{
			SceneManager.LoadScene("Lobby");
		}
	}

	/// <summary>
	/// Logs in right after registration, sending the device id from PlayerPrefs and the device name
	/// and model. On success, the next onboarding screen depends on funnel_login_path.
	/// </summary>
	private IEnumerator CheckLogIn(string email, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("email", email);
		form.AddField("password", password);
		form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
		form.AddField("device_name", SystemConsts.DeviceName);
		form.AddField("device_model", SystemConsts.DeviceModel);
		ServerData.Instance.newValue1 = email;
		ServerData.Instance.newValue2 = password;
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.login, rawData, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection();
			UIManager.instance.InteractionMenu1(true);
			yield break;
		}
		SolrevexAuth authResponse = JsonUtility.FromJson<SolrevexAuth>(www.text);
		// A response with limit set counts as a failure even when success is true. In that case
		// user.id is still stored so the devices-limit popup has a user to refer to.
		if (!authResponse.success || authResponse.limit)
		{
			if (authResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			Debug.Log("not success");
			if (authResponse.limit)
			{
				UserData.userId = authResponse.user.id;
				AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
			}
			UIManager.instance.InteractionMenu1(true);
		}
		else
		{
			UserData.userId = authResponse.user.id;
			UserData.email = authResponse.user.email;
			// Either remember-me toggle, left-to-right or right-to-left, being on is enough to
			// save the user to the drive. That includes the password.
			if (RegistrationData.instance.signUpRememberMe.isOn || RegistrationData.instance.rtl_signUpRememberMe.isOn)
			{
				UserData.rememberMe = 1;
				UserData.pass = password;
				UserData.Instance.SaveUserOnDrive();
			}
			Debug.Log("success");
			// Three routes: FullOnBoarding moves to the next step and shows the notification
			// popup; ShortOnBoardingPopup skips to the first child and the tutorial skip; any
			// other value moves to the second popup. Each move mirrors for RTL.
			if (MainConfig.Instance.funnel_login_path == ConfigConsts.FullOnBoarding)
			{
				if (!TextsHolder._instance.RTL)
				{
					UIManager.instance.MoveSetp_Right();
				}
				else
				{
					UIManager.instance.MoveSetp_Left();
				}
				if (!TextsHolder._instance.RTL)
				{
					notiffication_popUp.ShowPopUp(true);
				}
				else
				{
					rtl_notiffication_popUp.ShowPopUp(true);
				}
			}
			else if (MainConfig.Instance.funnel_login_path == ConfigConsts.ShortOnBoardingPopup)
			{
				// GetFirstChild starts its own coroutine, so SkipTutorial runs before the child
				// list arrives.
				GetFirstChild();
				UIManager.instance.SkipTutorial();
			}
			else if (!TextsHolder._instance.RTL)
			{
				UIManager.instance.MoveSetp_Right_SecondPopup();
			}
			else
			{
				UIManager.instance.MoveSetp_Left_SecondPopup();
			}
		}
	}

	/// <summary>
	/// Login from the login screen. On failure it clears the username and password fields of the
	/// active layout and shows the wrong-credentials text, in red, in the username placeholder. On
	/// success it goes to GetChilds.
	/// </summary>
	private IEnumerator ILogIn(string email, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("email", email);
		form.AddField("password", password);
		form.AddField("udid", PlayerPrefs.GetString("deviceUniqueId"));
		form.AddField("device_name", SystemConsts.DeviceName);
		form.AddField("device_model", SystemConsts.DeviceModel);
		System.Collections.Generic.Dictionary<string, string> headers = new System.Collections.Generic.Dictionary<string, string>();
		headers = form.headers;
		ServerData.Instance.newValue1 = email;
		ServerData.Instance.newValue2 = password;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		// The array allocated here is replaced by form.data on the next line. The request body is
		// form.data.
		byte[] rawData = new byte[form.data.Length];
		rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.login, rawData, headers);
		yield return www;
		Debug.Log(www.text);
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection();
			yield break;
		}
		SolrevexAuth authResponse = JsonUtility.FromJson<SolrevexAuth>(www.text);
		if (!authResponse.success || authResponse.limit)
		{
			if (authResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			Debug.Log("not success");
			if (authResponse.limit)
			{
				UserData.userId = authResponse.user.id;
				AlertsSingleton._instance.DevicesLimit_PopUp_Show(true);
			}
			if (!TextsHolder._instance.RTL)
			{
				RegistrationData.instance.loginUsername_Field.text = string.Empty;
				RegistrationData.instance.loginPass_Field.text = string.Empty;
				RegistrationData.instance.loginUsername_Holder.text = TextsHolder._instance.GetTextForKey("onb_2_wrong_pass_user");
				RegistrationData.instance.loginUsername_Holder.color = new Color32(byte.MaxValue, 0, 0, 150);
			}
			else
			{
				RegistrationData.instance.rtl_loginUsername_Field.text = string.Empty;
				RegistrationData.instance.rtl_loginPass_Field.text = string.Empty;
				RegistrationData.instance.rtl_loginUsername_Holder.text = TextsHolder._instance.GetTextForKey("onb_2_wrong_pass_user");
				RegistrationData.instance.rtl_loginUsername_Holder.color = new Color32(byte.MaxValue, 0, 0, 150);
			}
			yield break;
		}
		Debug.Log("success");
		UserData.userId = authResponse.user.id;
		UserData.email = authResponse.user.email;
		UserData.status = authResponse.user.status;
		// Tutorial step is reset to 0 for a returning user, unlike the 1 set after a new
		// registration.
		UserData.tutorialStepReady = 0;
		UserData.Instance.SaveTutorialData();
		Debug.Log("UserData: " + UserData.status);
		// Remember-me uses the login screen's toggles, not the sign-up ones that CheckLogIn reads.
		if (RegistrationData.instance.loginRememberMe.isOn || RegistrationData.instance.rtl_loginRememberMe.isOn)
		{
			UserData.rememberMe = 1;
			UserData.pass = password;
			UserData.Instance.SaveUserOnDrive();
		}
		StartCoroutine(GetChilds());
	}

	/// <summary>
	/// Public entry point to the same child fetch that ILogIn uses. It relies on UserData.userId
	/// having been set by the caller's sign-in.
	/// </summary>
	public void GetChildsFromFb()
	{
		StartCoroutine(GetChilds());
	}

	/// <summary>
	/// Loads the first child into ChildData, sets autoLogIn, then opens the lobby. The lobby opens
	/// even on failure or when there are no children.
	/// </summary>
	private IEnumerator GetChilds()
	{
		WWWForm form = new WWWForm();
		form.AddField("method", "list");
		form.AddField("parent_id", UserData.userId);
		System.Collections.Generic.Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, rawData, headers);
		yield return www;
		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] getAllChilds error");
			CheckConnection.instance.CheckInternetConnection();
			yield break;
		}
		GetAllChilds serverResponse = JsonUtility.FromJson<GetAllChilds>(www.text);
		// Unlike IGetFirstChild, an empty list is handled here. It goes to the lobby with no child
		// selected and autoLogIn unchanged.
		if (!serverResponse.success || serverResponse.count <= 0)
		{
			if (serverResponse.message == "user blocked")
			{
				AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block"), true);
			}
			Debug.Log("not success");
			if (GenericLoading._instance)
			{
				GenericLoading._instance.FadeAndLoad(null, new Color(0f, 0.20392157f, 93f / 255f), "Lobby");
			}
			else
			{
				SceneManager.LoadScene("Lobby");
			}
			yield break;
		}
		Debug.Log("success");
		UserData.childsArr = www.text;
		if (UserData.childsArr != null && UserData.childsArr != string.Empty)
		{
			ChildData.childId = serverResponse.childs[0].id;
			ChildData.avatarId = serverResponse.childs[0].avatar_id;
			ChildData.childName = serverResponse.childs[0].name;
			ChildData.tempCrownsNo = serverResponse.childs[0].crowns;
			ChildData.crownsNo = serverResponse.childs[0].crowns;
			ChildData.stationNo = serverResponse.childs[0].current_station;
			StatsBar.instance.FillNameAndAvatar();
			StatsBar.instance.SetExpBar(ChildData.stationNo - 1, true);
			int num = ChildData.stationNo;
			string set_Max = "180";
			if (num >= 180)
			{
				set_Max = "360";
			}
			else if (num > 360)
			{
				num = 360;
			}
			StatsBar.instance.SetLeftAndRightText(num.ToString(), set_Max);
			StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);
			// autoLogIn is set only when a child was actually loaded.
			UserData.autoLogIn = true;
		}
		if (GenericLoading._instance)
		{
			GenericLoading._instance.FadeAndLoad(null, new Color(0f, 0.20392157f, 93f / 255f), "Lobby");
		}
		else
		{
			SceneManager.LoadScene("Lobby");
		}
	}

	/// <summary>
	/// Only opens a password popup: isLogIn false gives the sign-in one and true gives the log-in
	/// one. No network call is made here.
	/// </summary>
	public void FaceBookSign(bool isLogIn)
	{
		if (!isLogIn)
		{
			Subscribe_PopUp.instance.FBSignIn_OnB_Password_PopUp_Show(true);
		}
		else
		{
			Subscribe_PopUp.instance.FBLogIn_OnB_Password_PopUp_Show(true);
		}
	}

	public void GoogleSign()
	{
		// Google sign-in is attempted only when neither stored value equals the empty string.
		// Otherwise the call does nothing.
		if (redData.gmail != string.Empty && redData.gpass != string.Empty)
		{
			SocialLogin._instance.GoogleSignIn(redData.gmail, redData.gpass);
		}
	}
}
