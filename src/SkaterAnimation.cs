/*
 * Plays one of two skater clips as a one-shot, each time with a pitch picked at random between
 * 0.95 and 1.05.
 */
using UnityEngine;

public class SkaterAnimation : MonoBehaviour
{
	public AudioSource skaterSource;

	public AudioClip skaterClip1;

	public AudioClip skaterClip2;

	public void PlayFirstSound()
	{
		skaterSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		skaterSource.PlayOneShot(skaterClip1);
	}

	public void PlaySecondSound()
	{
		skaterSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		skaterSource.PlayOneShot(skaterClip2);
	}
}
