using CalraNex;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Stores values as compressed JSON strings in LocalDataRepository, each with a backup copy.
    /// </summary>
    public class SaveLoadService
    {
        private LocalDataRepository _localDataRepository;

        public SaveLoadService(LocalDataRepository localDataRepository)
        {
            _localDataRepository = localDataRepository;
        }

        public LocalDataRepository LocalDataRepository
        {
            get
            {
                return _localDataRepository;
            }
        }

        /// <summary>
        /// Adds or modifies a local property with the specified objectToSave and settingName.
        /// </summary>
        /// <param name="objectToSave">Object that will be saved at settingName key.</param>
        /// <param name="settingName">Name of the setting that will be changed.</param>
        public void Set<T>(T objectToSave, string settingName)
        {
            var serializedObject = StringSerializationAPI.Serialize<T>(objectToSave);
            _localDataRepository.Set(settingName, serializedObject);
        }

        /// <summary>
        /// Return a local property, falling back to its backup (Defaults to default(T) if non-existant)
        /// </summary>
        /// <param name="settingName">Name of setting that will be returned</param>
        public T Get<T>(string settingName)
        {
            // The repository returns both the current string and its backup for the same key.
            LocalDataRepository.ReturnValue returnValue = _localDataRepository.Get(settingName);

            string locData = returnValue.LocalData;
            string bckData = returnValue.BackupData;

            // Both copies are parsed up front, even when the current one will be used.
            T saveddata = default(T);
            if (!string.IsNullOrEmpty(locData))
            {
                saveddata = StringSerializationAPI.Deserialize<T>(locData);
            }

            T backupData = default(T);
            if (!string.IsNullOrEmpty(bckData))
            {
                backupData = StringSerializationAPI.Deserialize<T>(bckData);
            }

            // An empty string or a null result counts as missing and falls back to the backup.
            if (string.IsNullOrEmpty(locData) || saveddata == null)
            {
                Debug.LogError("Couldn't get " + settingName + " from local data, trying bckup...");
                if (backupData == null || backupData.Equals(default(T)))
                {
                    Debug.LogError("Couldn't get " + settingName + " from local data backup.");
                    // Callers get null for reference types when both copies are absent or
                    // unparsable and must supply their own default.
                    return default(T);
                }
                else
                {
                    return backupData;
                }
            }
            else
            {
                return saveddata;
            }
        }

        public void Load()
        {
            _localDataRepository.Load();
        }

        public void Save(bool createBackupOfCurrentState)
        {
            _localDataRepository.Save(createBackupOfCurrentState);
        }
    }
}

/// <summary>
/// One shared FullSerializer instance serves every type.
/// </summary>
public static class StringSerializationAPI
{
    private static readonly FullSerializer.fsSerializer _serializer = new FullSerializer.fsSerializer();

    public static string Serialize<T>(T value)
    {
        FullSerializer.fsData data;
        // Serialization failure or any warning throws from the assert instead of storing a partial
        // string.
        _serializer.TrySerialize(value, out data).AssertSuccessWithoutWarnings();
        return FullSerializer.fsJsonPrinter.CompressedJson(data);
    }

    public static T Deserialize<T>(string serializedState)
    {
        FullSerializer.fsData data = null;
        try
        {
            // Malformed JSON is logged and read as default(T); Get treats a null result as missing
            // and then tries the backup.
            data = FullSerializer.fsJsonParser.Parse(serializedState);
        }
        catch (System.Exception)
        {
            Debug.LogError("Could not parse serializedState!");
            return default(T);
        }

        if (data == null)
        {
            return default(T);
        }

        var deserialized = default(T);
        // Parsed JSON that does not match T throws here rather than returning default.
        _serializer.TryDeserialize(data, ref deserialized).AssertSuccess();
        return deserialized;
    }
}
