/*
 * Destroys this particle object one second after DestroyParticle is called, so callers can drop
 * their reference at once.
 */
using System.Collections;
using UnityEngine;

public class SnowWord_Particle : MonoBehaviour
{
	public void DestroyParticle()
	{
		StartCoroutine(IDestroy());
	}

	private IEnumerator IDestroy()
	{
		yield return new WaitForSeconds(1f);
		Object.Destroy(base.gameObject);
	}
}
