/*
 * Builds one endless jump for a penguin: it rises while its shadow shrinks and its legs splay,
 * hangs for inAirTime, then falls back as the shadow and legs return, and rests a random 1-2 s.
 * PlaySeq plays this sequence together with two hand tweens, and StopSeq rewinds it and pauses the
 * hands.
 */
using DG.Tweening;
using UnityEngine;

public class PenguinJumpAnimation : MonoBehaviour
{
	public float jumpTime;

	public float jumpHeight;

	public Ease jumpEasing;

	public Ease fallEasing;

	public Ease legsEasing;

	public float inAirTime;

	public Transform shadowTrans;

	public Transform leftLeg;

	public Transform rightLeg;

	public DOTweenAnimation handAnim1;

	public DOTweenAnimation handAnim2;

	public AudioSource audioSrc;

	public AudioClip audioClp;

	private Sequence penguinSeq;

	private void Start()
	{
		float y = base.transform.localPosition.y;
		penguinSeq = DOTween.Sequence();
		penguinSeq.SetDelay(UnityEngine.Random.Range(1f, 2f));
		penguinSeq.InsertCallback(0f, new TweenCallback(delegate
		{
			PlaySound();
		}));
		penguinSeq.Insert(0f, base.transform.DOLocalMoveY(y + jumpHeight, jumpTime).SetEase(jumpEasing));
		penguinSeq.Insert(0f, shadowTrans.DOScale(new Vector3(0.7f, 0.7f, 0.7f), jumpTime).SetEase(jumpEasing));
		penguinSeq.Insert(0f, leftLeg.DOLocalRotate(new Vector3(0f, 0f, 15f), jumpTime * 0.7f).SetEase(legsEasing));
		penguinSeq.Insert(0f, rightLeg.DOLocalRotate(new Vector3(0f, 0f, -15f), jumpTime * 0.7f).SetEase(legsEasing));
		penguinSeq.AppendInterval(inAirTime);
		// At this point the sequence is jumpTime long, so AppendInterval stretches it to jumpTime
		// + inAirTime, where the fall begins; for example, jumpTime 0.5 and inAirTime 0.2 start
		// the fall at 0.7 s.
		penguinSeq.Insert(jumpTime + inAirTime, base.transform.DOLocalMoveY(y, jumpTime * 0.8f).SetEase(fallEasing));
		penguinSeq.Insert(jumpTime + inAirTime, shadowTrans.DOScale(Vector3.one, jumpTime * 0.8f).SetEase(fallEasing));
		penguinSeq.Insert(jumpTime + inAirTime, leftLeg.DOLocalRotate(Vector3.zero, jumpTime * 0.7f).SetEase(legsEasing));
		penguinSeq.Insert(jumpTime + inAirTime, rightLeg.DOLocalRotate(Vector3.zero, jumpTime * 0.7f).SetEase(legsEasing));
		penguinSeq.AppendInterval(UnityEngine.Random.Range(1f, 2f));
		penguinSeq.SetLoops(-1);
	}

	private void PlaySound()
	{
		audioSrc.PlayOneShot(audioClp);
	}

	public void PlaySeq()
	{
		penguinSeq.Play();
		handAnim1.DOPlay();
		handAnim2.DOPlay();
	}

	public void StopSeq()
	{
		// Goto without the play flag leaves the sequence paused at its start pose.
		penguinSeq.Goto(0f);
		handAnim1.DOPause();
		handAnim2.DOPause();
	}
}
