/*
 * Checks how music layers fade, keep time together and stop. The test builds MusicSyncBase layers
 * around one-clip AudioClips and steps the engine by hand. Run advances one engine frame and then
 * calls UpdateTrack on each layer given, so a layer only moves on when it is passed in. The global
 * MusicMaxVolume is set to 1 for the test and restored in finally.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class MusicSyncBaseTests
    {
        private static MusicSyncBase NewLayer(string name, float length, bool loop)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            MusicManager.AudioClipInfo info = new MusicManager.AudioClipInfo();
            info.clip = clip;
            info.isloop = loop;
            info.maxVolume = 0.8f;
            MusicSyncBase layer = new GameObject(name).AddComponent<MusicSyncBase>();
            // Init receives a single clip entry and null for its other two arguments.
            layer.Init(new MusicManager.AudioClipInfo[] { info }, null, null);
            return layer;
        }

        private static void Run(int frames, params MusicSyncBase[] layers)
        {
            for (int i = 0; i < frames; ++i)
            {
                EngineLoop.Step();
                foreach (MusicSyncBase layer in layers)
                {
                    layer.UpdateTrack();
                }
            }
        }

        [Fact]
        public void LayersFadeJoinTheSharedClockAndAOneShotLayerEnds()
        {
            EngineLoop.Reset();
            float oldVolume = MusicManager.MusicMaxVolume;
            MusicManager.MusicMaxVolume = 1f;
            try
            {
                MusicSyncBase first = NewLayer("first", 4f, true);
                MusicSyncBase second = NewLayer("second", 4f, true);
                MusicSyncBase oneShot = NewLayer("oneShot", 1f, false);
                first.FadeInTime = 0.5f;
                first.FadeOutTime = 0.5f;
                // Both looping layers start against this same time, which is what lets the second
                // join in step.
                double leadTime = AudioSettings.dspTime;
                first.ToggleOn(leadTime);
                oneShot.ToggleOn(-1);
                Assert.Equal(MusicSyncBase.TrackState.FADE_IN, first.currentState);

                Run(40, first, oneShot);
                Assert.Equal(MusicSyncBase.TrackState.ON, first.currentState);
                // The settled volume is the clip's maxVolume of 0.8 times a MusicMaxVolume of 1.
                Assert.Equal(0.8f, first.GetComponent<AudioSource>().volume, 4);

                Run(50, first, oneShot);
                second.ToggleOn(leadTime);
                // The second layer, started 90 frames later with the same time, matches the
                // first's play position to three decimals.
                Assert.Equal(first.GetComponent<AudioSource>().time, second.GetComponent<AudioSource>().time, 3);
                // By now 90 frames have run past the start of the one-second one-shot.
                Assert.Equal(MusicSyncBase.TrackState.STOPPED, oneShot.currentState);
                Assert.False(oneShot.GetComponent<AudioSource>().isPlaying);

                first.ToggleOff(false);
                // second is passed to Run as well, so it keeps updating and stays ON while first
                // fades out.
                Run(40, first, second);
                Assert.Equal(MusicSyncBase.TrackState.STOPPED, first.currentState);
                Assert.Equal(0f, first.GetComponent<AudioSource>().volume);
                Assert.Equal(MusicSyncBase.TrackState.ON, second.currentState);
            }
            finally
            {
                MusicManager.MusicMaxVolume = oldVolume;
            }
        }
    }
}
