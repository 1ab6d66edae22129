/*
 * Runs a screen for creating or editing a child profile: name, birth date, gender, avatar and a
 * level for each of three subjects. OnEnable resets the form, and for an existing child it starts
 * ICreateChild to fetch the child's data, which FillStatistics writes into the controls. UI
 * callbacks update the private fields and then call CheckIfDoneReady, which enables the done
 * buttons once the form is complete. DoneOnCreateChild posts the form through the same coroutine,
 * and the static isNewChild and isReadyToUpdate flags choose between fetch, create and update.
 * Reset_Path posts a separate request that resets the child's progress.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Events;

public class Curriculum : MonoBehaviour
{

	public RectTransform ContentCurriculum;
	public RectTransform ContentAvatar;
	public Image[] avatar;
	public Button avatar_Bt;
	public GameObject selcetAvatar_Bt;
	public InputField child_name;
	public Text age;
	public Button age_Bt;
	public Toggle boy;
	public Text boyText;
	public Toggle girl;
	public Text girlText;
	public SwitcherAnim englishSwitch;
	public SwitcherAnim mathSwitch;
	public SwitcherAnim lifeSwitch;
	public Toggle[] englishToggle;
	public Toggle[] mathToggle;
	public Toggle[] lifeToggle;

	public Image[] AvatarButtons;
	public Image avatarPreview;
	public Text avatarName;
	public Text avatarDescription;

	public GameObject curriculum;
	public GameObject avatarSelection;

	public GameObject[] onEdit_Bt;
	public GameObject[] onNonEdit_Bt;
	public GameObject[] edit_text;
	public GameObject resetPath;
	public GameObject doneEdit;

	/// <summary>
	/// Sent as-is in the gender field; the code only ever assigns "boy" or "girl".
	/// </summary>
	string boyOrGirl = "boy";
	string kidsNameOrNickName;
	string childYear;
	/// <summary>
	/// -1 means no avatar has been confirmed, and CheckIfDoneReady keeps the done buttons disabled
	/// while it holds. temp_avatarID is the highlighted choice in the picker until SetAvatar
	/// commits it.
	/// </summary>
	int avatarID = -1;
	int temp_avatarID = 0;
	/// <summary>
	/// Levels sent to the server, where 0 means the subject is switched off. The private english,
	/// math and life fields keep the last nonzero level while a subject is off, so switching it
	/// back on restores that level.
	/// </summary>
	public int englishLevel = 2;
	public int mathLevel = 2;
	public int factsOfLifeLevel = 2;
	int english = 2;
	int math = 2;
	int life = 2;
	/// <summary>
	/// Static, so it is shared by every instance and can be set before the screen is enabled. True
	/// opens an empty form for a new child; false loads the child whose id is in childId.
	/// </summary>
	public static bool isNewChild;
	public static int childId;
	/// <summary>
	/// Marks a save of an existing child, so ICreateChild sends a "store" request that carries
	/// child_id.
	/// </summary>
	bool isReadyToUpdate;

	/// <summary>
	/// These defaults are replaced by localized names in OnEnable. ParseYear reads them by month
	/// number minus one.
	/// </summary>
	private string[] monthNames = new string[]{"January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"};

	void OnEnable()
    {
		monthNames[0] = TextsHolder._instance.GetTextForKey("cal_jan", true);
		monthNames[1] = TextsHolder._instance.GetTextForKey("cal_feb", true);
		monthNames[2] = TextsHolder._instance.GetTextForKey("cal_mar", true);
		monthNames[3] = TextsHolder._instance.GetTextForKey("cal_apr", true);
		monthNames[4] = TextsHolder._instance.GetTextForKey("cal_may", true);
		monthNames[5] = TextsHolder._instance.GetTextForKey("cal_jun", true);
		monthNames[6] = TextsHolder._instance.GetTextForKey("cal_jul", true);
		monthNames[7] = TextsHolder._instance.GetTextForKey("cal_aug", true);
		monthNames[8] = TextsHolder._instance.GetTextForKey("cal_sep", true);
		monthNames[9] = TextsHolder._instance.GetTextForKey("cal_oct", true);
		monthNames[10] = TextsHolder._instance.GetTextForKey("cal_nov", true);
		monthNames[11] = TextsHolder._instance.GetTextForKey("cal_dec", true);
		
		ContentCurriculum.anchoredPosition = Vector2.zero;
		ContentAvatar.anchoredPosition = Vector2.zero;

        // New child: an empty form, with the avatar picker button shown in place of the avatar
        // image. Existing child: the reset and done buttons are shown, and ICreateChild runs with
        // isNewChild false, so it sends a "get" request and fills the form from the reply.
        if (isNewChild)
        {
			ClearAll();
			ActivateEditMode(true);
			selcetAvatar_Bt.SetActive(true);
			avatar_Bt.gameObject.SetActive(false);      
        }
        else
        {
			ClearAll();

			resetPath.SetActive(true);
			doneEdit.SetActive(true);

			selcetAvatar_Bt.SetActive(false);
			avatar_Bt.gameObject.SetActive(true);
			ActivateEditMode(true);
			StartCoroutine(ICreateChild());
        }	
	}

	/// <summary>
	/// Sprite references are cleared before UnloadUnusedAssets, so the avatar sprites loaded by
	/// this screen are no longer referenced and can be freed.
	/// </summary>
	void OnDisable()
    {
		for(int i = 0; i < avatar.Length; i++)
        {
			avatar[i].sprite = null;	
        }

		#region clear avatars
		avatarPreview.sprite = null;

		for (int i = 0; i < AvatarButtons.Length; i++)
		{
			AvatarButtons[i].transform.Find("Char").GetComponentInChildren<Image>(true).sprite = null;
		}
		#endregion

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Level 2 matches toggle index 1, because FillStatistics selects toggle level - 1. The loop
	/// uses englishToggle.Length for all three toggle arrays, so mathToggle and lifeToggle need at
	/// least as many elements.
	/// </summary>
	public void ClearAll()
    {
		resetPath.SetActive(false);
		doneEdit.SetActive(false);

		if (fakeChildName != null)
		{
			fakeChildName.text = string.Empty;
		}

		kidsNameOrNickName = string.Empty;
		child_name.text = string.Empty;
		boyOrGirl = "boy";
		childYear = string.Empty;
		age.text = string.Empty;
		avatarID = -1;
		temp_avatarID = 0;
		englishLevel = 2;
		mathLevel = 2;
		factsOfLifeLevel = 2;
		english = 2;
		math = 2;
		life = 2;
		boy.isOn = true;
		girl.isOn = false;
		englishSwitch.GetComponent<Toggle>().isOn = true;
		mathSwitch.GetComponent<Toggle>().isOn = true;
		lifeSwitch.GetComponent<Toggle>().isOn = true;
		for (int i = 0; i < englishToggle.Length; i++)
        {
			englishToggle[i].isOn = false;
			mathToggle[i].isOn = false;
			lifeToggle[i].isOn = false;
        }
		englishToggle[1].isOn = true;
		mathToggle[1].isOn = true;
		lifeToggle[1].isOn = true;
		for (int i = 0; i < avatar.Length; i++)
        {
			avatar[i].sprite = Resources.Load<Sprite>("Chars/Char" + avatarID.ToString());
		}

		// Highlights the first avatar in the picker and sets temp_avatarID to 0. avatarID stays -1
		// until SetAvatar confirms a choice.
		SetAvatarId(0);
    }

	#region default text input
	string tempValue = "";


    #endregion


    /// <summary>
    /// In RTL mode the argument is ignored and the name is read from fakeChildName, the flipped
    /// copy that MoveCursor_RTL writes.
    /// </summary>
    public void SetChildName(string name)
    {
		if (!TextsHolder._instance.RTL)
        {
			kidsNameOrNickName = name;
        }
        else
        {
			kidsNameOrNickName = fakeChildName.text;
		}

		CheckIfDoneReady();
	}
	/// <summary>
	/// Commits the highlighted avatar, shows it in every avatar image, swaps the picker button for
	/// the avatar button, and closes the picker.
	/// </summary>
	public void SetAvatar()
    {
		avatarID = temp_avatarID;

		for (int i = 0; i < avatar.Length; i++)
		{
			avatar[i].sprite = Resources.Load<Sprite>("Chars/Char" + avatarID.ToString());
		}

		selcetAvatar_Bt.SetActive(false);
		avatar_Bt.gameObject.SetActive(true);

		OpenAvatarSelection(false);

		CheckIfDoneReady();
	}

	/// <summary>
	/// childYear keeps the value in server format, which ParseYear later reads as "yyyy-MM-dd". The
	/// label shows one of the two display forms, chosen by text direction.
	/// </summary>
	public void SetChildYear(string yearServer, string yearRTL, string year)
    {
		if (!TextsHolder._instance.RTL)
        {
			age.text = year;
			
        }
        else
        {
			age.text = yearRTL;
        }

		 childYear = yearServer;

		CheckIfDoneReady();
	}

	/// <summary>
	/// Every button's highlight is hidden by setting alpha to 0, then the chosen one is set to
	/// white. id must be a valid index into AvatarButtons. In RTL mode the name is reversed with
	/// FlipText, and the description goes through DescriptionAlignment.
	/// </summary>
	public void SetAvatarId(int id)
    {
		for (int i = 0; i < AvatarButtons.Length; i++)
		{
			AvatarButtons[i].color = new Color(255, 255, 255, 0);
		}

		AvatarButtons[id].color = Color.white;

		avatarPreview.sprite = Resources.Load<Sprite>("Chars/Char" + id.ToString());

		string name = TextsHolder._instance.GetNameForAvatar(id);
		string description = TextsHolder._instance.GetDescriptionForAvatar(id);

		if (!TextsHolder._instance.RTL)
        {
			avatarName.text = name;
			avatarDescription.text = description;
        }
        else
        {
			avatarName.text = FlipText.FlipString(name);
			avatarDescription.GetComponent<DescriptionAlignment>().SetText(description);
		}

		temp_avatarID = id;
	}

	/// <summary>
	/// A true value darkens the label and sets the gender. A false value only greys the label, so
	/// boyOrGirl keeps whatever the last true call from either toggle set.
	/// </summary>
	public void SwitchBoy(bool val)
    {
        if (val)
        {
			boyText.color = new Color32(45, 45, 45, 255);
			boyOrGirl = "boy";
		}
        else
        {
			boyText.color = new Color32(180, 180, 180, 255);
        }
	}

	public void SwitchGirl(bool val)
    {
		if (val)
		{
			girlText.color = new Color32(45, 45, 45, 255);
			boyOrGirl = "girl";
        }
		else
		{
			girlText.color = new Color32(180, 180, 180, 255);
		}
	}

	/// <summary>
	/// Button sprites are loaded only while the picker is open and are set to null when it closes,
	/// so they do not stay in memory. The edit buttons are hidden while the picker is showing.
	/// </summary>
	public void OpenAvatarSelection(bool val)
    {
		ContentCurriculum.anchoredPosition = Vector2.zero;
		ContentAvatar.anchoredPosition = Vector2.zero;

		curriculum.SetActive(!val);
		avatarSelection.SetActive(val);

		if (val)
		{
			for (int i = 0; i < AvatarButtons.Length; i++)
			{
				AvatarButtons[i].transform.Find("Char").GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Chars/Char" + i.ToString());
			}
		}
        else
        {
			for (int i = 0; i < AvatarButtons.Length; i++)
			{
				AvatarButtons[i].transform.Find("Char").GetComponentInChildren<Image>(true).sprite = null;
			}
		}

		for(int i = 0; i < onEdit_Bt.Length; i++)
        {
			onEdit_Bt[i].SetActive(!val);	
        }
    }

	/// <summary>
	/// Enables or locks every input and button together. The reset button is red while editing is
	/// on and grey while it is off. The closing CheckIfDoneReady call overrides the interactable
	/// flag just given to onEdit_Bt[1], so the done button still reflects whether the form is
	/// complete.
	/// </summary>
	public void ActivateEditMode(bool val)
    {
        for (int i = 0; i < onEdit_Bt.Length; i++)
        {
            onEdit_Bt[i].SetActive(val);
            onEdit_Bt[i].GetComponent<Button>().interactable = val;
        }
        for (int i = 0; i < onNonEdit_Bt.Length; i++)
        {
            onNonEdit_Bt[i].SetActive(!val);
            onNonEdit_Bt[i].GetComponent<Button>().interactable = !val;
        }
        doneEdit.SetActive(val);
        avatar_Bt.interactable = val;
        child_name.interactable = val;
        age_Bt.interactable = val;
        boy.interactable = val;
        girl.interactable = val;
        for (int i = 0; i < edit_text.Length; i++)
        {
            edit_text[i].SetActive(val);
        }
        englishSwitch.GetComponent<Toggle>().interactable = val;
        mathSwitch.GetComponent<Toggle>().interactable = val;
        lifeSwitch.GetComponent<Toggle>().interactable = val;
        for (int i = 0; i < englishToggle.Length; i++)
        {
            englishToggle[i].GetComponent<Toggle>().interactable = val;
            mathToggle[i].GetComponent<Toggle>().interactable = val;
            lifeToggle[i].GetComponent<Toggle>().interactable = val;
        }

        resetPath.GetComponentInChildren<Button>(true).interactable = val;

        if (val)
        {
            resetPath.GetComponentInChildren<Button>(true).GetComponent<Image>().color = new Color32(240, 28, 28, 255);
            resetPath.GetComponentInChildren<Text>(true).color = new Color32(240, 28, 28, 255);
        }
        else
        {
            resetPath.GetComponentInChildren<Button>().GetComponent<Image>().color = new Color32(180, 180, 180, 255);
            resetPath.GetComponentInChildren<Text>().color = new Color32(180, 180, 180, 255);
        }

        CheckIfDoneReady();
    }

    /// <summary>
    /// The three level setters store the value and recheck whether the form can be submitted.
    /// </summary>
    public void SetEnglisLevel(int level)
    {
		englishLevel = level;

		CheckIfDoneReady();
	}
	public void SetMathLevel(int level)
    {
		mathLevel = level;

		CheckIfDoneReady();
	}
	public void SetFactsOfLife(int level)
    {
		factsOfLifeLevel = level;

		CheckIfDoneReady();
	}

	/// <summary>
	/// Switching off saves the current level and sends 0; switching on restores the saved level.
	/// Example: at level 3, off gives english = 3 and englishLevel = 0; on again gives englishLevel
	/// = 3.
	/// </summary>
	public void SetSwitcherEnglish()
    {
        if (englishSwitch.GetComponent<Toggle>().isOn)
        {
            englishLevel = english;
        }
        else
        {
            english = englishLevel;
            englishLevel = 0;
        }

        CheckIfDoneReady();
    }

	public void SetSwitcherMath()
    {
        if (mathSwitch.GetComponent<Toggle>().isOn)
        {
            mathLevel = math;
        }
        else
        {
            math = mathLevel;
            mathLevel = 0;
        }

        CheckIfDoneReady();
	}

	public void SetSwitcherLife()
    {
        if (lifeSwitch.GetComponent<Toggle>().isOn)
        {
            factsOfLifeLevel = life;
        }
        else
        {
            life = factsOfLifeLevel;
            factsOfLifeLevel = 0;
        }

        CheckIfDoneReady();
    }

	/// <summary>
	/// Requires a non-empty name and birth date, a nonzero English or math level (life is not
	/// checked), and a confirmed avatar. onEdit_Bt[1] is treated as a done button, so that array
	/// needs at least two elements.
	/// </summary>
	public void CheckIfDoneReady()
    {
		if (kidsNameOrNickName != string.Empty
			&& (childYear != string.Empty)
            && (englishLevel != 0 || mathLevel != 0))
        {
			if (avatarID != -1)
            {
				onEdit_Bt[1].GetComponent<Button>().interactable = true;
				doneEdit.GetComponentInChildren<Button>(true).interactable = true;
            }
            else
            {
				onEdit_Bt[1].GetComponent<Button>().interactable = false;
				doneEdit.GetComponentInChildren<Button>().interactable = false;
			}
        }
        else
        {
			onEdit_Bt[1].GetComponent<Button>().interactable = false;
			doneEdit.GetComponentInChildren<Button>().interactable = false;
		}
	}

	/// <summary>
	/// The button is disabled first so a second tap cannot send a duplicate request. For an
	/// existing child, setting both flags makes ICreateChild send "store" with child_id.
	/// </summary>
	public void DoneOnCreateChild()
    {
		onEdit_Bt[1].GetComponent<Button>().interactable = false;
		if (isNewChild)
        {
			StartCoroutine(ICreateChild());
        }
        else
        {
			isReadyToUpdate = true;
            isNewChild = true;
			StartCoroutine(ICreateChild());
        }
	}

	/// <summary>
	/// Three modes, chosen by the flags. isNewChild alone sends "store" without child_id, which
	/// creates a child. isNewChild with isReadyToUpdate sends "store" with child_id, which updates
	/// one. Neither flag sends "get" for childId. The two ServerData header pairs are added to the
	/// form's own headers before posting.
	/// </summary>
	IEnumerator ICreateChild()
	{
		WWWForm form = new WWWForm();
		form.AddField("parent_id", UserData.userId);

		if (isNewChild)
		{
            if (isReadyToUpdate)
            {
				form.AddField("child_id", childId);
			}
			form.AddField("method", "store");

			form.AddField("avatar_id", avatarID);
			form.AddField("name", kidsNameOrNickName);
			form.AddField("gender", boyOrGirl);
			form.AddField("math", mathLevel);
			form.AddField("writing_reading", englishLevel);
			form.AddField("life", factsOfLifeLevel);
			form.AddField("birthday", childYear);
		}
		else
		{
            form.AddField("method", "get");
            form.AddField("child_id", childId);
		}

        Dictionary<string, string> headers = form.headers;
        
        headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        byte[] data = form.data;
        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.createChild, data, headers);
        yield return www;

        // A network error or an empty body only triggers the connection check; the form keeps its
        // values.
        if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[Curriculum] ICreateChild error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
		{
			CreateChildObj res = JsonUtility.FromJson<CreateChildObj>(www.text);

			// Two server messages show a popup; any other failure is only logged.
			if (!res.success)
			{
                if (res.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }

                if (res.message == "Was reached the limit for kids")
                {
                    AlertsSingleton._instance.KidsLimit_PopUp_Show(res.kids_limit);
                }

                Debug.Log("[Curriculum] ICreateChild not success");
            }
			else
			{
				Debug.Log("[Curriculum] ICreateChild success");

                // A created child becomes the current ChildData, with progress starting at station
                // 1 and 0 crowns, before the screen switches to section 1.
                if (isNewChild && !isReadyToUpdate)
				{
					ChildData.avatarId = res.child.avatar_id;
					ChildData.childName = res.child.name;
					ChildData.childId = res.child.id;
					ChildData.crownsNo = 0;
					ChildData.stationNo = 1;
					isNewChild = false;

					ParentZone_Controller._instance.ChangeSection(1);
					StatsBar.instance.SwitchChild();
				}
                else
				{
                    if (isReadyToUpdate)
                    {
                        // The stats bar is refreshed only when the edited child is the current
                        // one.
                        if (ChildData.childId == childId)
                        {
							ChildData.avatarId = res.child.avatar_id;
							ChildData.childName = res.child.name;
							StatsBar.instance.FillNameAndAvatar();
						}
						
						isReadyToUpdate = false;
						isNewChild = false;
						ParentZone_Controller._instance.ChangeSection(3);
					}
					else
                    {
						// A "get" reply fills the form.
						FillStatistics(res);
					}
				}

			}

		}

		// The update flags are cleared after every outcome, including errors, so the next tap on
		// done takes the existing-child path again.
		if (isReadyToUpdate)
		{
			isReadyToUpdate = false;
			isNewChild = false;
		}
	}

	/// <summary>
	/// ParseExact throws unless the input is exactly "yyyy-MM-dd". Example: "2015-03-07" gives "7 "
	/// + monthNames[2] + " 2015" in LTR mode and "7.3.2015" in RTL mode.
	/// </summary>
	string ParseYear(string year)
    {
		string newYear = string.Empty;
		DateTime temp = DateTime.ParseExact(year, "yyyy-MM-dd", CultureInfo.InvariantCulture);

		if (!TextsHolder._instance.RTL)
        {
			newYear = temp.Day.ToString() + " " + monthNames[temp.Month - 1] + " " + temp.Year.ToString();
		}
        else
        {
			newYear = temp.Day.ToString() + "." + temp.Month.ToString() + "." + temp.Year.ToString();
		}
		
		return newYear;
    }

	/// <summary>
	/// Subject levels arrive as numeric strings. "0" turns the switch off, selects toggle index 1,
	/// and stores 2 as the level to restore. Any other value n selects toggle n - 1; for example
	/// "3" selects index 2 and sets the level to 3. int.Parse throws on non-numeric text. Any
	/// gender other than "boy" selects girl.
	/// </summary>
	void FillStatistics(CreateChildObj childJson)
    {
		for (int i = 0; i < avatar.Length; i++)
		{
			avatar[i].sprite = Resources.Load<Sprite>("Chars/Char" + childJson.child.avatar_id.ToString());
		}
        avatarID = childJson.child.avatar_id;

		if (!TextsHolder._instance.RTL)
        {
			child_name.text = childJson.child.name;  
        }
        else
        {
			child_name.text = FlipText.FlipString(childJson.child.name);
        }
        // The unflipped name is kept for sending, even when the field shows a flipped copy.
        kidsNameOrNickName = childJson.child.name;

		age.text = ParseYear(childJson.child.birthday);
		childYear = childJson.child.birthday;

		if(childJson.child.gender == "boy")
        {
			boy.isOn = true;
			girl.isOn = false;
        }
        else
        {
			boy.isOn = false;
			girl.isOn = true;
		}

		if(childJson.child.writing_reading == "0")
        {
			englishSwitch.GetComponent<Toggle>().isOn = false;

			englishToggle[1].isOn = true;
			englishLevel = 0;

			english = 2;
		}
        else
        {
			englishSwitch.GetComponent<Toggle>().isOn = true;
			englishToggle[int.Parse(childJson.child.writing_reading) - 1].isOn = true;
			englishLevel = int.Parse(childJson.child.writing_reading);

			english = int.Parse(childJson.child.writing_reading);
		}

		if (childJson.child.math == "0")
        {
			mathSwitch.GetComponent<Toggle>().isOn = false;

			mathToggle[1].isOn = true;
			mathLevel = 0;

			math = 2;
		}
		else
        {
			mathSwitch.GetComponent<Toggle>().isOn = true;
			mathToggle[int.Parse(childJson.child.math) - 1].isOn = true;
			mathLevel = int.Parse(childJson.child.math);

			math = int.Parse(childJson.child.math);
		}

		if (childJson.child.life == "0")
        {
			lifeSwitch.GetComponent<Toggle>().isOn = false;

			lifeToggle[1].isOn = true;
			factsOfLifeLevel = 0;

			life = 2;
		}
		else
        {
			lifeSwitch.GetComponent<Toggle>().isOn = true;
			lifeToggle[int.Parse(childJson.child.life) - 1].isOn = true;
			factsOfLifeLevel = int.Parse(childJson.child.life);

			life = int.Parse(childJson.child.life);
		}
    }

	/// <summary>
	/// Returns to section 1 when creating and to section 3 when editing, then clears isNewChild.
	/// </summary>
	public void BackBt()
    {
        if (isNewChild)
        {
			ParentZone_Controller._instance.ChangeSection(1);
        }
        else
        {
			ParentZone_Controller._instance.ChangeSection(3);
		}
		isNewChild = false;
	}

	#region reset path

	public void ShowReset_PopUp()
    {
		AlertsSingleton._instance.ResetPath_PopUp_Show(child_name.text);
    }

	/// <summary>
	/// Locks the edit and non-edit controls while the reset request is in flight.
	/// </summary>
	public void Reset_Path()
    {
		ActivateEditMode(false);
		for (int i = 0; i < onNonEdit_Bt.Length; i++)
		{
			onNonEdit_Bt[i].GetComponent<Button>().interactable = false;
		}

		StartCoroutine(IReset_Path());
	}

	/// <summary>
	/// Posts the child id to the reset endpoint. On success, when the reset child is the current
	/// one, its progress returns to station 1 and 0 crowns and the stats bar is redrawn; with cur
	/// at 1, the side texts become "1" and "180".
	/// </summary>
	IEnumerator IReset_Path()
    {
		WWWForm form = new WWWForm();
		form.AddField("id_child", childId);

		Dictionary<string, string> headers = form.headers;

		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);

		byte[] data = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.resetPath, data, headers);
		yield return www;

		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection();
		}
		else
		{
			SolrevexAuth res = JsonUtility.FromJson<SolrevexAuth>(www.text);

			if (!res.success)
			{
                if (res.message == "user blocked")
                {
                    AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
                }

                Debug.Log("[RegistrationSystem] not success");
				ActivateEditMode(false);
			}
			else
			{
				Debug.Log("[RegistrationSystem] success");
				ActivateEditMode(false);

				ParentZone_Controller._instance.ChangeSection(3);
                if (ChildData.childId == childId)
                {
					ChildData.stationNo = 1;
					ChildData.crownsNo = 0;
					ChildData.tempCrownsNo = 0;
					StatsBar.instance.SetExpBar(ChildData.stationNo - 1, true);

					int cur = ChildData.stationNo;
					string neckstation = "180";
					if(cur >= 180)
                    {
						neckstation = "360";
					}
                    else if(cur > 360)
                    {
						cur = 360;
					}
					StatsBar.instance.SetLeftAndRightText(cur.ToString(), neckstation);
					StatsBar.instance.SetCrownsBar(MainConfig.Instance.GetCrownsForPreviousBadge(ChildData.crownsNo), MainConfig.Instance.GetCrownsForNextBadge(ChildData.crownsNo), ChildData.crownsNo, ChildData.tempCrownsNo, MainConfig.Instance.getSpriteForNextBadge(ChildData.crownsNo), MainConfig.Instance.getSpriteForCurBadge(ChildData.crownsNo), false);
				}
				isNewChild = false;
			}
		}

	}

    #endregion

    #region rtl numbers not supported

    /// <summary>
    /// Strips the ASCII digits 0–9 from the field, then writes a flipped copy to fakeChildName,
    /// which SetChildName reads in RTL mode.
    /// </summary>
    public void MoveCursor_RTL(InputField field)
    {
		field.text = field.text.Replace("0", "");
		field.text = field.text.Replace("1", "");
		field.text = field.text.Replace("2", "");
		field.text = field.text.Replace("3", "");
		field.text = field.text.Replace("4", "");
		field.text = field.text.Replace("5", "");
		field.text = field.text.Replace("6", "");
		field.text = field.text.Replace("7", "");
		field.text = field.text.Replace("8", "");
		field.text = field.text.Replace("9", "");
		fakeChildName.text = FlipText.FlipString(field.text);
	}

    bool changed;
    int tempCaretPos;
    /// <summary>
    /// ClearAll checks this for null before use.
    /// </summary>
    public Text fakeChildName;
    bool hebrewUsed;

    #endregion
}
