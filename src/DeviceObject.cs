/*
 * Shows one linked device in a list. SetDevice_Data fills the labels and keeps the device id.
 * DisconnectDevice posts that id, with the parent's user id, to the server's delete-device
 * endpoint. A reply with success removes the row; a reply without it re-enables the button for
 * another try.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeviceObject : MonoBehaviour {

    public Text deviceName;
    public Text modelName;
    public Button disconnect_bt;
    private string device_udid;

    public void SetDevice_Data(string _deviceName, string _modelName,string _device_udid)
    {
        deviceName.text = _deviceName;
        modelName.text = _modelName;
        device_udid = _device_udid;
    }

    public void DisconnectDevice()
    {
        // Disabling the button first blocks repeat presses while the request is in flight.
        disconnect_bt.interactable = false;
        StartCoroutine(IDisconnectDevice());
    }

    IEnumerator IDisconnectDevice()
    {
        
        WWWForm form = new WWWForm();
        form.AddField("device_udid", device_udid);
        form.AddField("id_parent", UserData.userId);

        Dictionary<string, string> header = form.headers;
        header.Add(ServerData.Instance.key1, ServerData.Instance.value1);
        header.Add(ServerData.Instance.key2, ServerData.Instance.value2);

        WWW www = new WWW(ServerData.Instance.serverURL + ServerData.Instance.delete_userDevice, form.data, header);
        yield return www;

        // On a network error or an empty body, only the connection check runs and the button stays
        // disabled.
        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log("[RegistrationSystem] registration error");
            CheckConnection.instance.CheckInternetConnection();
        }
        else
        {
            
            SolrevexAuth result = JsonUtility.FromJson<SolrevexAuth>(www.text);

            if (result.success == false)
            {
                disconnect_bt.interactable = true;
                
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }


}
