using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 1 and 2: the boot to the title screen, and from there into the game.</summary>
    public class StartTests
    {
        /// <summary>The loading bar's value in a show of the loading root.</summary>
        static float Bar(string show)
        {
            return float.Parse(Regex.Match(show, "progressBar = ([-0-9.E]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void BootWithNoSaveGoesThroughIntroAndLoadingToTheTitleScreen()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run("wait 60\npress Space\nwait 3\nshow UI Root/Loading\nwait 400\nshow UI Root/FrontEnd\nshow UI Root/Loading").Replace("\r", "");

                // The intro holds the boot until Space skips it.
                string[] parts = output.Split("> press Space");
                Assert.DoesNotContain("state: Loading", parts[0]);
                Assert.DoesNotContain("No savedata", parts[0]);

                // Then the loading bar fills while the pools and the save load run, to the title.
                string[] shows = parts[1].Split("> show UI Root/");
                Assert.Contains("state: Loading", shows[0]);
                Assert.InRange(Bar(shows[1]), 0.1f, 0.9f);
                Assert.Contains("No savedata", shows[1]);
                Assert.Contains("state: FrontEnd", shows[1]);
                Assert.StartsWith("FrontEnd\nUI Root/FrontEnd: active", shows[2]);
                Assert.Equal(1f, Bar(shows[3]), 3);
            }
        }

        [Fact]
        public void ReturnOnTheTitleScreenHyperspacesIntoGamePlay()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToTitle + "press Return\nwait 200\nshow UI Root/GamePlay\nshow UI Root/FrontEnd");

                string game = output.Substring(output.IndexOf("> press Return"));
                Assert.Contains("state: GamePlay", game);
                Assert.Contains("UI Root/GamePlay: active", game);
                Assert.Contains("UI Root/FrontEnd: inactive", game);
            }
        }
    }
}
