/*
 * Places a one-shot particle burst at a given position and color, then destroys its object one
 * second later.
 */
using System.Collections;
using UnityEngine;

public class SnowWord_Explosion : MonoBehaviour
{
	public void SetParticle(Color _color, Vector3 pos)
	{
		base.transform.position = pos;
		GetComponent<ParticleSystem>().startColor = _color;
		StartCoroutine(IDestroy());
	}

	private IEnumerator IDestroy()
	{
		yield return new WaitForSeconds(1f);
		Object.Destroy(base.gameObject);
	}
}
