/*
 * Flies one pooled particle sprite up from its current local position and can grow it on the way.
 * At the end it hides the sprite, plays a random clip and hands itself back to its ParticlesTween,
 * which resets and relaunches it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ParticleSequence : MonoBehaviour
{
	public float flyHeight = 3f;

	public float flyTime = 3f;

	public bool animateWithScale = true;

	public float startScale = 1f;

	public float endScale = 2f;

	public ParticlesTween particlesSystem;

	public bool playSoundOnstart = false;

	public AudioSource particlesSource;

	public List<AudioClip> particlesSounds;

	public SpriteRenderer spriteRender;

	private Vector3 startPosition;

	public void PlaySeq()
	{
		startPosition = base.transform.localPosition;
		base.transform.localScale = new Vector3(startScale, startScale, startScale);
		spriteRender.enabled = true;
		Sequence sequence = DOTween.Sequence();
		// This 1-2 s interval only pads the sequence's length, because the move, the scale and the
		// end callback are all inserted at time 0 or at flyTime.
		sequence.AppendInterval(UnityEngine.Random.Range(1f, 2f));
		if (playSoundOnstart)
		{
			sequence.InsertCallback(0f, new TweenCallback(delegate
			{
				PlaySound();
			}));
		}
		sequence.Insert(0f, base.transform.DOLocalMoveY(startPosition.y + flyHeight, flyTime).SetEase(Ease.Linear));
		if (animateWithScale)
		{
			sequence.Insert(0f, base.transform.DOScale(new Vector3(endScale, endScale, endScale), flyTime).SetEase(Ease.Linear));
		}
		// Fires once the flight ends; the sound plays here unless playSoundOnstart already played
		// it at time 0.
		sequence.InsertCallback(flyTime, new TweenCallback(delegate
		{
			spriteRender.enabled = false;
			if (!playSoundOnstart)
			{
				PlaySound();
			}
			particlesSystem.RestartParticle(this);
		}));
		sequence.SetLoops(1);
	}

	private void PlaySound()
	{
		particlesSource.PlayOneShot(particlesSounds[UnityEngine.Random.Range(0, particlesSounds.Count)]);
	}
}
