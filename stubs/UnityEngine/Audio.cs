// Stand-in for the Unity engine (AudioSource, AudioClip): data holders, nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The channels and stream arguments are ignored, and no sample data is kept.
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    // Playback time advances with the frames; a clip that is not looped stops at its end.
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();
        [System.NonSerialized] bool isOn;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool isPlaying { get { return isOn && isActiveAndEnabled; } }

        internal override void OnEnabled() { if (playOnAwake && clip != null && !isOn) Play(); }
        internal override void OnDisabled() { Stop(); }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            if (!isOn) playing.Add(this);
            // Calling Play on a source that is already playing keeps its current time here,
            // whereas Unity's Play restarts the clip from the start.
            isOn = true;
        }

        public void Stop()
        {
            if (isOn) playing.Remove(this);
            isOn = false;
            time = 0f;
        }

        internal static void UpdateAll(float dt)
        {
            foreach (var s in playing.ToArray())
            {
                if (s.destroyed || s.clip == null) { s.Stop(); continue; }
                if (!s.isActiveAndEnabled) continue;
                s.time += dt * s.pitch;
                if (s.time < s.clip.length) continue;
                if (s.loop && s.clip.length > 0f) s.time %= s.clip.length;
                else s.Stop();
            }
        }

        internal override void OnRemoved() { playing.Remove(this); }
        internal static void Reset() { playing.Clear(); }
    }
}
