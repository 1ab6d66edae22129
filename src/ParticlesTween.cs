/*
 * Runs the ParticleSequence children as a looping emitter. Start collects the children and
 * launches each one, and every particle calls RestartParticle when its flight ends, which
 * re-randomises and relaunches it while isPlaying holds. StopSystem only clears the flag, so each
 * particle finishes its current flight and then drops out of inFlight.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesTween : MonoBehaviour
{
	public float endY = 3f;

	public bool animateWithScale = true;

	public float startScale1 = 0.1f;

	public float startScale2 = 1f;

	public float endScale = 2f;

	public bool isPlaying = false;

	public GameObject particlePrefab;

	public List<ParticleSequence> particlesPool;

	public float startX;

	public float endX;

	/// <summary>
	/// Holds the particles whose flight is still running, so PlaySystem never starts a second
	/// sequence on a particle that is still in the air.
	/// </summary>
	private readonly HashSet<ParticleSequence> inFlight = new HashSet<ParticleSequence>();

	private void Start()
	{
		particlesPool = new List<ParticleSequence>();
		int i = 0;
		int childCount = base.transform.childCount;
		while (i < childCount)
		{
			particlesPool.Add(base.transform.GetChild(i).GetComponent<ParticleSequence>());
			checked
			{
				i++;
			}
		}
		PlaySystem();
	}

	public void PlaySystem()
	{
		isPlaying = true;
		foreach (ParticleSequence item in particlesPool)
		{
			if (!inFlight.Contains(item))
			{
				RestartParticle(item);
			}
		}
	}

	public void StopSystem()
	{
		isPlaying = false;
	}

	public void RestartParticle(ParticleSequence particle)
	{
		if (isPlaying)
		{
			particle.startScale = UnityEngine.Random.Range(startScale1, startScale2);
			particle.endScale = endScale;
			particle.animateWithScale = animateWithScale;
			particle.flyTime = UnityEngine.Random.Range(3f, 5f);
			particle.flyHeight = endY;
			particle.transform.position = new Vector3(UnityEngine.Random.Range(startX, endX), base.transform.position.y, base.transform.position.z);
			inFlight.Add(particle);
			particle.PlaySeq();
		}
		else
		{
			inFlight.Remove(particle);
		}
	}
}
