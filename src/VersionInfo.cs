/*
 * Writes the app version and the inspector-set buildNo into versionText on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionInfo : MonoBehaviour
{
	public Text versionText;


	public string buildNo;
	// Use this for initialization
	void Start()
	{
		versionText.text = "ver.: " + Application.version + "\nbuild No: " + buildNo;
	}
}
