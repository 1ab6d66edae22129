/*
 * Lets the player pick an avatar: pressing a button locks all the buttons and posts the child and
 * avatar ids to the server. A failed or empty reply triggers a connection check and unlocks the
 * buttons. A reply flagged as a failure may show a blocked-user popup and also unlocks them. On
 * success the check mark moves to the new avatar and fades to white, and only when that tween
 * finishes is the avatar stored, the stats bar refreshed and the Lobby loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class CharactersLogic : MonoBehaviour
{
	public GameObject[] check;
	public Button[] char_bt;

	void OnEnable()
	{
		UserReports.instance.SendEntering_Avatars();
		// ChildData.avatarId must be a valid index into check.
		check[ChildData.avatarId].SetActive(true);
		check[ChildData.avatarId].GetComponent<Image>().color = Color.white;
	}

	public void SwitchCharacter(int charId)
	{
		for (int i = 0; i < char_bt.Length; i++)
		{
			char_bt[i].interactable = false;
		}

		StartCoroutine(SwitchAvatar(charId));
	}

	IEnumerator SwitchAvatar(int charId)
	{
		WWWForm form = new WWWForm();

		int childId = 1;

		// A childId of 0 is treated as unset and replaced by 1.
		if (ChildData.childId != 0)
			childId = ChildData.childId;

		form.AddField("id_child", childId);
		form.AddField("id_avatar", charId);

		Dictionary<string, string> postHeader = form.headers;
		postHeader.Add("login", "test");
		postHeader.Add("password", "password");

		// convert form to raw data
		byte[] rawData = form.data;

		// start www post
		WWW www = new WWW(ServerData.Instance.serverURL
											+ ServerData.Instance.changeAvatar, rawData, postHeader);

		yield return www;

		if (www.error != null || string.IsNullOrEmpty(www.text))
		{
			Debug.Log("[CharactersLogic] www error");

			CheckConnection.instance.CheckInternetConnection();

			for (int i = 0; i < char_bt.Length; i++)
			{
				char_bt[i].interactable = true;
			}
		}
		else
		{
			VerifySuccess successMes = JsonUtility.FromJson<VerifySuccess>(www.text);
			if (successMes.success)
			{
				for (int i = 0; i < check.Length; i++)
				{
					check[i].SetActive(false);
				}
				check[charId].SetActive(true);
				// The buttons stay locked on this path, since the scene change follows the tween.
				check[charId].GetComponent<Image>().DOColor(Color.white, 0.5f).OnComplete(() =>
				{
					ChildData.avatarId = charId;
					StatsBar.instance.FillNameAndAvatar();
					ChangeScene("Lobby");
				});
			}
			else
			{
				if(successMes.message == "user blocked"){
					AlertsSingleton._instance.ServerMessage_PopUp_Show(TextsHolder._instance.GetTextForKey("alt_btn_block", true), true);
				}

				for (int i = 0; i < char_bt.Length; i++)
				{
					char_bt[i].interactable = true;
				}
				Debug.Log("not success");
				yield break;
			}
		}
	}

	public void ChangeScene(string scene)
	{
		if (GenericLoading._instance)
			GenericLoading._instance.FadeAndLoad(null, new Color(50f / 255f, 192f / 255f, 238f / 255f), scene);
		else
			SceneManager.LoadScene(scene);
	}
}
