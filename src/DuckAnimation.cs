/*
 * Plays quacks at a randomly varied pitch. It also pauses a chosen DOTween path and restarts it
 * from the beginning five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DuckAnimation : MonoBehaviour
{
    public AudioSource duckSource;
    public AudioClip[] duckClips;
    public DOTweenPath[] paths;

    public void PlayQuack()
    {

        if (duckClips == null) { return; }
        if (duckSource == null) { return; }

        // Varies the pitch by up to 5% either way so repeated quacks sound different.
        duckSource.pitch = Random.Range(0.95f, 1.05f);
        duckSource.PlayOneShot(duckClips[Random.Range(0, duckClips.Length)]);
    }

    /// <summary>
    /// pathIndex must be a valid index into paths. A path whose object is inactive in the hierarchy
    /// is ignored.
    /// </summary>
    public void DelayAnimation(int pathIndex)
    {
        if (!paths[pathIndex].gameObject.activeInHierarchy) { return; }
        paths[pathIndex].DOPause();
        StartCoroutine(PlayAnimation(pathIndex));
    }

    IEnumerator PlayAnimation(int pathIndex)
    {
        yield return new WaitForSeconds(5f);
        paths[pathIndex].DORestart();
        // Only path 0 quacks when it restarts.
        if (pathIndex == 0)
        {
            PlayQuack();
        }
    }


}
