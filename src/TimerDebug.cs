/*
 * Shows a debug clock for TimerSingle and can move that timer to a fixed share of the current
 * media's duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerDebug : MonoBehaviour
{
	#region Timer

	public static TimerDebug _instance;

	public PlayVideo playVideoScr;
	Text timerText;

	void Awake()
	{
		_instance = this;
		timerText = this.GetComponent<Text>();
		// ShowTime runs every second, starting after one second.
		InvokeRepeating("ShowTime", 1, 1);
	}

	void OnDestroy()
	{
		_instance = null;
	}

	public void ShowTime()
	{
		if (this.gameObject.activeInHierarchy)
		{
			// A GetCurTime of 125000 becomes 125, which displays as "Timer: 02:05".
			float aTime = TimerSingle.Instance.GetCurTime() / 1000f;
			string minutesText = Mathf.Floor(aTime / 60).ToString("00");
			string secondsText = Mathf.Floor(aTime % 60).ToString("00");
			timerText.text = "Timer: " + minutesText + ":" + secondsText;
		}
	}

	/// <summary>
	/// One, two or three stars set 31%, 61% or 90% of the duration divided by 1000; a duration of
	/// 200000 with two stars gives 122. Any other count leaves the timer unchanged.
	/// </summary>
	public void SetTimerForStars(int amountOfStars)
	{
		switch (amountOfStars)
		{
			case 1:
				TimerSingle.Instance.SetCurTime((float)playVideoScr.scrMedia.Info.GetDuration() / 100f * 31f / 1000f);
				break;
			case 2:
				TimerSingle.Instance.SetCurTime((float)playVideoScr.scrMedia.Info.GetDuration() / 100f * 61f / 1000f);
				break;
			case 3:
				TimerSingle.Instance.SetCurTime((float)playVideoScr.scrMedia.Info.GetDuration() / 100f * 90f / 1000f);
				break;
			default:
				break;

		}


	}
	#endregion
}
