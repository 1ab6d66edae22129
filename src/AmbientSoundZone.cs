/*
 * Fades a non-spatial audio source in or out by the horizontal distance between this object and
 * the main camera. Beyond half the zone width it fades out over 4 seconds. Inside the inner band
 * it fades in over 1.5 seconds, and in between the volume is left alone. The fading flags stop a
 * running fade from being restarted every frame.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientSoundZone : MonoBehaviour
{
	public float zoneWidth;

	public float mixerZoneSize;

	private Transform camTrans;

	private AudioSource audioSource;

	private Transform trans;

	public bool fadingIn;

	public bool fadingOut;

	private DOTween fadeInTween;

	private DOTween fadeOutTween;

	private void Awake()
	{
		camTrans = Camera.main.transform;
		audioSource = GetComponent<AudioSource>();
		// A spatial blend of 0 makes the source fully 2D, so its loudness depends only on these
		// fades.
		audioSource.spatialBlend = 0f;
		trans = GetComponent<Transform>();
	}

	private void Update()
	{
		float num = Mathf.Abs(trans.position.x - camTrans.position.x);
		// With zoneWidth 20 and mixerZoneSize 4, a camera 11 units away fades out, one 5 units
		// away fades in, and one 8 units away keeps the current volume.
		if (num > zoneWidth / 2f)
		{
			if (audioSource.volume == 0f)
			{
				fadingOut = false;
			}
			else
			{
				FadeOut();
			}
		}
		else if (num < zoneWidth / 2f - mixerZoneSize)
		{
			if (audioSource.volume == 1f)
			{
				fadingIn = false;
			}
			else
			{
				FadeIn();
			}
		}
	}

	private void FadeIn()
	{
		if (fadingIn)
		{
			return;
		}
		fadingIn = true;
		if (fadingOut)
		{
			fadingOut = false;
			// The opposite fade is paused so it cannot keep pulling the volume the other way.
			audioSource.DOPause();
		}
		audioSource.DOFade(1f, 1.5f);
	}

	private void FadeOut()
	{
		if (fadingOut)
		{
			return;
		}
		fadingOut = true;
		if (fadingIn)
		{
			fadingIn = false;
			audioSource.DOPause();
		}
		audioSource.DOFade(0f, 4f);
	}
}
