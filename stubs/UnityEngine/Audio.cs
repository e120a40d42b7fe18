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
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private float m_MinDistance = 1f;
        [SerializeField] private float m_MaxDistance = 500f;
        [SerializeField] private AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
        [SerializeField] private AudioMixerGroup m_OutputAudioMixerGroup;
        private bool playing;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        /// <summary>Kept between 0 and 1, as the engine keeps it.</summary>
        public float volume
        {
            get => m_Volume;
            set => m_Volume = System.Math.Clamp(value, 0f, 1f);
        }

        public float pitch
        {
            get => m_Pitch;
            set => m_Pitch = value;
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        /// <summary>Kept as a setting; the stand-in does not start playing on its own.</summary>
        public bool playOnAwake
        {
            get => m_PlayOnAwake;
            set => m_PlayOnAwake = value;
        }

        public float spatialBlend
        {
            get => m_SpatialBlend;
            set => m_SpatialBlend = System.Math.Clamp(value, 0f, 1f);
        }

        public float minDistance
        {
            get => m_MinDistance;
            set => m_MinDistance = value;
        }

        public float maxDistance
        {
            get => m_MaxDistance;
            set => m_MaxDistance = value;
        }

        public AudioRolloffMode rolloffMode
        {
            get => m_RolloffMode;
            set => m_RolloffMode = value;
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get => m_OutputAudioMixerGroup;
            set => m_OutputAudioMixerGroup = value;
        }

        /// <summary>
        /// True from Play (with a clip set, on an active and enabled source) until Stop; clips have no
        /// length here, so playing does not end by itself.
        /// </summary>
        public bool isPlaying => playing && m_Clip != null && isActiveAndEnabled;

        /// <summary>Starts the clip from its beginning; without a clip nothing plays.</summary>
        public void Play() => playing = m_Clip != null && isActiveAndEnabled;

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
