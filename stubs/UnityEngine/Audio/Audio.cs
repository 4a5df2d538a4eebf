// Stand-in for Unity's audio (AudioSource, AudioClip, filters, UnityEngine.Audio mixer): no sound; a
// playing source keeps its position from the unscaled clock, so isPlaying ends with the clip.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>Playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!playing || clip == null) return 0f;
                float t = (Time.unscaledTime - startedAt) * Mathf.Abs(pitch);
                return loop && clip.length > 0 ? t % clip.length : Mathf.Min(t, clip.length);
            }
            set => startedAt = Time.unscaledTime - value / Mathf.Max(Mathf.Abs(pitch), 1e-4f);
        }

        public bool isPlaying => playing && clip != null && (loop || (Time.unscaledTime - startedAt) * Mathf.Abs(pitch) < clip.length);
        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the exposed parameters' values.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
