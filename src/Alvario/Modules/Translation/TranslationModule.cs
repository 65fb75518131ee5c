/*
 * Loads translation tables, one string dictionary per language code, and serves lookups for the
 * active language. OnRegister reads a JSON file in persistentDataPath, else a Resources asset,
 * else downloads every language, then starts CheckForUpdate, which asks the server for the current
 * language's last-modified date and refetches that language when needed. The coroutines share the
 * loadingData flag: each waits, polling once per second, until it is false, then sets it while its
 * request runs. All data sits in the static allData shared by every instance, and LanguageLoaded
 * fires each time a language becomes current.
 */
namespace Alvario.Modules.Translation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using Alvario.Languages;
    using Alvario.Modules.Core;
    using Alvario.Modules.SaveLoad;
    using UnityEngine;
    using Newtonsoft.Json;

    public class TranslationModule : ITranslationModule
    {
        public delegate void languageLoaded();
        /// <summary>
        /// Static, so subscribers hear from every instance; raised after currentLanguage is
        /// replaced by LoadCurrentLanguage, not when ChangeLanguage switches.
        /// </summary>
        public static event languageLoaded LanguageLoaded;
        private string apiKey;
        private CoroutineHelper coRoHelper;
        private Dictionary<string, string> currentLanguage;
        private string languageCode;
        private string translationDataString;
        /// <summary>
        /// Cleared by each coroutine when its request ends, which releases the others waiting in
        /// their one-second loops.
        /// </summary>
        private bool loadingData = false;
        private ISaveLoadAndBackupModule saveLoadModule;
        private string version;
        private TextAsset translationDataAsset = new TextAsset();
        private DateTime savedModificationTime = default(DateTime);

        public class LastMod
        {
            public string date;
            public string timezone;
            public string timezone_type;

            public LastMod()
            {
            }
        }

        private class AllLanguageData
        {
            public LastMod last_modified;
            private string used_branches = null;
            public string lastLanguageCode = null;
            /// <summary>
            /// Outer key is the language code; the inner dictionary maps translation keys to texts.
            /// </summary>
            public Dictionary<string, Dictionary<string, string>> content;

            public AllLanguageData()
            {
                content = new Dictionary<string, Dictionary<string, string>>();
            }
        }

        private class SingularLanguageUpdate
        {
            public Dictionary<string, string> content;
        }

        /// <summary>
        /// Replaced wholesale by each full load, so currentLanguage can still point into an earlier
        /// object until LoadCurrentLanguage runs again.
        /// </summary>
        private static AllLanguageData allData = new AllLanguageData();
        private string url = "http://translations.example";

        public TranslationModule(string apiKey, string version)
        {
            this.apiKey = apiKey;
            this.version = version;
        }

        public void ChangeLanguage(string languageCode)
        {
            // Unknown codes are ignored and keep the current language; lastLanguageCode is not
            // updated here.
            if (allData.content.ContainsKey(languageCode))
            {
                currentLanguage = allData.content[languageCode];
                this.languageCode = languageCode;
            }
        }

        public void Dispose()
        {
        }

        public string GetTranslation(string key)
        {
            // Trimming happens before lookup and fallback, so a missing " Start " returns "Start";
            // the key stands in for any missing text or unloaded table.
            key = key.Trim();
            if (currentLanguage != null && currentLanguage.TryGetValue(key, out string str))
            {
                return str;
            }
            return key;
        }

        public void CheckProjectLanguages()
        {
            // Falls back to "en" only when the code is absent from the loaded data;
            // LoadCurrentLanguage, called right after by each caller, needs the code present as a
            // key.
            if (!allData.content.ContainsKey(languageCode))
            {
                languageCode = "en";
            }
        }

        private class TimeCheck
        {
            public LastMod last_modified;
        }

        public void OnGameInitialized()
        {
        }

        public void OnRegister()
        {
            // The helper object must exist before LoadLanguageData, which may start a download on
            // it, and languageCode must be set first because loading indexes allData by that code.
            GameObject go = new GameObject("Coroutine Helper");
            coRoHelper = go.AddComponent<CoroutineHelper>();
            saveLoadModule = ModuleManager.GetModule<ISaveLoadAndBackupModule>();
            languageCode = LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();
            LoadLanguageData();
            // StartCoroutine runs a coroutine up to its first yield, so a download started by
            // LoadLanguageData has already set loadingData and CheckForUpdate waits for it.
            coRoHelper.StartCoroutine(CheckForUpdate());
        }

        private IEnumerator CheckForUpdate()
        {
            while(loadingData)
            {
                yield return new WaitForSeconds(1f);
            }

            loadingData = true;
            WWW metaData = new WWW(string.Format("{0}/api/project/get/{1}/{2}/{3}/meta", url, apiKey, version, languageCode));
            yield return metaData;
            if (metaData.error != null)
            {
                LoadCurrentLanguage();
            }
            else
            {
                var timeCheck = JsonConvert.DeserializeObject<TimeCheck>(metaData.text);
                // A missing or unparsable saved date leaves DateTime.MinValue, whose zero ticks
                // make any parsed server date count as newer.
                DateTime.TryParse(allData.last_modified != null ? allData.last_modified.date : null, out savedModificationTime);
                var lastModTime = default(DateTime);
                DateTime.TryParse(timeCheck.last_modified.date, out lastModTime);

                // Cleared before the fetch so GetSpecificTranslationData can start; it sets the
                // flag again before its first yield, which keeps SaveAfterLoadingAndChecking
                // waiting until the download ends.
                loadingData = false;

                // Refetch when the server copy is newer, when the Resources folder is missing
                // relative to the working directory, when no persisted file exists, or when the
                // language differs from the last one loaded.
                if (savedModificationTime.Ticks < lastModTime.Ticks || !Directory.Exists("Assets/Resources/LanguageData") || !File.Exists(Application.persistentDataPath + "/translationData.txt") || languageCode != allData.lastLanguageCode)
                {
                    coRoHelper.StartCoroutine(GetSpecificTranslationData());
                    coRoHelper.StartCoroutine(SaveAfterLoadingAndChecking());
                }
                else
                {
                    LoadCurrentLanguage();
                }
            }
        }

        private IEnumerator GetAllTranslationData()
        {
            while(loadingData)
            {
                yield return new WaitForSeconds(1f);
            }

            loadingData = true;
			WWW translationData = new WWW(string.Format("{0}/api/project/all/{1}/{2}", url, apiKey, version));

            yield return translationData;

            if (translationData.error != null)
            {
                loadingData = false;
                yield break;
            }
            else
            {
                // Replaces every language, and last_modified, with the server response.
                allData = JsonConvert.DeserializeObject<AllLanguageData>(translationData.text);

                CheckProjectLanguages();
            }

            LoadCurrentLanguage();
            loadingData = false;
        }

        private IEnumerator GetSpecificTranslationData()
        {
            while(loadingData)
            {
                yield return new WaitForSeconds(1f);
            }

            loadingData = true;
            WWW translationData = new WWW(string.Format("{0}/api/project/get/{1}/{2}/{3}", url, apiKey, version, languageCode));

            yield return translationData;
            if (translationData.error != null)
            {
                loadingData = false;
                yield break;
            }
            // Remove then Add replaces only this language's table; other languages and
            // last_modified stay as loaded.
            allData.content.Remove(languageCode);
            SingularLanguageUpdate singularLanguageUpdate = JsonConvert.DeserializeObject<SingularLanguageUpdate>(translationData.text);
            allData.content.Add(languageCode, singularLanguageUpdate.content);
            translationDataString = JsonConvert.SerializeObject(allData);
            LoadCurrentLanguage();
            loadingData = false;
        }

        private void LoadCurrentLanguage()
        {
            // Throws KeyNotFoundException when languageCode is not a key; storing lastLanguageCode
            // lets the next update check see a language change.
            currentLanguage = allData.content[languageCode];
            allData.lastLanguageCode = languageCode;
            if (LanguageLoaded != null)
            {
                LanguageLoaded();
            }
        }

        private void LoadLanguageData()
        {
            // The persisted file takes priority over the bundled asset, and the network is used
            // only when neither exists.
            if (File.Exists(Application.persistentDataPath + "/translationData.txt"))
            {
                translationDataString = File.ReadAllText(Application.persistentDataPath + "/translationData.txt");
                allData = JsonConvert.DeserializeObject<AllLanguageData>(translationDataString);

                CheckProjectLanguages();

                LoadCurrentLanguage();
            }
            else
            {
                if ((translationDataAsset = Resources.Load("LanguageData/translationData") as TextAsset) != null)
                {
                    translationDataString = translationDataAsset.text;
                    allData = JsonConvert.DeserializeObject<AllLanguageData>(translationDataString);

                    CheckProjectLanguages();

                    LoadCurrentLanguage();
                }
                else
                {
                    coRoHelper.StartCoroutine(GetAllTranslationData());
                }
            }
        }

        private IEnumerator SaveAfterLoadingAndChecking()
        {
            while (loadingData)
            {
                yield return new WaitForSeconds(1f);
            }

            // Serializes after waiting so the file gets whatever the finished download put into
            // allData.
            translationDataString = JsonConvert.SerializeObject(allData);
            File.WriteAllText(Application.persistentDataPath + "/translationData.txt", translationDataString);
        }
    }
}
