/*
 * Plays a random clip from the list when the particle count falls (playOnDeath) or rises
 * (playOnStart) from one frame to the next.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaticlesSound : MonoBehaviour 
{
	public ParticleSystem particlesSystem;

	public AudioSource particlesSource;
	public List<AudioClip> particlesSounds;

	public bool playOnStart;
	public bool playOnDeath;

	public int numberOfParticles;

	void Update () 
	{
		if(!playOnStart && !playOnDeath)
			return;

		int currNumber = particlesSystem.particleCount;

		// Death sounds (particles count decrease)
		if(playOnDeath && currNumber < numberOfParticles)    
			particlesSource.PlayOneShot(particlesSounds[Random.Range(0,particlesSounds.Count)]);

		// Start sounds
		if(playOnStart && currNumber > numberOfParticles) 
			particlesSource.PlayOneShot(particlesSounds[Random.Range(0,particlesSounds.Count)]);

		// numberOfParticles keeps last frame's count; one clip plays per frame however many
		// particles changed.
		numberOfParticles = currNumber;
	}
}
