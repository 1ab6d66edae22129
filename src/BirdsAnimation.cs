/*
 * Plays a random bird clip from the object's AudioSource every 0.5–1 s at a slightly varied pitch,
 * forever. While the source is disabled the loop keeps running but skips playback, so enabling the
 * source again resumes the sounds.
 */
using System.Collections;
using UnityEngine;

public class BirdsAnimation : MonoBehaviour
{
    private AudioSource birdSource;

    
    public AudioClip[] birdClips;

    private void Awake()
    {
        birdSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        StartCoroutine(PlayBirdSound());
    }

    IEnumerator PlayBirdSound()
    {
        while (true)
        {
            if (birdSource.enabled)
            {
                birdSource.pitch = Random.Range(0.95f, 1.05f);
                birdSource.PlayOneShot(birdClips[Random.Range(0, birdClips.Length)]);
            }
            yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        }
    }
}
