/*
 * Sets the volume of a non-spatial audio source from outside calls, either directly or as one slow
 * fade from full volume down to 0.1.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LobbySoundZone : MonoBehaviour
{
	public float zoneWidth;

	public float mixerZoneSize;

	private Transform camTrans;

	private AudioSource audioSource;

	private Transform trans;

	private bool isLerp;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.spatialBlend = 0f;
	}

	public void SetSoundLevel(float soundLevel)
	{
		audioSource.volume = soundLevel;
	}

	public void LerpSoundLevel()
	{
		if (!isLerp)
		{
			isLerp = true;
			SetSoundLevel(1f);
			// The fade waits 2 seconds, then falls linearly over 15. isLerp blocks restarts until
			// Stop_LerpSoundLevel pauses the fade.
			audioSource.DOFade(0.1f, 15f).SetEase(Ease.Linear).SetDelay(2f);
		}
	}

	public void Stop_LerpSoundLevel()
	{
		isLerp = false;
		audioSource.DOPause();
	}
}
