using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    /// <summary>
    /// Runs the built host (the game's start) as a child process, as a user does: the input on
    /// standard input, a save folder of its own; returns what it printed.
    /// </summary>
    public sealed class HostRun : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>Where the game writes its save file in this run's data folder (the name as SaveDataManager holds it).</summary>
        public string SaveFile
        {
            get { return Path.Combine(DataPath, ((string)typeof(SaveDataManager).GetField("m_saveFilename", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).TrimStart('/')); }
        }

        /// <summary>Boots to the title screen (the intro skipped) before the job's own input.</summary>
        public const string ToTitle = "press Space\nwait 400\n";

        /// <summary>From the title screen into the game.</summary>
        public const string ToGame = ToTitle + "press Return\nwait 200\n";

        /// <summary>
        /// Into the game and through the first-play dialogs (the advisor's tutorials and the story's
        /// first lines, answered with Space) until GamePlay holds.
        /// </summary>
        public static readonly string ToPlay = ToGame + string.Concat(System.Linq.Enumerable.Repeat("press Space\nwait 250\n", 13));

        public string Run(string input, string arguments = "")
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --data \"" + DataPath + "\" " + arguments);
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            start.WorkingDirectory = AppContext.BaseDirectory;
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
