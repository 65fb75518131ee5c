using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Local key-value store of serialized strings, kept in an encrypted file under
    /// persistentDataPath, with a backup copy of every key in a second file.
    /// </summary>
    public class LocalDataRepository
    {
        private const string LocalDataFileName = "LocalData.json";
        private const string BackupDataFileName = "LocalDataBackup.json";

        private EncryptionServiceNonMonoBehaviour _encryptionService;
        private Dictionary<string, string> _localData = new Dictionary<string, string>();
        private Dictionary<string, string> _backupData = new Dictionary<string, string>();

        public LocalDataRepository(EncryptionServiceNonMonoBehaviour encryptionService)
        {
            _encryptionService = encryptionService;
        }

        /// <summary>
        /// The current string and the backup string of one key; either is null when absent.
        /// </summary>
        public class ReturnValue
        {
            public string LocalData;
            public string BackupData;
        }

        public ReturnValue Get(string key)
        {
            var returnValue = new ReturnValue();
            _localData.TryGetValue(key, out returnValue.LocalData);
            _backupData.TryGetValue(key, out returnValue.BackupData);
            return returnValue;
        }

        /// <summary>
        /// Changes the value in memory only; Save writes it.
        /// </summary>
        public void Set(string key, string serializedData)
        {
            _localData[key] = serializedData;
        }

        /// <summary>
        /// A missing or unreadable file reads as empty, so the other copy can still serve.
        /// </summary>
        public void Load()
        {
            _localData = readFile(LocalDataFileName);
            _backupData = readFile(BackupDataFileName);
        }

        /// <summary>
        /// With createBackupOfCurrentState the current values also become the backup copy.
        /// </summary>
        public void Save(bool createBackupOfCurrentState)
        {
            writeFile(LocalDataFileName, _localData);
            if (createBackupOfCurrentState)
            {
                _backupData = new Dictionary<string, string>(_localData);
                writeFile(BackupDataFileName, _backupData);
            }
        }

        private static string filePath(string fileName)
        {
            return System.IO.Path.Combine(Application.persistentDataPath, fileName);
        }

        /// <summary>
        /// The file name is the passphrase, as for the other encrypted files.
        /// </summary>
        private Dictionary<string, string> readFile(string fileName)
        {
            if (!File.Exists(filePath(fileName)))
            {
                return new Dictionary<string, string>();
            }

            try
            {
                string json = _encryptionService.Decrypt(File.ReadAllText(filePath(fileName)), fileName);
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
            }
            catch (Exception e)
            {
                Debug.LogError("Couldn't read " + fileName + ": " + e.Message);
                return new Dictionary<string, string>();
            }
        }

        private void writeFile(string fileName, Dictionary<string, string> data)
        {
            string json = JsonConvert.SerializeObject(data);
            File.WriteAllText(filePath(fileName), _encryptionService.Encrypt(json, fileName));
        }
    }
}
