/*
 * Adds a backup copy to SaveLoadModule's file store. Load first compares an MD5 of the save file
 * with the hash Save stored in PlayerPrefs; on a mismatch, or if the normal load throws, the
 * backup is copied over the save file and loaded instead. After a successful load the save file is
 * copied to the backup.
 */
using System;
using System.IO;
using UnityEngine;
using Alvario.Modules.ChecksumChecker;
using Alvario.Modules.Core;

namespace Alvario.Modules.SaveLoad
{
    public class SaveLoadAndBackup : SaveLoadModule, ISaveLoadAndBackupModule
    {
        private string fileNameBackup;

        public SaveLoadAndBackup(string fileName, string backupFilename, string password = "helloWorld") : base(fileName,password)
        {
            this.fileNameBackup = backupFilename;
        }

        private string pathBackup
        {
            get
            {
                return Application.persistentDataPath + "/" + fileNameBackup; 
            }
        }

        public override void Load()
        {
            if(PlayerPrefs.HasKey("SL")&&File.Exists(path))
            {
                string savePath = PlayerPrefs.GetString("SL");
                string foundPath = ModuleManager.GetModule<IChecksumCheckerModule>().CreateHashFromFile(path, "MD5");

                // A mismatch means the file changed since the last Save; if no backup exists,
                // LoadBackup still loads the current file.
                if(!savePath.Equals(foundPath))
                {
                    LoadBackup();
                    return;
                }
            }

            try
            {
                base.Load();
                // Runs even when base.Load returned at once because the data was already loaded.
                SaveBackup();
            }
            catch (Exception baseException)
            {
                Debug.Log("Failed to load! BaseException:\n" + baseException);

                try { LoadBackup(); }
                catch (Exception backupException)
                {
                    Debug.LogWarning(backupException.Message);
                    throw backupException;
                }
            }
        }

        private void SaveBackup()
        {
            if (File.Exists(path))
            { File.Copy(path, pathBackup, true); }
        }

        public void LoadBackup()
        {
            if (File.Exists(pathBackup))
            { File.Copy(pathBackup, path, true); }

            base.Load();
        }
    }
}
