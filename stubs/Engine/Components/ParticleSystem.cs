// Stand-in for Unity's ParticleSystem: keeps its play state and start colour; emits nothing.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        bool playing, paused;

        public Color startColor { get; set; } = Color.white;

        public bool isPlaying => playing && !paused;

        public bool isPaused => paused;

        /// <summary>Nothing is emitted, so there are never live particles.</summary>
        public int particleCount => 0;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.playing = true;
                p.paused = false;
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.playing = false;
                p.paused = false;
            }
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.playing) p.paused = true;
        }

        /// <summary>
        /// Empty here; Unity's Clear removes live particles, which this stub never has.
        /// </summary>
        public void Clear() { }

        public void Clear(bool withChildren) { }

        ParticleSystem[] Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }
}
