// Stand-in for the Unity engine (UnityEngine.ParticleSystem): a play state, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [System.NonSerialized] internal bool playing;

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
