/*
 * Runs a subscription-terms popup. Each time the popup is enabled, the previous rows are destroyed
 * and four new rows are built from localised texts with check sprites. A server setting decides
 * whether a close button or a parent-zone button appears. ShowSubTerms fades in a backdrop and
 * slides the body down on delays. HideSubTerms and Open_ParentZone put the body back to y 1500
 * with a transparent backdrop for the next show. In RTL the learn-more text is laid out first,
 * then rebuilt line by line through GetLocalisedParagraph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SpawnSubTerms : MonoBehaviour {

	public GameObject trial_prefab, rtl_trial_prefab;
	public Sprite[] check_sprites;
	public Text lernMore_text;
	public GameObject close_bt, parentZone_bt;
	public RectTransform content;
	public ScrollRect scroll;
	public Transform popUp_body;
	public Image popUp_fade;

	/// <summary>
	/// Holds the spawned rows so the next OnEnable can destroy them before building new ones.
	/// </summary>
	private GameObject[] terms;
	private void OnEnable()
	{
		// Both buttons stay hidden until GetButtonStatus receives its reply.
		close_bt.SetActive (false);
		parentZone_bt.SetActive (false);
		if (terms != null) {
			for (int i = 0; i < terms.Length; i++) {
				Destroy (terms[i].gameObject);
			}
		}
		// SpawnElement reassigns terms, so the old rows must be destroyed first or they would be
		// lost and remain in the content.
		SpawnElement ();
		message = string.Empty;
		StartCoroutine (GetButtonStatus());
	}

	public void ShowSubTerms()
	{
		gameObject.SetActive (true);
		// The backdrop fade runs from 1s to 1.5s, and the body slide to y 0 starts at 1.5s, after
		// the fade has ended.
		popUp_fade.DOColor (new Color32 (0, 0, 0, 150), 0.5f).SetDelay(1f);
		popUp_body.DOLocalMoveY (0, 0.5f).SetDelay(1.5f);
		
		if (TextsHolder._instance.RTL) {
			lernMore_text.text = message;
			// RTL text is set first and then reflowed after WaitForEndOfFrame, once the label has
			// been laid out. GetLocalisedParagraph works from the label's current text.
			StartCoroutine (DelayText ());
		} else {
			lernMore_text.text = message;
		}
	}

	private IEnumerator DelayText()
	{
		yield return new WaitForEndOfFrame ();
		lernMore_text.text = GetLocalisedParagraph (message);
	}

	public void HideSubTerms()
	{
		gameObject.SetActive (false);

		if (popUp_body != null) {
			// Moving the body to y 1500 restores the start position of the slide-in. The null
			// checks let hiding run even when these references are gone.
			popUp_body.localPosition = new Vector3(0f, 1500f, 0f);
		}

		if (popUp_fade != null) {
			popUp_fade.color = new Color (0, 0, 0, 0);
		}

		if (Lobby.instance != null) {
			Lobby.instance.FirstIntro ();
		}
	}

	public void Open_ParentZone()
	{
		gameObject.SetActive (false);
		popUp_body.localPosition = new Vector3(0f, 1500f, 0f);
		popUp_fade.color = new Color (0, 0, 0, 0);
		// Same reset as HideSubTerms but without null checks; it then tells the parent zone it is
		// blocked by the subscription.
		ParentZone_Controller._instance.IsBlockedBySubscribe (true);
	}

	private IEnumerator GetButtonStatus()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("identifier", "subscription_close_popup_btn_after_onboarding");

		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;
		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.servSettings, rawData, headers);
		yield return www;

		// An error, an empty body or success false shows the close button. A setting of "1" also
		// shows close, and any other value shows the parent-zone button instead.
		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log ("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection ();
			close_bt.SetActive (true);

		} else {
			ServerSettings jsonResponse = JsonUtility.FromJson<ServerSettings> (www.text);
			if (jsonResponse.success == false) {
				Debug.Log ("not success");
				close_bt.SetActive (true);
			} else {
				Debug.Log ("success");
				if (jsonResponse.settings.subscription_close_popup_btn_after_onboarding == "1") {
					close_bt.SetActive (true);
				} else {
					close_bt.SetActive (false);
					parentZone_bt.SetActive (true);
				}
			}
		}
	}

	private string message = string.Empty;

	public string GetLocalisedParagraph(string termsStr)
	{
		// Necessary if text is in a paragraph that auto resizes
		LayoutRebuilder.ForceRebuildLayoutImmediate(lernMore_text.GetComponent<RectTransform>());
		Canvas.ForceUpdateCanvases();

		// Get the text from the paragraph
		string orgText = lernMore_text.text;
		if (string.IsNullOrEmpty (orgText)) {
			return string.Empty;
		}
		// Populating the generator with the label's rect size reproduces the line breaks as
		// displayed. Each displayed line is then passed separately through FlipText.FlipString,
		// which keeps the line order.
		lernMore_text.cachedTextGenerator.Populate (orgText, lernMore_text.GetGenerationSettings (lernMore_text.GetComponent<RectTransform> ().rect.size));

		// lines is declared as an IList; only a List<UILineInfo> is processed, and anything else
		// returns empty.
		if (lernMore_text.cachedTextGenerator.lines is List<UILineInfo> lines)
		{
			string reconstructedText = "";

			for (int i = 0; i < lines.Count; i++)
			{
				// If not the last element, cut text from START IDX to the following lines' START IDX and add EOL char.
				if (i < lines.Count - 1)
				{
					int startIdx = lines[i].startCharIdx;
					int startNextIdx = lines[i + 1].startCharIdx;
					// Each line runs from its own start index to the next line's start index. For
					// starts 0 and 5, that is Substring(0, 5), characters 0 through 4.
					int length = startNextIdx - startIdx;
					string preTr = orgText.Substring (startIdx, length);
					string tr = FlipText.FlipString(preTr);
                    // After flipping, up to two leading spaces or newlines are removed from each
                    // piece.
                    if (tr.Length > 0 && (tr[0] == ' ' || tr[0] == '\n'))
                    {
                        if (tr.Length > 1 && (tr[1] == ' ' || tr[1] == '\n'))
                        {
                            // After flipping, a leading space or newline is dropped. With two
                            // leading ones, both are dropped.
                            tr = tr.Substring(2); //skip first index
                        }
                        else
                        {
                            tr = tr.Substring(1); //skip first index
                        }
                    }
					reconstructedText += tr;
					// A newline is added only if the piece does not already end in \n or \r, which
					// avoids doubled breaks.
					if (reconstructedText.Length > 0 && reconstructedText[reconstructedText.Length - 1] != '\n' && reconstructedText[reconstructedText.Length - 1] != '\r')
					{
						reconstructedText += "\n";
					}
				}
				else // else cut to end with no EOL char
				{
					// The last line takes the rest of the string and gets no trailing newline.
					string pp = orgText.Substring (lines [i].startCharIdx);
					string tr = FlipText.FlipString (pp);
                    if (tr.Length > 0 && (tr[0] == ' ' || tr[0] == '\n'))
                    {
                        if (tr.Length > 1 && (tr[1] == ' ' || tr[1] == '\n'))
                        {
                            tr = tr.Substring(2); //skip first index
                        }
                        else
                        {
                            tr = tr.Substring(1); //skip first index
                        }
                    }
					reconstructedText += tr;
				}
			}
			return reconstructedText;
		}
		return string.Empty;
	}

	private IEnumerator SpawnTerms()
	{
		WWWForm form = new WWWForm ();

		form.AddField ("type", "");

		Dictionary<string, string> headers = form.headers;
		headers.Add(ServerData.Instance.key1, ServerData.Instance.value1);
		headers.Add(ServerData.Instance.key2, ServerData.Instance.value2);
		byte[] rawData = form.data;

		WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.getSubscriptionTerms, rawData, headers);

		yield return www;

		if (www.error != null || string.IsNullOrEmpty (www.text)) {
			Debug.Log ("[RegistrationSystem] registration error");
			CheckConnection.instance.CheckInternetConnection ();

		} else {
			TermsSubscription jsonResponse = JsonUtility.FromJson<TermsSubscription> (www.text);

			if (jsonResponse.success == false) {
				Debug.Log ("not success");
				if (jsonResponse.message == "user blocked") {
					AlertsSingleton._instance.ServerMessage_PopUp_Show (TextsHolder._instance.GetTextForKey ("alt_btn_block", true), true);
				}

			} else {
				Debug.Log ("success");
				SpawnElements (jsonResponse);
			}
		}
	}

	private void SpawnElements(TermsSubscription json)
	{
		terms = new GameObject[json.terms.Length];
		for (int i = 0; i < json.terms.Length; i++) {
			if (!TextsHolder._instance.RTL) {
				terms [i] = Instantiate (trial_prefab, content);
			} else {
				terms [i] = Instantiate (rtl_trial_prefab, content);
			}
			terms[i].GetComponent<TrialElement>().SetText(json.terms[i]);

			if (i < check_sprites.Length) {
				terms[i].GetComponent<TrialElement>().check_img.sprite = check_sprites[i];
			} else {
				terms[i].GetComponent<TrialElement>().check_img.sprite = check_sprites[check_sprites.Length-1];
			}
		}
	}

	private void SpawnElement()
	{
		// Always builds four rows with texts onb_free_text1 to onb_free_text4. Row i gets check
		// sprite i, or the last sprite when there are fewer sprites than rows.
		terms = new GameObject[4];
		for (int i = 0; i < terms.Length; i++) {
			if (!TextsHolder._instance.RTL) {
				terms [i] = Instantiate (trial_prefab, content);
			} else {
				terms [i] = Instantiate (rtl_trial_prefab,content);
			}
			terms [i].GetComponent<TrialElement> ().SetText (TextsHolder._instance.GetTextForKey ("onb_free_text"+(i+1).ToString(), false));
			if (i < check_sprites.Length) {
				terms [i].GetComponent<TrialElement> ().check_img.sprite = check_sprites [i];
			} else {
				terms [i].GetComponent<TrialElement> ().check_img.sprite = check_sprites [check_sprites.Length - 1];
			}
		}
	}


}
