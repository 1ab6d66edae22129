/*
 * Drives a street light's Animator. A self-rescheduling Invoke fires the Blink trigger every 10-29
 * s, TurnTheLight toggles the light by checking its current state, and the sound methods play
 * clips on lightSource at a random pitch.
 */
using UnityEngine;

public class StreetLight : MonoBehaviour
{
	private Animator lightAnimator;

	public AudioSource lightSource;

	public AudioClip turnedOnClip;

	public AudioClip blinkClip;

	public AudioSource onOffAudioSource;

	public AudioClip onClip;

	public AudioClip offClip;

	private void Start()
	{
		lightAnimator = GetComponent<Animator>();
		Invoke("BlinkTheLight", UnityEngine.Random.Range(10, 30));
	}

	private void BlinkTheLight()
	{
		lightAnimator.SetTrigger("Blink");
		Invoke("BlinkTheLight", UnityEngine.Random.Range(10, 30));
	}

	public void StopSounds()
	{
		lightSource.Stop();
	}

	public void PlayTurnedOnSound()
	{
		lightSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		lightSource.clip = turnedOnClip;
		lightSource.Play();
	}

	public void PlayBlinkSound()
	{
		lightSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
		lightSource.clip = blinkClip;
		lightSource.Play();
	}

	public void TurnTheLight()
	{
		// Only layer 0 being in the StreetLightOn state counts as on; any other state counts as
		// off, so this call triggers TurnOn.
		if (lightAnimator.GetCurrentAnimatorStateInfo(0).IsName("StreetLightOn"))
		{
			lightAnimator.SetTrigger("TurnOff");
			onOffAudioSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			onOffAudioSource.PlayOneShot(offClip);
		}
		else
		{
			lightAnimator.SetTrigger("TurnOn");
			onOffAudioSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
			onOffAudioSource.PlayOneShot(onClip);
		}
	}
}
