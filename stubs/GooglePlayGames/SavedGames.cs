// Google Play Games stand-in: saved games, kept as files under Application.persistentDataPath/SavedGames.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using Newtonsoft.Json;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged,
        UseManual,
        UseLastKnownGood,
        UseMostRecentlySaved
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
        DateTime LastModifiedTimestamp { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
    }

    public struct SavedGameMetadataUpdate
    {
        public bool IsDescriptionUpdated { get; private set; }
        public string UpdatedDescription { get; private set; }
        public bool IsPlayedTimeUpdated { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public class Builder
        {
            string _description;
            TimeSpan? _playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                _description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                _playedTime = newPlayedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate
                {
                    IsDescriptionUpdated = _description != null,
                    UpdatedDescription = _description,
                    IsPlayedTimeUpdated = _playedTime.HasValue,
                    UpdatedPlayedTime = _playedTime
                };
            }
        }
    }

    /// <summary>
    /// Saved games as files: "name.bin" holds the data, "name.meta.json" the description and played
    /// time. Every call answers at once; it needs saved games enabled in the configuration and a
    /// signed-in player, and an open metadata (from Open) for reading and committing.
    /// </summary>
    internal sealed class LocalSavedGameClient : ISavedGameClient
    {
        readonly bool _enabled;
        readonly Func<bool> _signedIn;

        public LocalSavedGameClient(bool enabled, Func<bool> signedIn)
        {
            _enabled = enabled;
            _signedIn = signedIn;
        }

        sealed class Metadata : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
            public DateTime LastModifiedTimestamp { get; set; }
        }

        sealed class StoredMetadata
        {
            public string Description;
            public long PlayedTicks;
        }

        static string Folder { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }

        SavedGameRequestStatus Check()
        {
            if (!_enabled)
                return SavedGameRequestStatus.InternalError;
            return _signedIn() ? SavedGameRequestStatus.Success : SavedGameRequestStatus.AuthenticationError;
        }

        /// <summary>
        /// Letters and digits are accepted here in any script, and names made only of dots are
        /// rejected. Google Play Games allows only ASCII letters, digits and '-', '.', '_', '~', up
        /// to 100 characters.
        /// </summary>
        static bool ValidName(string filename)
        {
            return !string.IsNullOrEmpty(filename) && filename.Length <= 100
                && filename.All(c => char.IsLetterOrDigit(c) || c == '-' || c == '.' || c == '_' || c == '~')
                && filename.Trim('.').Length > 0;
        }

        /// <summary>
        /// The source and resolutionStrategy arguments are ignored here. The Google Play Games
        /// client uses them to choose between cached and network data and to resolve conflicting
        /// versions of a save.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            var status = Check();
            if (status == SavedGameRequestStatus.Success && !ValidName(filename))
                status = SavedGameRequestStatus.BadInputError;
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            var metadata = new Metadata { IsOpen = true, Filename = filename, Description = string.Empty };
            string metaPath = Path.Combine(Folder, filename + ".meta.json");
            if (File.Exists(metaPath))
            {
                var stored = JsonConvert.DeserializeObject<StoredMetadata>(File.ReadAllText(metaPath));
                metadata.Description = stored.Description ?? string.Empty;
                metadata.TotalTimePlayed = TimeSpan.FromTicks(stored.PlayedTicks);
                metadata.LastModifiedTimestamp = File.GetLastWriteTimeUtc(metaPath);
            }
            completedCallback(SavedGameRequestStatus.Success, metadata);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var status = Check();
            if (status == SavedGameRequestStatus.Success && (metadata == null || !metadata.IsOpen))
                status = SavedGameRequestStatus.BadInputError;
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            string dataPath = Path.Combine(Folder, metadata.Filename + ".bin");
            completedCallback(SavedGameRequestStatus.Success, File.Exists(dataPath) ? File.ReadAllBytes(dataPath) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            var status = Check();
            var open = metadata as Metadata;
            if (status == SavedGameRequestStatus.Success && (open == null || !open.IsOpen || updatedBinaryData == null))
                status = SavedGameRequestStatus.BadInputError;
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            var stored = new StoredMetadata
            {
                Description = updateForMetadata.IsDescriptionUpdated ? updateForMetadata.UpdatedDescription : open.Description,
                PlayedTicks = (updateForMetadata.IsPlayedTimeUpdated ? updateForMetadata.UpdatedPlayedTime.Value : open.TotalTimePlayed).Ticks
            };
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, open.Filename + ".bin"), updatedBinaryData);
            File.WriteAllText(Path.Combine(Folder, open.Filename + ".meta.json"), JsonConvert.SerializeObject(stored));
            open.IsOpen = false;
            completedCallback(SavedGameRequestStatus.Success, new Metadata
            {
                IsOpen = false,
                Filename = open.Filename,
                Description = stored.Description,
                TotalTimePlayed = TimeSpan.FromTicks(stored.PlayedTicks),
                LastModifiedTimestamp = DateTime.UtcNow
            });
        }
    }
}
