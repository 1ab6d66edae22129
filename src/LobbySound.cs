/*
 * Wraps one AudioSource: Awake assigns the ambient clip, PlaySound counts each call in loopNo and
 * plays unless loopSound is set, and ResetLoop zeroes the count.
 */
using UnityEngine;

public class LobbySound : MonoBehaviour
{
    public AudioSource lobbySource;
    public AudioClip ambientSound;

    public bool loopSound;
    public int loopNo;

    public AudioClip extraClip;

    private void Awake()
    {
        lobbySource.clip = ambientSound;
    }

    public void PlaySound()
    {
        loopNo++;
        if (loopSound)
            return;

        lobbySource.Play();
    }

    public void PlayExtra()
    {
        lobbySource.PlayOneShot(extraClip);
    }

    public void ResetLoop()
    {
        loopNo = 0;
    }
}
