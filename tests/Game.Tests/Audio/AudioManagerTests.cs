/*
 * Tests an AudioManager by stepping frames and checking its sources, child objects and mixer. Each
 * test builds its own manager through Manager, which gives it a mixer, two sources added under it,
 * an SFX mixer group and a fresh settings save. The tests cover music fades and clip swaps,
 * delayed and grouped one-shot effects, looped effects and volume settings read from a file.
 */
using System.IO;
using Gameplay.Saves;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Game.Tests.Audio
{
    public class AudioManagerTests : SceneTest
    {
        private static AudioManager Manager()
        {
            var audio = Add<AudioManager>();
            audio.mainMixer = new AudioMixer();
            audio.musicSource = Add<AudioSource>(audio, "Music");
            audio.sfxSource = Add<AudioSource>(audio, "SFX");
            audio.sfxSource.outputAudioMixerGroup = new AudioMixerGroup();
            audio.settingsSave = new SettingsSave();
            return audio;
        }

        /// <summary>
        /// Reads back the two mixer parameters the manager sets. Both read 0 before any settings
        /// are applied, and a muted channel reads -80, as the last test checks.
        /// </summary>
        private static (float, float) Decibels(AudioManager audio)
        {
            audio.mainMixer.GetFloat("MusicVol", out var music);
            audio.mainMixer.GetFloat("MusicFXVol", out var sfx);
            return (music, sfx);
        }

        [Fact]
        public void AudioOnAwakeFadesMusicOutSwapsItsClipInAndStopMusicFadesOut()
        {
            var audio = Manager();
            var music = audio.musicSource;
            music.clip = new AudioClip();
            music.Play();
            var group = new AudioClipsGroup { sound = new AudioClip() };
            Add<AudioOnAwake>().audioClipsGroup = group;
            // After one 0.02 s frame the old track has only begun fading. Its volume sits between
            // 0.5 and 0.9, and the clip has not been swapped yet.
            Frames(1, 0.02f);
            Assert.InRange(music.volume, 0.5f, 0.9f);
            Assert.NotSame(group.sound, music.clip);
            // 80 more frames (1.6 s) let the fade out, swap and fade in finish at full volume.
            Frames(80, 0.02f);
            Assert.Same(group.sound, music.clip);
            Assert.Equal((1f, true), (music.volume, music.isPlaying));
            audio.StopMusic();
            Frames(40, 0.02f);
            Assert.False(music.isPlaying || music.volume > 0.01f);
            // Stopping 13 frames (0.26 s) into a new track must still end silent and stopped
            // within 40 frames.
            audio.PlayMusic(group.sound);
            Frames(13, 0.02f);
            audio.StopMusic();
            Frames(40, 0.02f);
            Assert.False(music.isPlaying || music.volume > 0.01f);
        }

        [Fact]
        public void PlaySFXPlaysOnANewChildAfterItsDelayAndAGroupIn3DInItsRanges()
        {
            var audio = Manager();
            audio.PlaySFX(new AudioClip { name = "hit", length = 1 }, 0.5f);
            // The 0.5 delay holds the effect back. After three frames only the two source children
            // exist, and after six a third child plays the clip.
            Frames(3);
            Assert.Equal(2, audio.transform.childCount);
            Frames(3);
            var hit = audio.transform.GetChild(2).GetComponent<AudioSource>();
            Assert.Equal(("hit", true), (hit.name, hit.isPlaying));
            Assert.Same(audio.sfxSource.outputAudioMixerGroup, hit.outputAudioMixerGroup);

            var group = new AudioClipsGroup { sound = new AudioClip { length = 0.4f }, minPitch = 0.5f, maxPitch = 0.8f, minVolume = 0.2f, maxVolume = 0.4f, position = new Vector3(3, 0, 4) };
            audio.PlaySFX(group);
            Frames(1);
            var boom = audio.transform.GetChild(3).GetComponent<AudioSource>();
            Assert.True(boom.pitch >= 0.5f && boom.pitch <= 0.8f && boom.volume >= 0.2f && boom.volume <= 0.4f);
            Assert.Equal(group.position, boom.transform.position);
            // A spatialBlend of 1 makes the source fully 3D, with linear rolloff.
            Assert.Equal((1f, AudioRolloffMode.Linear, true), (boom.spatialBlend, boom.rolloffMode, boom.isPlaying));
            // Ten frames later both effect children, the one-second hit and the 0.4 s boom, are
            // gone, leaving the two sources.
            Frames(10);
            Assert.Equal(2, audio.transform.childCount);
        }

        [Fact]
        public void PlayLoopedSFXKeepsOneLoopingSourcePerClip()
        {
            var audio = Manager();
            var rain = new AudioClip();
            audio.PlayLoopedSFX(rain);
            var source = audio.transform.GetChild(2).GetComponent<AudioSource>();
            Assert.True(source.isPlaying && source.loop);
            audio.StopLoopedSFX(rain);
            Assert.False(source.isPlaying);
            // Playing the same clip again restarts the existing source instead of adding a fourth
            // child.
            audio.PlayLoopedSFX(rain);
            Assert.True(source.isPlaying && audio.transform.childCount == 3);
        }

        [Fact]
        public void SavedSettingsAreLoadedFromTheDataPathAndSetTheMixerInDecibels()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            EngineLoop.SetDataPath(folder);
            var audio = Manager();
            Frames(1);
            Assert.False(audio.settingsSave.WasSaveFound());
            Assert.Equal((0f, 0f), Decibels(audio));

            // Setting music off and sfx on, then refreshing, puts the music parameter at -80 dB
            // and leaves effects at 0 dB.
            File.WriteAllText(folder + "/settings", "{\"music\":false,\"sfx\":true}");
            audio.RefreshVolumies();
            Assert.Equal((-80f, 0f), Decibels(audio));
            Assert.True(audio.settingsSave.WasSaveFound());
            Directory.Delete(folder, true);
        }
    }
}
