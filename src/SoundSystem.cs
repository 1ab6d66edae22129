/*
 * Lets other code play one AudioSource through a static instance; each Awake overwrites it, so the
 * last copy to wake wins.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour
{
    public static SoundSystem instance;
    public AudioSource source;

    private void Awake()
    {
        instance = this;    
    }

    public void Play()
    {
        source.Play();
    }
}
