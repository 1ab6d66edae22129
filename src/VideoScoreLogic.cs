/*
 * Turns watched video time into a score from 0 to 100, then into 0 to 3 stars, using thresholds
 * from MainConfig. Each new instance registers itself as _instance.
 */
using UnityEngine;

public class VideoScoreLogic : MonoBehaviour
{
	public static VideoScoreLogic _instance;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public int GetScore(float videoDuration, float watchedTime)
	{

		Debug.Log("videoDuration = " + videoDuration + " watchedTime = " + watchedTime);
		if (watchedTime > videoDuration)
		{
			watchedTime = videoDuration;
		}
		// With a 100-second video and thresholds of 10 and 90, watching 10 s scores 0, 95 s scores
		// 100, and 50 s scores 50.
		float num = videoDuration * MainConfig.Instance.videoStarZero / 100f;
		float num2 = videoDuration * MainConfig.Instance.videoStarThree / 100f;
		if (watchedTime <= num)
		{
			return 0;
		}
		if (watchedTime > num2)
		{
			return 100;
		}
		return (int)(watchedTime / videoDuration * 100f);
	}

	/// <summary>
	/// With star thresholds of 20, 50 and 80, a score of 10 gives 0 stars, 50 gives 1 and 81 gives
	/// 3.
	/// </summary>
	public int GetStars(float videoDuration, float watchedTime)
	{
		int score = GetScore(videoDuration, watchedTime);
		if (score < MainConfig.Instance.crowns_zero_star)
		{
			return 0;
		}
		if (score <= MainConfig.Instance.crowns_one_star)
		{
			return 1;
		}
		if (score <= MainConfig.Instance.crowns_two_star)
		{
			return 2;
		}
		return 3;
	}
}
