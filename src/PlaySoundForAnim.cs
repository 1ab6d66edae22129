/*
 * Exposes methods that play either of two clips as one-shots or start and stop the source's own
 * clip, each doing nothing when no source is assigned.
 */
using UnityEngine;

public class PlaySoundForAnim  : MonoBehaviour {

	public AudioSource audioSrc;
	public AudioClip audioClp;
    public AudioClip audioClp2;

    public void PlaySound () 
	{
		if(audioSrc)
			audioSrc.PlayOneShot(audioClp);
	}

    public void PlaySound2()
    {
        if (audioSrc)
            audioSrc.PlayOneShot(audioClp2);
    }

    public void PlaySoundLoop()
    {
        if (audioSrc)
            audioSrc.Play();
    }

    public void StopSound()
    {
        if (audioSrc)
            audioSrc.Stop();
    }
}
