/*
 * Releases a set of balloons one at a time, each with a sound. StartBaloons puts every balloon
 * back at its start and queues them in array order. The FreeBaloon coroutine then waits half a
 * second and, every 0.01–0.5 s, plays a random clip at a slightly varied pitch and sends off the
 * next balloon until the queue is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaloonsTruck : MonoBehaviour
{
    public BaloonAnimation[] baloons;
    List<BaloonAnimation> baloonsTemp;

    public AudioSource baloonSource;
    public AudioClip[] baloonsClips;

    IEnumerator baloonsCoroutine;

    void Start()
    {
        baloonsTemp = new List<BaloonAnimation>();
        baloonsCoroutine = FreeBaloon();
    }

    public void StartBaloons()
    {
        baloonsTemp.Clear();
        if(baloonsCoroutine != null)
        {
            // Stopping the previous run first keeps two coroutines from draining the same queue.
            StopCoroutine(baloonsCoroutine);
        }
        foreach (BaloonAnimation baloon in baloons)
        {
            baloon.SetStartPosition();
            baloonsTemp.Add(baloon);
        }

        baloonsCoroutine = FreeBaloon();
        StartCoroutine(baloonsCoroutine);
    }

    IEnumerator FreeBaloon()
    {
        yield return new WaitForSeconds(0.5f);
        while (baloonsTemp.Count > 0)
        {
            yield return new WaitForSeconds(Random.Range(0.01f, 0.5f));
            baloonSource.pitch = Random.Range(0.95f, 1.05f);
            baloonSource.PlayOneShot(baloonsClips[Random.Range(0, baloonsClips.Length)]);
            baloonsTemp[0].Animate();
            baloonsTemp.RemoveAt(0);
        }
    }
}
