/*
 * Coroutine, run with StartCoroutine, that posts the current Steam user's numeric ID and an item
 * ID as form fields to serverUrl. A connection or protocol error is logged as an error; any other
 * result is logged as sent, and the response body is not read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Steamworks;

public class SendPurchaseRequest : MonoBehaviour
{
    public string serverUrl = "https://your-server-url.com/purchase";

    public IEnumerator PurchaseItem(int itemId)
    {
        var form = new WWWForm();
        form.AddField("steamId", SteamUser.GetSteamID().m_SteamID.ToString());
        form.AddField("itemId", itemId);

        UnityWebRequest request = UnityWebRequest.Post(serverUrl, form);
        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError("Error in purchase request: " + request.error);
        }
        else
        {
            Debug.Log("Purchase request sent successfully!");
        }
    }
}
