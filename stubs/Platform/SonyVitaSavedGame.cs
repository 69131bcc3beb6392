// Stand-in for the Sony PS Vita saved-game plug-in (Sony.Vita.SavedGame): no user is signed in and
// there is no save-data storage, so every save, load and delete answers at once through the
// plug-in's events with its failure message. Written from the project's callers.
using System;
using Sony.Vita.SavedGame.Messages;

namespace Sony.Vita.SavedGame
{
    public enum ErrorCode
    {
        NotSignedIn,
        Busy,
    }

    /// <summary>
    /// Details of the plug-in's last error.
    /// </summary>
    public class ResultCode
    {
        public string className;
        public ErrorCode lastError;
        public int lastErrorSCE;
    }

    /// <summary>
    /// Plug-in start-up and its log events.
    /// </summary>
    public class Main
    {
        public static bool enableInternalLogging;

        public static event Action<PluginMessage> OnLog;
        public static event Action<PluginMessage> OnLogWarning;
        public static event Action<PluginMessage> OnLogError;

        /// <summary>
        /// Nothing to set up: there is no user and no storage.
        /// </summary>
        public static void Initialise()
        {
        }
    }

    /// <summary>
    /// Save slots. With no user signed in a save fails with FileNotFound, a load finds no data and
    /// a delete finds no file.
    /// </summary>
    public class SaveLoad
    {
        [Flags]
        public enum ControlFlags
        {
            SpaceCheck = 1,
        }

        /// <summary>
        /// What the system's save dialog shows for a slot.
        /// </summary>
        public class SavedGameSlotParams
        {
            public string title;
            public string subTitle;
            public string detail;
            public string iconPath;
        }

        public static event Action<PluginMessage> OnGameSaved;
        public static event Action<PluginMessage> OnGameLoaded;
        public static event Action<PluginMessage> OnLoadError;
        public static event Action<PluginMessage> OnLoadNoData;
        public static event Action<PluginMessage> OnSaveError;
        public static event Action<PluginMessage> OnGameDeleted;

        /// <summary>
        /// Every call answers before it returns, so the plug-in is never busy.
        /// </summary>
        public static bool IsBusy
        {
            get { return false; }
        }

        /// <summary>
        /// No slot dialog is shown here.
        /// </summary>
        public static void SetEmptySlotIconPath(string path)
        {
        }

        /// <summary>
        /// No slot dialog is shown here.
        /// </summary>
        public static void SetSlotCount(int count)
        {
        }

        public static void AutoSaveGame(byte[] data, int slotNumber, SavedGameSlotParams slotParams, ControlFlags controlFlags)
        {
            Raise(OnSaveError, "Save failed: no user is signed in.");
        }

        public static void AutoLoadGame(int slotNumber)
        {
            Raise(OnLoadNoData, "No saved game: no user is signed in.");
        }

        /// <summary>
        /// Nothing loaded, ever.
        /// </summary>
        public static byte[] GetLoadedGame()
        {
            return null;
        }

        /// <summary>
        /// Answers OnGameDeleted with FileNotFound and returns false: there was nothing to delete.
        /// </summary>
        public static bool Delete(int slotNumber, bool useDialog)
        {
            Raise(OnGameDeleted, "Nothing to delete: no user is signed in.");
            return false;
        }

        public static void GetLastError(out ResultCode result)
        {
            result = new ResultCode();
            result.className = "SaveLoad";
            result.lastError = ErrorCode.NotSignedIn;
        }

        private static void Raise(Action<PluginMessage> handler, string text)
        {
            if (handler != null)
            {
                handler(new PluginMessage(MessageType.FileNotFound, text));
            }
        }
    }
}

namespace Sony.Vita.SavedGame.Messages
{
    public enum MessageType
    {
        FileNotFound,
        NoFileSpace,
        BadFile,
        OverWrite,
    }

    /// <summary>
    /// What the plug-in's events carry: the kind of result and its text.
    /// </summary>
    public class PluginMessage
    {
        public PluginMessage(MessageType type, string text)
        {
            this.type = type;
            Text = text;
        }

        public MessageType type { get; private set; }
        public string Text { get; private set; }
    }
}

// The plug-in's sample namespace: VitaCameraShift imports it and uses nothing in it (within this
// assembly the empty namespace is enough).
namespace SonyVitaSavedGames
{
}
