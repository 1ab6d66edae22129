// Stand-in for Unity's AudioSource and AudioListener: they keep their settings and a play clock that follows game time; no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        // Playback position when the clock last stopped or started, and the unscaled time it started.
        float position, startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        float Length => clip != null ? clip.length : 0f;

        float Elapsed => position + (Time.unscaledTime - startedAt) * Mathf.Abs(pitch);

        /// <summary>True after Play until Stop, or until a clip that does not loop has run its length.</summary>
        public bool isPlaying
        {
            get
            {
                if (!playing || paused) return false;
                if (!loop && Length > 0f && Elapsed >= Length)
                {
                    playing = false;
                    position = 0f;
                    return false;
                }
                return true;
            }
        }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing) return position;
                float t = paused ? position : Elapsed;
                if (Length > 0f) t = loop ? t % Length : Mathf.Min(t, Length);
                return t;
            }
            set
            {
                position = Mathf.Max(0f, value);
                startedAt = Time.unscaledTime;
            }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            position = 0f;
            startedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
        }

        public void Pause()
        {
            if (!playing || paused) return;
            position = Elapsed;
            paused = true;
        }

        /// <summary>Makes no sound; the clip is not kept.</summary>
        /// <summary>The delay in samples is not kept: there is no sound.</summary>
        public void Play(ulong delay) => Play();

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            Player.ResetHooks += () => { volume = 1f; pause = false; };
        }

        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
