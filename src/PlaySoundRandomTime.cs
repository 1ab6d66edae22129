/*
 * Plays the clip as a one-shot every 5 seconds, first 3 seconds after Start.
 */
using UnityEngine;

public class PlaySoundRandomTime : MonoBehaviour 
{
	public AudioSource audioSrc;
	public AudioClip audioClip;

	void Start()
	{
		InvokeRepeating("PlaySound", 3f, 5f);
	}

	void PlaySound()
	{
		audioSrc.PlayOneShot(audioClip);
	}
}
