using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 37 and 38: the story's dialogs and the advisor's tutorials.</summary>
    public class StoryTests
    {
        const string Story = "show UI Root/Story(Clone)";
        const string Advisor = "show UI Root/Advisor(Clone)";

        [Fact]
        public void SolIntroStoryTalksBetweenAdvisorAndEnemyAfterTheWelcome()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToGame + "wait 100\npress Space\nwait 200\n"
                    + Story + "\npress Space\nwait 250\n" + Story + "\npress Space\nwait 250\n" + Story + "\npress Space\nwait 250\n" + Advisor + "\n");

                // The welcome tutorial comes first; the story waits for it, then takes the screen.
                string first = MusicTests.After(output, Story, 1);
                Assert.Contains("label = \"Welcome to Sol, pilot. But this system already belongs to someone.\"", first);
                Assert.DoesNotContain("MY system", first);
                // The enemy answers in its own bubble, then the advisor closes the dialog.
                Assert.Contains("label = \"Who dares to mine in MY system?\"", MusicTests.After(output, Story, 2));
                Assert.Contains("label = \"Ignore them. Keep building, and keep your shields up.\"", MusicTests.After(output, Story, 3));
                // The story holds the game in Tutorial until its last sentence is answered.
                string story = output.Substring(output.IndexOf("> " + Story));
                Assert.DoesNotContain("state: GamePlay", story.Substring(0, story.IndexOf("> " + Story, 10)));
                Assert.Contains("state: GamePlay", MusicTests.After(output, "press Space", 5));
                // Then the tutorials go on.
                Assert.Contains("Destroyed ships drop moolah.", MusicTests.After(output, Advisor));
            }
        }

        [Fact]
        public void FirstBootTutorialsPlayOnceAreSavedAndListedInTheLog()
        {
            using (HostRun host = new HostRun())
            {
                string first = host.Run(HostRun.ToPlay + Advisor + "\nwait 7300\n");
                string second = host.Run(HostRun.ToGame + "wait 300\n" + Advisor + "\n");

                // The first-boot chain ends with the basics, after the solar system's triggered hints.
                Assert.Contains("That's the basics. Now go and find a planet to mine!", MusicTests.After(first, Advisor));
                Assert.Equal(10, Regex.Matches(first.Substring(0, first.IndexOf("> " + Advisor)), "state: Tutorial").Count);
                // The autosave keeps the seen flags: a new start shows none of them again.
                Assert.Contains("state: GamePlay", second);
                Assert.DoesNotContain("state: Tutorial", second);
                Assert.DoesNotContain("Welcome aboard", MusicTests.After(second, Advisor));
            }
        }
    }

    /// <summary>The tutorial log's text, from the seen flags.</summary>
    [Collection("Engine")]
    public class TutorialLogTests
    {
        [Fact]
        public void TutorialLogListsOnlySeenTutorialsLatestTypeFirst()
        {
            EngineLoop.Reset();
            AdvisorTutorialDialog welcome = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerWelcome);
            AdvisorTutorialDialog basics = AdvisorDataFile.Data.GetTutorial(AdvisorDataFile.ETutorialType.PlayerBasics);
            welcome.Seen = true;
            basics.Seen = true;
            try
            {
                GameObject log = new GameObject("Log");
                log.SetActive(false);
                UILabel label = new GameObject("Text").AddComponent<UILabel>();
                typeof(TutorialDisplay).GetField("m_label", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(log.AddComponent<TutorialDisplay>(), label);
                log.SetActive(true);

                string rule = "\n---------------------------------------------------------------\n\n";
                Assert.Equal(Localization.Get(basics.DialogLocKey) + rule + Localization.Get(welcome.DialogLocKey) + rule, label.text);
                Assert.StartsWith("That's the basics.", label.text);

                // Shown again, it is rebuilt, not appended to.
                log.SetActive(false);
                log.SetActive(true);
                Assert.Equal(2, Regex.Matches(label.text, "-{10,}").Count);
            }
            finally
            {
                welcome.Seen = false;
                basics.Seen = false;
            }
        }
    }
}
