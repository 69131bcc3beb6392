/*
 * Drives the game through scripted input runs and checks the menus and the save file. Each test in
 * MenusTests builds a newline-separated command script from the shared fragments, hands it to a
 * HostRun, splits the echoed output at each show command with Shows, and asserts on each piece or,
 * with InOrder, on the order of events. Header reads the leading binary fields of the save file
 * the run wrote. MenuRulesTests instead builds the paging menu and the pop-up manager on bare
 * GameObjects, sets their private fields by reflection and steps the engine loop by hand,
 * resetting that loop before and after each test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 3-10: pause menu, dialogs and pop-ups, settings, cheat menu, save, load, delete, cloud
    /// panel.
    /// </summary>
    public class MenusTests
    {
        /// <summary>
        /// The trailing slash lets Tab and Settings append a child name directly.
        /// </summary>
        const string PauseMenu = "UI Root/Pause/PauseMenu(Clone)/";
        const string Tab = PauseMenu + "tabPrefab(Clone)";
        const string Settings = PauseMenu + "SettingsMenuUIManager";
        /// <summary>From GamePlay: pause, then page left from the first page round past the last (the office) to settings.</summary>
        const string ToSettings = "press Tab\nwait 5\npress LeftControl\nwait 5\npress LeftControl\nwait 5\n";
        /// <summary>On the settings' root list: Save data, then Save now.</summary>
        const string SaveNow = "press Space\nwait 3\npress Space\nwait 3\n";
        /// <summary>
        /// F1 is pressed while LeftShift is held, and the shift is released before the wait.
        /// </summary>
        const string OpenCheats = "hold LeftShift\npress F1\nrelease LeftShift\nwait 5\n";
        /// <summary>
        /// No trailing newline: each use appends a button name and its own newline, making a click
        /// on that child of the cheat menu.
        /// </summary>
        const string Cheat = "click UI Root/CheatMenu/";

        /// <summary>Moves the selection down n buttons.</summary>
        static string Down(int n)
        {
            // For example, Down(3) gives three "press S" lines and then a single "wait 2", so the
            // settling wait comes once, after the last press.
            return string.Concat(Enumerable.Repeat("press S\n", n)) + "wait 2\n";
        }

        /// <summary>Moves the selection up to the first button of the list.</summary>
        static readonly string Top = string.Concat(Enumerable.Repeat("press W\n", 9)) + "wait 2\n";

        /// <summary>The output cut at each show: [0] before the first, [i] from the i-th on.</summary>
        static string[] Shows(string output)
        {
            // Carriage returns are dropped so expectations written with \n match. The split relies
            // on the run echoing each command after "> ", so k show commands that ran give k + 1
            // pieces.
            return output.Replace("\r", "").Split("> show ");
        }

        /// <summary>Asserts the parts appear in the text in this order.</summary>
        static void InOrder(string text, params string[] parts)
        {
            // The search start moves past the end of each match, so parts must not overlap, and a
            // repeated part must occur again later.
            int at = 0;
            foreach (string part in parts)
            {
                int found = text.IndexOf(part, at, StringComparison.Ordinal);
                // The message names the position searched from, which tells which earlier part
                // bounded the failed search.
                Assert.True(found >= 0, "\"" + part + "\" missing after position " + at);
                at = found + part.Length;
            }
        }

        /// <summary>The save's first fields: version, currency, time played, level, experience, music and SFX volumes.</summary>
        static (int version, double currency, int level, float experience, float music, float sfx) Header(HostRun host)
        {
            // The using block closes the file before any assertion runs, and a file shorter than
            // the fields read throws EndOfStreamException.
            using (BinaryReader r = new BinaryReader(File.OpenRead(host.SaveFile)))
            {
                int version = r.ReadInt32();
                double currency = r.ReadDouble();
                // The time played is read only to step past its four bytes; the tuple leaves it
                // out.
                r.ReadSingle();
                // Tuple elements are evaluated left to right, so the reads stay in file order:
                // version at byte 0, currency at 4, level at 16, experience at 20, music at 24 and
                // SFX at 28, which is 32 bytes in all.
                return (version, currency, r.ReadInt32(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            }
        }

        [Fact]
        public void PauseMenuPagesWrapTheTabNamesThePageAndClosingResumes()
        {
            using (HostRun host = new HostRun())
            {
                // Return pauses on the first page and RightControl pages right once. From there,
                // two LeftControl presses pass the first page and wrap to the last. The RightShift
                // tap is followed by the first page's name, and the tail closes, pauses and
                // resumes.
                string output = host.Run(HostRun.ToPlay + "press Return\nwait 5\nshow " + Tab +
                    "\npress RightControl\nwait 5\nshow " + Tab +
                    "\npress LeftControl\nwait 5\npress LeftControl\nwait 40\nshow " + Tab +
                    "\nhold RightShift\nwait 2\nrelease RightShift\nwait 5\nshow " + Tab +
                    "\npress LeftControl\nwait 5\npress LeftControl\nwait 5\npress Escape\nwait 5\npress Tab\nwait 5\npress Return\nwait 5\n");
                string[] shows = Shows(output);

                // The state change from the first Return comes before the first show, so it lands
                // in shows[0].
                Assert.Contains("state: Pause", shows[0]);
                Assert.Contains("tabNameLabel = \"Solar system\"", shows[1]);
                Assert.Contains("tabNameLabel = \"Objectives\"", shows[2]);
                // Left from Objectives gives the first page, and left again wraps to the last
                // page.
                Assert.Contains("tabNameLabel = \"Executives\"", shows[3]);
                Assert.Contains("tabNameLabel = \"Solar system\"", shows[4]);
                // Everything after the fourth show falls in shows[4]: Escape resumes, Tab pauses
                // again, and Return resumes.
                InOrder(shows[4], "> press Escape", "state: GamePlay", "> press Tab", "state: Pause", "> press Return", "state: GamePlay");
            }
        }

        [Fact]
        public void DialogsAnswerLeftOrRightAndPopUpsShowTranslated()
        {
            using (HostRun host = new HostRun())
            {
                string dialog = "UI Root/CancelConfirmMenu(Clone)";
                // After the opening settings steps the later labels are in French. The cheats then
                // give money, so the 1 000-moolah objective pops up. The run saves, opens the
                // delete-save dialog, opens the quit dialog eight buttons down twice, and finally
                // confirms quitting.
                string output = host.Run(HostRun.ToPlay + ToSettings + Down(5) + "press Space\nwait 3\npress S\nwait 2\npress Space\nwait 3\npress Escape\nwait 3\npress Escape\nwait 5\n" +
                    OpenCheats + Cheat + "GiveMoolah\n" + Cheat + "Quit\nwait 30\nshow MessagesTipsUIManager/ObjectiveComplete\nwait 200\nshow MessagesTipsUIManager/ObjectiveComplete\n" +
                    "press Tab\nwait 5\n" + Top + SaveNow + "show UI Root/SavingMessage\n" +
                    "press S\nwait 2\npress Space\nwait 5\nshow " + dialog + "\npress D\nwait 3\npress Space\nwait 5\nshow " + dialog + "\n" +
                    "press Escape\nwait 3\n" + Top + Down(8) + "press Space\nwait 5\nshow " + dialog + "\npress Escape\nwait 5\n" +
                    Top + Down(8) + "press Space\nwait 5\npress D\nwait 3\npress A\nwait 3\npress Space\nwait 5\nshow UI Root\n");
                string[] shows = Shows(output);

                // shows[1] is taken 30 frames after the cheat menu closes, while the objective
                // pop-up is up.
                InOrder(shows[1], "ObjectiveComplete: active ", "\n  Name = \"En route vers la fortune\"\n  Description = \"Collectez 1 000 moolah.\"");
                // It hides itself when its tween ends (the queue may show the next objective after it).
                Assert.True(shows[2].Contains("ObjectiveComplete: inactive") || !shows[2].Contains("En route vers la fortune"), shows[2]);
                // SaveNow runs just before this show, so the saving message is still up.
                InOrder(shows[3], "SavingMessage: active ", "\n  Label = \"Saving...\"");
                // Below Save now, the next button opens this dialog.
                InOrder(shows[4], "CancelConfirmMenu(Clone): active ", "\n  contentLabel = \"Supprimer toutes les données de sauvegarde et commencer une nouvelle partie ?\"");
                // Right, then confirm: the cancel button answers, and the save stays.
                Assert.Contains("CancelConfirmMenu(Clone): inactive", shows[5]);
                // Searching the whole output shows that no later step deleted the save either.
                Assert.DoesNotContain("Deleted save data!", output);
                Assert.True(File.Exists(host.SaveFile));
                // The quit dialog: back cancels; right, left, then confirm saves and quits (so the last show never runs).
                InOrder(shows[6], "CancelConfirmMenu(Clone): active ", "\n  contentLabel = \"Sauvegarder et quitter le jeu ?\"");
                // Escape, A, Space and the save-and-quit all come after the sixth show, so
                // shows[6] runs to the end of the output.
                InOrder(shows[6], "> press Escape", "> press A", "> press Space", "WritePCData", "Application.Quit");
                // Application.Quit must not appear before the A press, which means the first
                // Escape only closed the dialog.
                Assert.DoesNotContain("Application.Quit", shows[6].Substring(0, shows[6].IndexOf("> press A")));
                // The script has seven shows, and seven pieces mean only six ran, because the quit
                // ended the run before the final show.
                Assert.Equal(7, shows.Length);
            }
        }

        /// <summary>
        /// What the game raises in play: the mothership's button tip on entering it (gone on
        /// leaving), the shortfall message of a weapon upgrade (docked) the player can't pay, and the favourites
        /// wheel a d-pad switch shows (the picked slot slides out), each hiding itself after.
        /// </summary>
        [Fact]
        public void TipsMessagesAndTheFavouritesWheelShowAsThePlayTriggersThem()
        {
            using (HostRun host = new HostRun())
            {
                // The mixer is clicked several times so that an upgrade the player can't pay is
                // reached before shows[2] is taken.
                string mixer = "click WeaponUIManager/Slot1/Upgrade\n";
                // Up into the mothership's ring, its tutorial answered, docked, and on to the weapon mixer; back on the upgrades, Escape undocks.
                string output = host.Run(HostRun.ToPlay + "hold W\nwait 40\nrelease W\nwait 120\nshow UI Root/GamePlay/Tips(Clone)\n" +
                    "press Space\nwait 60\npress Space\nwait 120\npress RightControl\nwait 30\nclick WeaponUIManager/Slot1\n" + mixer +
                    "press I\nwait 5\n" + mixer + mixer + mixer + "wait 2\nshow MessagesTipsUIManager/Message\npress LeftControl\nwait 40\npress Escape\nwait 130\n" +
                    "hold I\nwait 2\nrelease I\nwait 30\nshow UI Root/Favourites\nshow UI Root/Favourites/Slot0\nhold S\nwait 60\nrelease S\nwait 150\n" +
                    "show UI Root/GamePlay/Tips(Clone)\nshow MessagesTipsUIManager/Message\nshow UI Root/Favourites\nshow UI Root/Favourites/Slot0\n");
                string[] shows = Shows(output);

                // shows[1] is taken 120 frames after the ship flies up into the ring.
                Assert.Contains("Tips(Clone): active", shows[1]);
                InOrder(shows[2], "Message: active ", "Text = \"You need ", " more moolah.\"");
                Assert.Contains("Changed weapon to favourite #0", shows[2]);
                Assert.Contains("Favourites: active", shows[3]);
                // Slot0 reports the same position here as in shows[8], once hidden.
                Assert.Contains("Slot0: active at (0.0, 80.0, 0.0)", shows[4]);
                // shows[5] to shows[8] come after the S hold and a 150-frame wait, long enough for
                // every pop-up to hide itself.
                Assert.Contains("Tips(Clone): inactive", shows[5]);
                Assert.Contains("Message: inactive", shows[6]);
                Assert.Contains("Favourites: inactive", shows[7]);
                Assert.Contains("Slot0: inactive at (0.0, 80.0, 0.0)", shows[8]);
            }
        }

        [Fact]
        public void SettingsSubMenusVibrationVolumesAndLanguage()
        {
            using (HostRun host = new HostRun())
            {
                string output = host.Run(HostRun.ToPlay + ToSettings +
                    "press Space\nwait 3\nshow " + Settings + "/buttonGrid\npress Escape\nwait 3\n" +
                    Down(3) + "press Space\nwait 3\npress Space\nwait 3\nshow " + Settings + "/buttonGrid\npress Escape\nwait 3\n" +
                    "press S\nwait 2\npress Space\nwait 3\npress D\nwait 3\npress S\nwait 2\npress A\nwait 3\nshow " + Settings + "/AudioRoot\npress Escape\nwait 3\n" +
                    "press S\nwait 2\npress Space\nwait 3\npress S\nwait 2\npress Space\nwait 3\npress Escape\nwait 3\nshow " + Settings + "/buttonGrid\n" +
                    "press Space\nwait 3\nshow " + Settings + "/buttonGrid\n");
                string[] shows = Shows(output);

                // Space on the first root button opens the save-data list.
                InOrder(shows[1], "nameLabel = \"Save now\"", "nameLabel = \"Delete save data\"");
                // The button names the next press: rumble is now off.
                Assert.Contains("nameLabel = \"Vibration: ON\"", shows[2]);
                // D steps the music slider, S moves down to the SFX slider (not a step), A steps that one.
                Assert.Contains("MusicLabel = \"Music\"\n  SFXLabel = \"Sound effects\"\n  MusicSlider = 0.875\n  SFXSlider = 0.625", shows[3]);
                // shows[2] spans the two slider steps, and each step writes the save once. Split
                // gives one more piece than there are matches, hence the - 1.
                Assert.Equal(2, shows[2].Split("WritePCData").Length - 1);
                // Header is read twice; the file holds the slider values at bytes 24 and 28.
                Assert.Equal((0.875f, 0.625f), (Header(host).music, Header(host).sfx));
                // By shows[4] the second entry of the language list has been chosen, so the root
                // list reads in French.
                InOrder(shows[4], "nameLabel = \"Données de sauvegarde\"", "nameLabel = \"Commandes\"", "nameLabel = \"Langue\"", "nameLabel = \"Sauvegarder et quitter\"");
                // The language list offers only the languages the localization data holds.
                Assert.Matches("(?s)nameLabel = \"English\"\n  nameLabel = \"Français\"\n(?!.*(Deutsch|Español))", shows[5]);
            }
        }

        [Fact]
        public void CheatMenuActionsChangeWhatTheyName()
        {
            using (HostRun host = new HostRun())
            {
                // The clicks each name a child of the cheat menu. The long wait before the second
                // cheat menu lets play run until the first wave comes.
                string output = host.Run(HostRun.ToPlay + OpenCheats + "show UI Root/CheatMenu\npress L\nwait 1\n" +
                    Cheat + "ChangeBoostCurrency\n" + Cheat + "ToggleInvicible\n" + Cheat + "ToggleTutorial\n" + Cheat + "GiveMoolah\n" +
                    Cheat + "LevelUp\n" + Cheat + "UnlockSolarSystem\n" + Cheat + "UnlockBuildings\n" +
                    "show UI Root/CheatMenu\npress Escape\nwait 5\nshow UI Root/levelLabel\nwait 4850\n" +
                    OpenCheats + Cheat + "KillAllEnemies\npress Escape\nwait 5\nshow UI Root/levelLabel\n" + ToSettings + SaveNow);
                string[] shows = Shows(output);

                Assert.Contains("state: Max", shows[0]);
                // shows[1] is the cheat menu before any of its buttons is clicked.
                Assert.Contains("moolahLabel = \"100000 MOOLAH\"\n  currencyBoostLabel = \"CURRENCY BOOST X1\"", shows[1]);
                Assert.Contains("moolahLabel = \"1000000 MOOLAH\"\n  currencyBoostLabel = \"CURRENCY BOOST X2\"\n  invincibleLabel = \"INVINCIBLE OFF\"\n  tutorialLabel = \"TUTORIAL ON\"", shows[2]);
                // The Escape that closes the cheat menu comes before the second show, so the
                // return to play lands in shows[2].
                Assert.Contains("state: GamePlay", shows[2]);
                Assert.Contains("levelLabel = \"2\"", shows[3]);
                // The kill, held until play resumes, blows up the first wave (80 s into play, before it rams the ship): its experience gives a level.
                Assert.Contains("levelLabel = \"3\"", shows[4]);
                // Header reads the file written by the final SaveNow. The range leaves room for
                // money earned in play after the cheats.
                Assert.InRange(Header(host).currency, 1000000, 1001000);
                Assert.Equal(2, Header(host).level);
            }
        }

        [Fact]
        public void AutosaveAfterTwoMinutesOfPlayWritesTheSaveAndSaysSo()
        {
            using (HostRun host = new HostRun())
            {
                // 7000 frames pass before the first show and 180 more before the second.
                string output = host.Run(HostRun.ToGame + "wait 7000\nshow UI Root/SavingMessage\nwait 180\nshow UI Root/SavingMessage\n");
                string[] shows = Shows(output);

                // shows[0] covers the first 7000 frames, so no write happened before then.
                Assert.DoesNotContain("WritePCData", shows[0]);
                Assert.Contains("SavingMessage: inactive", shows[1]);
                // The write falls between the two shows, and the message it raises is up by the
                // second.
                Assert.Contains("WritePCData: " + host.DataPath, shows[1]);
                Assert.Contains("SavingMessage: active", shows[2]);
                // The stored version is the one UnreadableSavesStartANewGame treats as readable.
                Assert.Equal(22, Header(host).version);
            }
        }

        [Fact]
        public void ASecondRunLoadsWhatTheFirstSaved()
        {
            using (HostRun host = new HostRun())
            {
                // The first run starts from no save. It gives money, levels up, steps the music
                // slider once with D and changes the language. Five W presses return to the top
                // before saving.
                string first = host.Run(HostRun.ToPlay + OpenCheats + Cheat + "GiveMoolah\n" + Cheat + "LevelUp\n" + Cheat + "Quit\nwait 5\n" +
                    ToSettings + Down(4) + "press Space\nwait 3\npress D\nwait 3\npress Escape\nwait 3\n" +
                    "press S\nwait 2\npress Space\nwait 3\npress S\nwait 2\npress Space\nwait 3\npress Escape\nwait 3\n" +
                    "press W\npress W\npress W\npress W\npress W\nwait 3\n" + SaveNow);
                Assert.Contains("No savedata", first);
                double saved = Header(host).currency;
                // The upper bound leaves room for money earned in play after the cheat.
                Assert.InRange(saved, 100000, 100100);

                // The second run reuses the same data path, so it boots from the first run's save.
                string second = host.Run(HostRun.ToTitle + "show UI Root/levelLabel\npress Return\nwait 200\n" + ToSettings + Down(4) + "press Space\nwait 3\nshow " + Settings + "\n");
                string[] shows = Shows(second);

                // The load completes during the boot, before FrontEnd and before the first show.
                InOrder(shows[0], "LoadPCData: " + host.DataPath, "Game loaded", "state: FrontEnd");
                Assert.DoesNotContain("No savedata", second);
                Assert.Contains("levelLabel = \"2\"", shows[1]);
                Assert.Contains("nameLabel = \"Données de sauvegarde\"", shows[2]);
                // Only the music slider was stepped in the first run. Music therefore matches the
                // 0.875 seen in the settings test, while SFX keeps 0.75.
                Assert.Contains("MusicSlider = 0.875\n  SFXSlider = 0.75", shows[2]);
            }
        }

        [Fact]
        public void DeleteSaveAfterItsConfirmationStartsANewGame()
        {
            using (HostRun host = new HostRun())
            {
                // After SaveNow the selection sits on Save now, so S reaches Delete save data. The
                // first Space opens its dialog and the second confirms.
                string output = host.Run(HostRun.ToPlay + OpenCheats + Cheat + "LevelUp\n" + Cheat + "Quit\nwait 5\n" + ToSettings + SaveNow +
                    "show UI Root/levelLabel\npress S\nwait 2\npress Space\nwait 5\npress Space\nwait 60\nshow UI Root/levelLabel\n");
                string[] shows = Shows(output);

                Assert.Contains("levelLabel = \"2\"", shows[1]);
                // Deleting reloads: the save is gone, then the game goes through Loading back to
                // the front end.
                InOrder(shows[1], "Deleted save data!", "No savedata", "state: Loading", "state: FrontEnd");
                Assert.Contains("levelLabel = \"1\"", shows[2]);
                // The delete removes the file, and nothing in the remaining 60 frames writes it
                // again.
                Assert.False(File.Exists(host.SaveFile));
            }
        }

        [Fact]
        public void CloudPanelsOpenAndCloseFromSettingsAndTheLocalSaveStays()
        {
            using (HostRun host = new HostRun())
            {
                string cloud = "UI Root/Pause/CloudSyncUI(Clone)";
                // The cloud save panel opens one button below Save data and the load panel two
                // further down. Escape closes each panel and brings the settings back.
                string output = host.Run(HostRun.ToPlay + ToSettings + SaveNow + "press Escape\nwait 3\n" +
                    "press S\nwait 2\npress Space\nwait 5\nshow " + cloud + "/saveRoot\nshow " + cloud + "/noDataRoot\nshow " + Settings +
                    "\npress Escape\nwait 5\nshow " + cloud + "\nshow " + Settings +
                    "\n" + Down(2) + "press Space\nwait 5\nshow " + cloud + "/loadRoot\npress Escape\nwait 5\nshow " + Tab + "\n");
                string[] shows = Shows(output);

                Assert.Contains("saveRoot: active", shows[1]);
                Assert.Contains("noDataRoot: active", shows[2]);
                // While a cloud panel is up, the settings menu is hidden.
                Assert.Contains("SettingsMenuUIManager: inactive", shows[3]);
                Assert.Contains("CloudSyncUI(Clone): inactive", shows[4]);
                Assert.Contains("SettingsMenuUIManager: active", shows[5]);
                Assert.Contains("loadRoot: active", shows[6]);
                // The only write is the SaveNow; opening and closing the cloud panels writes
                // nothing.
                Assert.Equal(1, output.Split("WritePCData").Length - 1);
                // No state change happens while the panels are up, so the game stays in its pause.
                Assert.DoesNotContain("state:", shows[1] + shows[6]);
                // The data directory holds the save file and nothing else.
                Assert.Equal(new[] { host.SaveFile }, Directory.GetFiles(host.DataPath));
            }
        }

        /// <summary>A truncated save and one of an older version both give a new game, and the boot goes on.</summary>
        [Fact]
        public void UnreadableSavesStartANewGame()
        {
            using (HostRun host = new HostRun())
            {
                // The directory must exist before the save is written ahead of the first run.
                Directory.CreateDirectory(host.DataPath);
                // The int 22 followed by 20 zero bytes makes 24 bytes, fewer than the 32 the
                // header fields alone need. The version matches, so reading goes on and hits the
                // end of the stream.
                File.WriteAllBytes(host.SaveFile, BitConverter.GetBytes(22).Concat(new byte[20]).ToArray());
                string truncated = host.Run(HostRun.ToTitle);
                InOrder(truncated, "ApplyInformation failed: System.IO.EndOfStreamException", "No savedata", "state: FrontEnd");

                // Version 21 with 4096 bytes after it is long enough to read, so only the version
                // check rejects it.
                File.WriteAllBytes(host.SaveFile, BitConverter.GetBytes(21).Concat(new byte[4096]).ToArray());
                string older = host.Run(HostRun.ToTitle);
                InOrder(older, "Expected savedata 22 but found 21", "No savedata", "state: FrontEnd");
            }
        }
    }

    /// <summary>The rules the menus rest on: paging and the pop-up queue.</summary>
    [Collection("Engine")]
    public class MenuRulesTests
    {
        /// <summary>
        /// Only private instance fields declared on the object's runtime type are found, not those
        /// of its base classes. GetField returns null for a missing name, so a misspelt field fails
        /// with NullReferenceException.
        /// </summary>
        const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Private).SetValue(target, value);
        }

        static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Private).GetValue(target);
        }

        [Fact]
        public void PagesWrapBothWaysWithOnePageShownAndTheTabNamingIt()
        {
            // The engine loop is shared, so the test clears it on entry and again on exit.
            EngineLoop.Reset();
            GameObject root = new GameObject("Menu");
            // The root stays inactive until setup is done; the later SetActive(true) activates it
            // with its pages and names in place.
            root.SetActive(false);
            MultiUI multi = root.AddComponent<MultiUI>();
            GameObject[] pages = { new GameObject("A"), new GameObject("B"), new GameObject("C") };
            foreach (GameObject page in pages)
            {
                page.transform.SetParent(root.transform);
            }
            Set(multi, "menus", pages);
            Set(multi, "menuNames", new[] { "_A", "_B", "_C" });
            Host.SceneFiller.Fill(root);
            bool reset = false;
            multi.resetCallback = () => reset = true;
            root.SetActive(true);
            // One engine step runs before the tab and its label are looked up.
            EngineLoop.Step();
            // Passing true lets the search include inactive children.
            UILabel tab = root.GetComponentInChildren<MultiUITab>().GetComponentInChildren<UILabel>(true);

            // With three pages, left from index 0 wraps to index 2.
            multi.goLeft();
            Assert.Equal(2, multi.currentMenu);
            Assert.Equal(new[] { false, false, true }, pages.Select(p => p.activeSelf));
            Assert.Equal("_C", tab.text);
            // Right from 2 wraps to 0, and right again gives 1.
            multi.goRight();
            multi.goRight();
            Assert.Equal(1, multi.currentMenu);
            Assert.Equal(new[] { false, true, false }, pages.Select(p => p.activeSelf));
            Assert.Equal("_B", tab.text);
            // Reset returns to page 0 and calls the callback, which sets the reset flag.
            multi.Reset();
            Assert.Equal(0, multi.currentMenu);
            Assert.True(pages[0].activeSelf && !pages[1].activeSelf && reset);
            EngineLoop.Reset();
        }

        [Fact]
        public void PopUpsQueueAndShowOneAtATime()
        {
            EngineLoop.Reset();
            GameObject go = new GameObject("Tips");
            go.SetActive(false);
            MessagesTipsUIManager tips = go.AddComponent<MessagesTipsUIManager>();
            Host.SceneFiller.Fill(go);
            go.SetActive(true);
            // The pop-up queue is reset after the manager is active, so only the pop-ups queued
            // below count.
            MessagesTipsUIManager.Reset();
            GameObject objective = Get<GameObject>(tips, "m_objectiveRoot");
            GameObject building = Get<GameObject>(tips, "m_buildingRoot");

            MessagesTipsUIManager.ShowObjectiveComplete("_OBJECTIVE_3", "_OBJECTIVE_3_DESC", "Objective_3");
            MessagesTipsUIManager.ShowBuildingUnlock("Mine", "mine");
            // Queueing shows nothing at once; two frames later only the first pop-up queued is up.
            Assert.False(objective.activeSelf || building.activeSelf);
            EngineLoop.RunFrames(2);
            Assert.True(objective.activeSelf);
            Assert.False(building.activeSelf);
            Assert.Equal(Localization.Get("_OBJECTIVE_3"), Get<UILabel>(tips, "m_objectiveName").text);

            // Once the objective hides, the next step shows the queued building unlock.
            tips.HideObjectiveComplete();
            EngineLoop.Step();
            Assert.True(building.activeSelf);
            Assert.Equal("Mine", Get<UILabel>(tips, "m_buildingName").text);

            // A pop-up queued and then cleared by Reset before any step never shows.
            MessagesTipsUIManager.Reset();
            MessagesTipsUIManager.ShowBuildingUnlock("Mill", "mill");
            MessagesTipsUIManager.Reset();
            EngineLoop.Step();
            Assert.False(building.activeSelf);
            EngineLoop.Reset();
        }
    }
}
