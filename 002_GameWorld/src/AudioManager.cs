/*
 * Plays the game's music and sound effects and applies saved volume settings to an audio mixer.
 * Music runs on one source and is faded out and in by a single tracked coroutine, so each new call
 * replaces the fade before it. Each effect gets its own child GameObject whose AudioSource uses
 * the effect source's mixer group. Looping effects are kept per clip for reuse, while one-shots
 * destroy themselves after playing, optionally as positioned 3D sound.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using GameWorld.Characters;
using Gameplay.Saves;

public class AudioManager : MonoBehaviour
{
    static AudioManager _instance = null;
    /// <summary>
    /// Stays set while no instance has been found, so the getter keeps searching the scene until
    /// one exists.
    /// </summary>
    static bool _needsInstance = true;

    public static AudioManager Instance
    {
        get
        {
            // The getter searches again when the cached instance was destroyed, since a destroyed
            // Unity object compares equal to null.
            if (_needsInstance || _instance == null)
            {
                _instance = FindObjectOfType<AudioManager>();
                _needsInstance = _instance == null;
            }
            return _instance;
        }
    }

    [SerializeField] public AudioMixer mainMixer;

    [SerializeField] public AudioSource musicSource;
    [SerializeField] public AudioSource sfxSource;

    [SerializeField] public SettingsSave settingsSave;

    /// <summary>
    /// Holds one looping source per clip, kept after stopping so a later play reuses it.
    /// </summary>
    Dictionary<AudioClip, AudioSource> loopedSFXs = new Dictionary<AudioClip, AudioSource>();

    void Start()
    {
        RefreshVolumies();
    }

    public void RefreshVolumies()
    {
        settingsSave.WasSaveFound();
        // Turns a linear 0..1 slider into decibels, e.g. 1 gives 0 dB and 0.5 gives about -6 dB; 0 is
        // held at 0.0001, the mixer's floor of -80 dB, as the log of 0 is minus infinity.
        mainMixer.SetFloat("MusicVol", Mathf.Log10(Mathf.Max(settingsSave.musicVol, 0.0001f)) * 20);
        mainMixer.SetFloat("MusicFXVol", Mathf.Log10(Mathf.Max(settingsSave.sfxVol, 0.0001f)) * 20);
    }

    ///
    /// MUSIK MUSIK MUSIK
    ///
    // The music fade running now; a new one stops it, else the two pull the volume against each other.
    Coroutine musicFade;

    public void PlayMusic(AudioClip clip)
    {
        if (musicFade != null) StopCoroutine(musicFade);
        musicFade = StartCoroutine(FadePlayMusic(clip));
    }

    public void StopMusic()
    {
        if (musicFade != null) StopCoroutine(musicFade);
        musicFade = StartCoroutine(FadeStopMusic());
    }

    IEnumerator FadeStopMusic()
    {
        // Each frame closes a share of the gap equal to ten times the unscaled frame time, e.g.
        // one sixth at 60 fps, so volume falls from 1 below 0.01 in about 25 frames, even while
        // the game is paused.
        while (musicSource.volume > 0.01f)
        {
            musicSource.volume = Mathf.Lerp(musicSource.volume, 0.0f, Time.unscaledDeltaTime * 10);
            yield return false;
        }
        musicSource.Stop();
        // The pause is part of the fade-out, so a following track starts 0.2 seconds after
        // silence.
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator FadePlayMusic(AudioClip clip)
    {
        yield return StartCoroutine(FadeStopMusic());
        musicSource.clip = clip;
        musicSource.volume = 0.0f;
        musicSource.Play();
        // Lerp only approaches 1, so the loop stops at 0.95 and the volume is then set to exactly
        // 1.
        while (musicSource.volume < 0.95f)
        {
            musicSource.volume = Mathf.Lerp(musicSource.volume, 1.0f, Time.unscaledDeltaTime * 10);
            yield return false;
        }
        musicSource.volume = 1.0f;
    }

    ///
    /// SFX SFX SFX
    ///
    public void PlayLoopedSFX(AudioClip clip)
    {
        // A known clip reuses its source, and Play restarts it from the beginning.
        if (loopedSFXs.ContainsKey(clip)) loopedSFXs[clip].Play();
        else
        {
            AudioSource source = CreateSFX(clip);
            source.loop = true;
            source.transform.position = Vector3.zero;
            source.Play();
            loopedSFXs.Add(clip, source);
        }
    }

    public void StopLoopedSFX(AudioClip clip)
    {
        if (loopedSFXs.ContainsKey(clip)) loopedSFXs[clip].Stop();
    }

    public void PlaySFX(AudioClip clip, float delay = 0.0f)
    {
        StartCoroutine(DelayPlaySFX(clip, delay));
    }

    public void PlaySFX(AudioClipsGroup group, float delay = 0.0f)
    {
        StartCoroutine(DelayPlaySFX(group, delay));
    }

    IEnumerator DelayPlaySFX(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        // A one-shot source is destroyed once its clip has played.
        Destroy(CreateSFX(clip, 1, 1).gameObject, clip.length);
    }

    IEnumerator DelayPlaySFX(AudioClipsGroup group, float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioSource source = CreateSFX(group.sound, Random.Range(group.minPitch, group.maxPitch), Random.Range(group.minVolume, group.maxVolume));
        source.transform.position = group.position;
        source.spatialBlend = 1;
        // Gives full volume within 10 units of the position, fading linearly to silence at 50.
        source.minDistance = 10;
        source.maxDistance = 50;
        source.rolloffMode = AudioRolloffMode.Linear;
        // Higher pitch plays faster, so a 2-second clip at pitch 1.25 ends after 1.6 seconds.
        Destroy(source.gameObject, group.sound.length / source.pitch);
    }

    AudioSource CreateSFX(AudioClip clip, float pitch = 1.0f, float volume = 1.0f)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(transform);
        go.name = clip.name;
        AudioSource source = go.AddComponent<AudioSource>();
        // Each created source shares this mixer group, so the effects volume applies to all of
        // them.
        source.outputAudioMixerGroup = sfxSource.outputAudioMixerGroup;
        source.pitch = pitch;
        source.playOnAwake = false;
        source.clip = clip;
        source.volume = volume;
        source.Play();

        return source;
    }
}
