/*
 * Drives a sign-up form. Input callbacks copy email, password and first and last name into private
 * fields, and the sign-up button is enabled only while all four are non-empty. Submitting locks
 * the controls and chains three coroutines: email validation, registration, then login. Each one
 * starts the next only when its server response succeeds, and a network failure or rejection
 * unlocks the form again. A successful login resets the static child data and the stats bar, then
 * switches the parent zone to section 0. In right-to-left mode the names are read from mirrored
 * Text labels that the RTL handlers fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SignUp : MonoBehaviour {

	// registration variables
	public InputField email_field, pass_field, fName_field, lName_field;
	/// <summary>
	/// Label that serves as the email placeholder and also shows the server's email error; OnEnable
	/// restores its grey "E-mail" state.
	/// </summary>
	public Text		  email_hold;
	/// <summary>
	/// Cached copies of the field values; these, not the InputField texts, are what the request
	/// chain sends.
	/// </summary>
	private string email_login, pass_login, fName_login, lName_login;
	/// <summary>
	/// Popup toggle counter: 0 means the next PopUpWindowBehavior call shows, 1 or more means it
	/// hides. One counter serves every popup passed in.
	/// </summary>
	public int mouseClickNumber;
	private void OnEnable()
	{
		SetInteraction (true);
		// SetInteraction(true) also enables the sign-up button, so it is disabled again right
		// after, until CheckIfReady sees four non-empty values.
		signUp_bt.interactable = false;
		
		// Clears both the cached values and the visible fields, so a reopened form starts empty
		// and the button stays locked.
		email_login = string.Empty;
		pass_login = string.Empty;
		fName_login = string.Empty;
		lName_login = string.Empty;

		email_field.text = string.Empty;
		pass_field.text = string.Empty;
		fName_field.text = string.Empty;
		lName_field.text = string.Empty;
		// The mirrored name labels are only used in RTL mode, so they are only cleared there.
		if (TextsHolder._instance.RTL) {
			fake_Fname.text = string.Empty;
			fake_Lname.text = string.Empty;
		}

		email_hold.text = "E-mail";
		email_hold.color = new Color32(161, 161, 161, 192);
	}

	// get values
	public void GetMail(string val)
	{
		email_login = val;
		CheckIfReady ();
	}

	public void GetPass(string val)
	{
		pass_login = val;
		CheckIfReady ();
	}

	public void GetFname(string val)
	{
		if (!TextsHolder._instance.RTL) {
			fName_login = val;
		} else {
			// In RTL the name comes from the mirrored label, so it holds whatever
			// MoveCursor_RTL_Fname last wrote, not the callback argument.
			fName_login = fake_Fname.text;
		}
		CheckIfReady ();
	}

	public void GetLname(string val)
	{
		if (!TextsHolder._instance.RTL) {
			lName_login = val;
		} else {
			// Same as the first name: in RTL the value is read from the label that
			// MoveCursor_RTL_Lname fills.
			lName_login = fake_Lname.text;
		}
		CheckIfReady ();
	}

	/// <summary>
	/// Checks only for emptiness, in email, password, first, last order. The first empty value
	/// disables the button and returns. A whitespace-only value counts as filled.
	/// </summary>
	private void CheckIfReady()
	{
		if (email_login == string.Empty) {
			signUp_bt.interactable = false;
			return;
		}

		if (pass_login == string.Empty) {
			signUp_bt.interactable = false;
			return;
		}

		if (fName_login == string.Empty) {
			signUp_bt.interactable = false;
			return;
		}

		if (lName_login == string.Empty) {
			signUp_bt.interactable = false;
			return;
		}
			
		signUp_bt.interactable = true;
	}

	public void PopUpWindowBehavior(GameObject popUpWindow){

		// First call activates the popup and fades every child Image and the first child Text to
		// alpha 1 over 0.3s. Second call fades them to 0 and resets the counter. DOPause halts any
		// running fade so the new tween starts from the current alpha.
		Image[] interactiveImages = popUpWindow.GetComponentsInChildren<Image>();
		Text text = popUpWindow.GetComponentInChildren<Text>();
		if(mouseClickNumber<1){

			popUpWindow.SetActive(true);
			
			for (int i = 0; i < interactiveImages.Length; i++)
			{
				interactiveImages[i].DOPause();
				interactiveImages[i].DOColor (new Color(interactiveImages[i].color.r, interactiveImages[i].color.g, interactiveImages[i].color.b, 1), 0.3f);
			}
			text.DOPause();
			text.DOColor (new Color(text.color.r, text.color.g, text.color.b, 1), 0.3f);
			mouseClickNumber++;

		}else if(mouseClickNumber >=1){

			for (int i = 0; i < interactiveImages.Length; i++)
			{
				interactiveImages[i].DOPause();
				interactiveImages[i].DOColor (new Color(interactiveImages[i].color.r, interactiveImages[i].color.g, interactiveImages[i].color.b, 0), 0.3f);
			}
			text.DOPause();
		
			// Deactivation waits for the text fade to complete, so the window stays visible until
			// it has faded out.
			text.DOColor (new Color(text.color.r, text.color.g, text.color.b, 0), 0.3f).OnComplete(() => {
				popUpWindow.SetActive(false);
			});
			mouseClickNumber = 0;

		}

	}
	
	public void PopUpCloseObject(GameObject oject){

		// Flips the object's own active flag, independent of the popup counter.
		oject.SetActive(!oject.activeSelf);
	}

	[Header("Interactable Disable")]
	public InputField[] all_field;
	public Button signUp_bt;
	public Button[] all_bt;
	public Text  fake_Fname, fake_Lname, plaseHolderPass;

	/// <summary>
	/// Switches the sign-up button, every button in all_bt and every field in all_field together;
	/// the request chain uses it to lock the form while a request is in flight.
	/// </summary>
	public void SetInteraction(bool val)
	{
		signUp_bt.interactable = val;
		for (int i = 0; i < all_bt.Length; i++) {
			all_bt [i].interactable = val;
		}
		for (int i = 0; i < all_field.Length; i++) {
			all_field [i].interactable = val;
		}
	}
	// buttons actions
	public void SignIn_Action()
	{
		// Locking before starting the coroutine keeps a second click from starting a parallel
		// request chain.
		SetInteraction (false);
		StartCoroutine (IEmailValidation (email_login, pass_login, fName_login, lName_login));
	}
		
	// info
	private IEnumerator IEmailValidation(string email, string password, string fname, string lname){

		WWWForm form = new WWWForm();

		form.AddField("email", email);

		// Every request follows this pattern: form fields, then the two ServerData header pairs
		// added to the form's header dictionary, then a POST of form.data to serverURL plus an
		// endpoint.
		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;

		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.validateMail, rawData, headers);

		yield return www;

		// An error or an empty body logs, triggers the connection check and unlocks the form,
		// leaving the typed values in place.
		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log ("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection ();
			SetInteraction (true);
		} else {

			SolrevexVerifyEmail jsonResponse = JsonUtility.FromJson<SolrevexVerifyEmail> (www.text);

			// On rejection all four inputs are cleared. error_code 1 shows the invalid-mail text
			// in the email label, and any other code shows the mail-used text. "user blocked" also
			// opens the block popup.
			if (jsonResponse.success == false) {
				if (jsonResponse.message == "user blocked") {
					AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
				}
				Debug.Log ("not success");
				email_hold.color = new Color32 (255, 0, 0, 150);
				email_login = string.Empty;
				pass_login = string.Empty;
				fName_login = string.Empty;
				lName_login = string.Empty;

				email_field.text = string.Empty;
				pass_field.text = string.Empty;
				fName_field.text = string.Empty;
				lName_field.text = string.Empty;
				if (TextsHolder._instance.RTL) {
					fake_Fname.text = string.Empty;
					fake_Lname.text = string.Empty;
				}
				if (jsonResponse.error_code == 1) {
					email_hold.text = TextsHolder._instance.GetTextForKey ("onb_2_invalid_mail", true);
				}else{
					email_hold.text = TextsHolder._instance.GetTextForKey ("onb_2_mail_used", true);
				}
				SetInteraction (true);
			} else {
				// The original arguments, not the current fields, are passed on, so later edits
				// cannot change what is registered.
				StartCoroutine (IServerRegistration (email, password, fname, lname));
			}
		}
	}

	private IEnumerator IServerRegistration(string email, string password, string fname, string lname){

		WWWForm form = new WWWForm();

		form.AddField("method", "store");

		form.AddField("email", email);

		form.AddField("password", password);

		form.AddField("first_name", fname);

		form.AddField("last_name", lname);

		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;

		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.serverReg, rawData, headers);

		yield return www;

		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log ("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection ();
			SetInteraction (true);
		} else {

			SolrevexAuth jsonResponse = JsonUtility.FromJson<SolrevexAuth> (www.text);

			if (jsonResponse.success == false) {
				if (jsonResponse.message == "user blocked") {
					AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
				}

				// Only a "Validation error!" rejection clears the password. The server's message
				// is then used as a text key for the red password placeholder.
				if (jsonResponse.error_message == "Validation error!") {
					pass_login = string.Empty;
					pass_field.text = string.Empty;
					plaseHolderPass.text = TextsHolder._instance.GetTextForKey (jsonResponse.message, true);
					plaseHolderPass.color = new Color32 (255, 0, 0, 150);
				}
				Debug.Log ("[RegistrationSystem] not success");
				SetInteraction (true);
			} else {
				Debug.Log ("[RegistrationSystem] success");
				// The user is reset before the new id and email are written, so no earlier user's
				// data carries over into the login.
				UserData.Instance.ResetUser ();
				UserData.userId = jsonResponse.user.id;
				UserData.email = jsonResponse.user.email;

				StartCoroutine (ILogIn (email, password));
			}
		}
	}

	private IEnumerator ILogIn(string email, string password){

		WWWForm form = new WWWForm();

		form.AddField("email", email);
		form.AddField("password", password);
		// Uses the stored device id; PlayerPrefs.GetString returns an empty string when the key is
		// absent.
		form.AddField("udid", PlayerPrefs.GetString ("deviceUniqueId"));
		form.AddField ("device_name", Utils.Consts.SystemConsts.DeviceName);
		form.AddField ("device_model", Utils.Consts.SystemConsts.DeviceModel);

		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;

		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.login, rawData, headers);

		yield return www;

		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log ("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection ();
			SetInteraction (true);
		} else {
			SolrevexAuth jsonResponse = JsonUtility.FromJson<SolrevexAuth> (www.text);

			// A limit flag counts as failure even when success is true. The user id is stored
			// before the devices-limit popup is shown.
			if (jsonResponse.success == false || jsonResponse.limit == true) {
				if (jsonResponse.message == "user blocked") {
					AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
				}
				Debug.Log ("not success");
				if (jsonResponse.limit == true) {
					UserData.userId = jsonResponse.user.id;
					AlertsSingleton._instance.DevicesLimit_PopUp_Show (true);
				}
				SetInteraction (true);
			} else {
				Debug.Log ("success");
				Finish_SignUp ();
			}
		}
	}

	public void Finish_SignUp()
	{
		// Sets the static child data to a blank child with the default avatar, 0 crowns and
		// station 0. SetExpBar therefore receives 0 - 1 = -1.
		ChildData.childId = 0;
		ChildData.avatarId = MainConfig.Instance.defaultAvatarId;
		ChildData.childName = string.Empty;
		ChildData.crownsNo = 0;
		ChildData.tempCrownsNo = 0;
		ChildData.stationNo = 0;

		StatsBar.instance.FillNameAndAvatar ();
		StatsBar.instance.SetExpBar (ChildData.stationNo - 1, true);
		// With stationNo 0, curStar is 0 and endStar stays "180"; a station of 180 or more would
		// show "360" as the end.
		int curStar = ChildData.stationNo;
		string endStar = "180";

		if (curStar >= 180) {
			endStar = "360";
		} else if (curStar > 360) {
			curStar = 360;
		}

		StatsBar.instance.SetLeftAndRightText (curStar.ToString (), endStar);
		StatsBar.instance.SetCrownsBar (MainConfig.Instance.GetCrownsForPreviousBadge (ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge (ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge (ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge (ChildData.crownsNo), false);

		// Moves to parent-zone section 0 and only then unlocks the form.
		ParentZone_Controller._instance.ChangeSection (0);
		SetInteraction (true);
	}

	public void FaceBookSign(bool isLogIn)
	{
		SocialLogin._instance.FacebookLogin (isLogIn);
	}

	#region RTL
	public void MoveCursor_RTL_Fname(InputField field)
	{
		// Strips the digits 0–9 from the field, then stores a FlipText.FlipString copy in the
		// mirrored label that GetFname reads in RTL mode.
		field.text = field.text.Replace ("0", "");
		field.text = field.text.Replace ("1", "");
		field.text = field.text.Replace ("2", "");
		field.text = field.text.Replace ("3", "");
		field.text = field.text.Replace ("4", "");
		field.text = field.text.Replace ("5", "");
		field.text = field.text.Replace ("6", "");
		field.text = field.text.Replace ("7", "");
		field.text = field.text.Replace ("8", "");
		field.text = field.text.Replace ("9", "");
		fake_Fname.text = FlipText.FlipString (field.text);
	}

	public void MoveCursor_RTL_Lname(InputField field)
	{
		// Same digit stripping and flipping as for the first name, writing to the last-name label
		// that GetLname reads.
		field.text = field.text.Replace ("0", "");
		field.text = field.text.Replace ("1", "");
		field.text = field.text.Replace ("2", "");
		field.text = field.text.Replace ("3", "");
		field.text = field.text.Replace ("4", "");
		field.text = field.text.Replace ("5", "");
		field.text = field.text.Replace ("6", "");
		field.text = field.text.Replace ("7", "");
		field.text = field.text.Replace ("8", "");
		field.text = field.text.Replace ("9", "");
		fake_Lname.text = FlipText.FlipString (field.text);
	}
	#endregion

	public void ShowTerms()
	{
		Subscribe_PopUp.instance.Terms_PopUp_Show (true);
	}

}
