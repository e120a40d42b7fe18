// Stand-in for the engine's audio types (AudioClip, AudioSource, UnityEngine.Audio's AudioMixer and
// AudioMixerGroup): they keep their settings and playing state; no sound is made.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_SpatialBlend;
        private bool playing;

        [field: SerializeField]
        public AudioClip clip { get; set; }

        /// <summary>Kept between 0 and 1, as the engine keeps it.</summary>
        public float volume
        {
            get => m_Volume;
            set => m_Volume = System.Math.Clamp(value, 0f, 1f);
        }

        [field: SerializeField]
        public float pitch { get; set; } = 1f;

        [field: SerializeField]
        public bool loop { get; set; }

        /// <summary>Kept as a setting; the stand-in does not start playing on its own.</summary>
        [field: SerializeField]
        public bool playOnAwake { get; set; } = true;

        public float spatialBlend
        {
            get => m_SpatialBlend;
            set => m_SpatialBlend = System.Math.Clamp(value, 0f, 1f);
        }

        [field: SerializeField]
        public float minDistance { get; set; } = 1f;

        [field: SerializeField]
        public float maxDistance { get; set; } = 500f;

        [field: SerializeField]
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        [field: SerializeField]
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>
        /// True from Play (with a clip set, on an active and enabled source) until Stop; playing does
        /// not end by itself here.
        /// </summary>
        public bool isPlaying => playing && clip != null && isActiveAndEnabled;

        /// <summary>Starts the clip from its beginning; without a clip nothing plays.</summary>
        public void Play() => playing = clip != null && isActiveAndEnabled;

        public void Stop() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>Every name counts as an exposed parameter here, so setting always succeeds.</summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
    }
}
