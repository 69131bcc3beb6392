// Stand-in for the Google Play Games plug-in's saved-game types (GooglePlayGames.BasicApi.SavedGame):
// only the types SaveDataManager's callbacks name; no user is signed in and nothing calls them.
// Written from the project's callers.

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Result of a saved-game request.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError,
    }

    /// <summary>
    /// A saved game's description.
    /// </summary>
    public interface ISavedGameMetadata
    {
    }
}
