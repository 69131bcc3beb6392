using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 35 and 36: the in-game music layers and the pause menu's music player.</summary>
    public class MusicTests
    {
        /// <summary>The text after the n-th occurrence of the command, up to the next command.</summary>
        internal static string After(string output, string command, int n = 1)
        {
            int at = -1;
            for (int i = 0; i < n; i++)
            {
                at = output.IndexOf("> " + command, at + 1);
            }
            int end = output.IndexOf("\n> ", at + 1);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        [Fact]
        public void TitleThenIdleMusicAndFlyingFadesLayersInAndOut()
        {
            using (HostRun host = new HostRun())
            {
                const string music = "show GameController/MusicManager";
                string output = host.Run(HostRun.ToTitle + music + "\n" + HostRun.ToPlay.Substring(HostRun.ToTitle.Length) + music + "\nhold D\nwait 30\n" + music + "\nwait 90\n" + music + "\nrelease D\nwait 200\n" + music
                    + "\npress Return\nwait 100\n" + music + "\n");

                Assert.Matches("TITLE = playing 0.75", After(output, music, 1));
                Assert.Matches("IDLE = playing 0.75", After(output, music, 2));
                Assert.DoesNotMatch("TITLE = playing", After(output, music, 2));
                // Half way through the crossfade both layers play at part volume.
                Assert.Matches("IDLE = playing 0\\.[1-6]", After(output, music, 3));
                Assert.Matches("FLYING = playing 0\\.[1-6]", After(output, music, 3));
                Assert.Matches("FLYING = playing 0.75", After(output, music, 4));
                Assert.DoesNotMatch("IDLE = playing", After(output, music, 4));
                Assert.Matches("IDLE = playing 0.75", After(output, music, 5));
                Assert.DoesNotMatch("FLYING = playing", After(output, music, 5));
                // The pause menu stops the game's layers; its map page plays the menus' layer.
                Assert.Contains("state: Pause", output);
                Assert.DoesNotMatch("IDLE = playing", After(output, music, 6));
                Assert.Matches("UI_Generic = playing", After(output, music, 6));
            }
        }

        [Fact]
        public void MusicPlayerTogglesLayersPlaysOneShotsAndSwitchesTrack()
        {
            using (HostRun host = new HostRun())
            {
                const string page = "UI Root/Pause/PauseMenu(Clone)/MusicUIManager";
                string output = host.Run(HostRun.ToPlay + "press Return\nwait 30\n"
                    + "press RightControl\nwait 40\npress RightControl\nwait 40\npress RightControl\nwait 40\npress RightControl\nwait 40\n"
                    + "show " + page + "\n"
                    + "click " + page + "/musicItemGridRoot/LoopTrack(Clone)\nclick " + page + "/musicItemGridRoot/OneShotTrack(Clone)\nwait 60\n"
                    + "show " + page + "\n"
                    + "click " + page + "/musicItemGridRoot/LoopTrack(Clone)\nwait 90\nshow " + page + "\n"
                    + "click " + page + "/NextTrack\nwait 10\nshow " + page + "\n"
                    + "click " + page + "/PrevTrack\nwait 10\nshow " + page + "\n");

                string shown = After(output, "show " + page, 1);
                Assert.Contains(": active", shown);
                Assert.Contains("TrackName = \"Track1\"", shown);
                Assert.Equal(3, Regex.Matches(shown, "Track\\(Clone\\) = stopped").Count);
                // The first looping layer and the one-shot play; the second layer waits.
                shown = After(output, "show " + page, 2);
                Assert.Matches("LoopTrack\\(Clone\\) = playing 0.75\n  LoopTrack\\(Clone\\) = stopped\n  OneShotTrack\\(Clone\\) = playing", shown);
                // Toggled off, the layer fades out.
                Assert.Matches("LoopTrack\\(Clone\\) = stopped\n  LoopTrack\\(Clone\\) = stopped", After(output, "show " + page, 3));
                // Next: past the locked second system, the extra track after the systems; previous: back to the first.
                Assert.Contains("TrackName = \"Track3\"", After(output, "show " + page, 4));
                Assert.Contains("TrackName = \"Track1\"", After(output, "show " + page, 5));
            }
        }
    }
}
