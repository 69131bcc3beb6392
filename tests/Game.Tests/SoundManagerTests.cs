/*
 * Checks how SoundManager shares its child AudioSources once all are busy: a looped clip played
 * twice holds one source, a low-importance sound is refused, and a high-importance sound takes the
 * oldest default-importance source while the loop stays.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class SoundManagerTests
    {
        private static AudioClip Clip(string name)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            // A ten-second length keeps each clip counted as playing through the checks.
            clip.length = 10f;
            return clip;
        }

        [Fact]
        public void BusyChannelsGoToTheLeastImportantOldestSoundAndALoopKeepsOneChannel()
        {
            EngineLoop.Reset();
            SoundManager manager = new GameObject("sound").AddComponent<SoundManager>();
            EngineLoop.Step();

            AudioClip loop = Clip("loop");
            SoundManager.Play2DSound(loop, 0.5f, true, 1f, 0f, 0f, SoundManager.EImportantLevel.High);
            SoundManager.Play2DSound(loop, 1f, true, 1f, 0f, 0f, SoundManager.EImportantLevel.High);
            AudioSource[] sources = manager.GetComponentsInChildren<AudioSource>();
            Assert.Single(System.Array.FindAll(sources, s => s.clip == loop));
            // The single source ends at MaxSFXVol, to four decimals, after the second call's
            // volume of 1.
            Assert.Equal(SoundManager.MaxSFXVol, System.Array.Find(sources, s => s.clip == loop).volume, 4);

            // Every source but the loop's gets a default-importance clip, so the pool is full
            // before the low sound arrives.
            AudioClip[] medium = new AudioClip[sources.Length - 1];
            for (int i = 0; i < medium.Length; ++i)
            {
                medium[i] = Clip("medium" + i);
                SoundManager.Play2DSound(medium[i]);
            }
            AudioClip low = Clip("low");
            SoundManager.Play2DSound(low, 1f, false, 1f, 0f, 0f, SoundManager.EImportantLevel.Low);
            // With no free source, the low sound displaces nothing.
            Assert.False(SoundManager.IsAudioPlaying(low));

            AudioClip high = Clip("high");
            SoundManager.Play2DSound(high, 1f, false, 1f, 0f, 0f, SoundManager.EImportantLevel.High);
            Assert.True(SoundManager.IsAudioPlaying(high));
            // medium[0] started first, so it is the one evicted.
            Assert.False(SoundManager.IsAudioPlaying(medium[0]));
            Assert.True(SoundManager.IsAudioPlaying(medium[1]));
            Assert.True(SoundManager.IsAudioPlaying(loop));
        }
    }
}
