using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace ElleLin
{
    /// <summary>
    /// Reads and writes Play Games saved games: open a file by name, then load or save its bytes
    /// through the opened metadata.
    /// </summary>
    public class GooglePlaySavegameService
    {
        /// <summary>
        /// A conflict between cloud copies keeps the one with the longest playtime.
        /// </summary>
        public void OpenGameData(string fileName, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(fileName, DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime, callback);
        }

        public void LoadGameData(ISavedGameMetadata game, Action<SavedGameRequestStatus, byte[]> callback)
        {
            PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, callback);
        }

        public void SaveGame(ISavedGameMetadata game, byte[] data, TimeSpan playedTime, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
                .WithUpdatedPlayedTime(playedTime)
                .Build();
            PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, update, data, callback);
        }
    }
}
