/*
 * Keeps typed key-value settings in memory and persists them as a line-based text file under
 * persistentDataPath. Reads and writes load the file lazily on first access; Set and Get accept
 * only char, bool, int, float and string, and replace keys with SHA256 hashes when a hasher is
 * registered. The file holds four lines per entry: key, full type name, value and an empty line.
 * Save rewrites the file only while changes are pending and records its MD5 in PlayerPrefs, which
 * SaveLoadAndBackup compares before loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alvario.Modules.AdvancedEncryption;
using Alvario.Modules.ChecksumChecker;
using Alvario.Modules.Core;
using System.IO;
using System.Linq;
using System.Text;

namespace Alvario.Modules.SaveLoad
{
    public class SaveLoadModule : ISaveLoadModule
    {
        /// <summary>
        /// Holds values boxed, keyed by the plain or hashed key; Get casts them back with an exact
        /// type check.
        /// </summary>
        protected readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Exact whitelist for Set, Get and the file's type column; type names written by
        /// SaveString, such as "System.Int32", must match these entries for Load to accept a line.
        /// </summary>
        private readonly List<Type> supportedTypes = new List<Type>() { typeof(char), typeof(bool), typeof(int), typeof(float), typeof(string) };

        private const string hashAlgorithm = "SHA256";
        private string password;
        private string fileName;
        private IAdvancedEncryptionModule cryptor;
        private IChecksumCheckerModule hasher;
        private int noiseSize;
        /// <summary>
        /// Set by every Set, Add and Clear and reset only by Load; Save writes only while it is
        /// true.
        /// </summary>
        private bool isDirty;
        private bool isLoaded;
        /// <summary>
        /// Marks a Load in progress so the Add calls made while parsing, which would otherwise call
        /// Load themselves, do not recurse, and Save is skipped meanwhile.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Set when Clear runs before any load, so the later Load discards the file's content
        /// instead of restoring the values just cleared.
        /// </summary>
        private bool needsToClearAfterLoad;

        public SaveLoadModule(string fileName, string password = "helloWorld")
        {
            this.fileName = fileName;
            this.password = password;
        }

        public bool UsesEncryption { get { return false; } }
        /// <summary>
        /// Key hashing is on once UseKeyHashing has received a non-null hasher.
        /// </summary>
        public bool UsesKeyHashing { get { return hasher != null; } }

        protected string path
        {
            get
            {
                return Application.persistentDataPath + "/" + fileName;
            }
        }

        public void Clear()
        {
            // Clear does not force a load: Clear followed by Get on a fresh instance returns
            // defaults, and since Load then resets isDirty, a Save right after writes nothing
            // until another Set.
            if (!isLoaded)
            { needsToClearAfterLoad = true; }

            values.Clear();
            isDirty = true;
        }

        public void UseEncryption(IAdvancedEncryptionModule cryptor)
        {
            this.cryptor = cryptor;
        }

        public void UseKeyHashing(IChecksumCheckerModule hasher)
        {
            this.hasher = hasher;
        }

        public void Set<T>(string key, T value)
        {
            // Loading first matters because Load clears the dictionary before parsing, which would
            // otherwise wipe this value later.
            if (!isLoaded && !isLoading) Load();

            CheckType<T>();

            if (UsesKeyHashing)
            {
                // The hashed key replaces the caller's key for storage, so lookups only match
                // while the same hasher is active.
                key = hasher.CreateHashFromString(key, hashAlgorithm);
            }

            // Remove then Add overwrites an existing value, which may be of a different supported
            // type.
            if (values.ContainsKey(key))
            {
                values.Remove(key);
            }

            values.Add(key, value);

            isDirty = true;
        }

        /// <summary>
        /// Stores keys exactly as given: Load and the SaveString setter pass keys read from the
        /// file, which are already hashed if hashing was on when they were written.
        /// </summary>
        private void Add<T>(string hash, T value)
        {
            if (!isLoaded && !isLoading) Load();

            CheckType<T>();

            if (values.ContainsKey(hash))
            {
                values.Remove(hash);
            }

            values.Add(hash, value);

            isDirty = true;
        }

        public T Get<T>(string key)
        {
            if (!isLoaded && !isLoading) Load();

            CheckType<T>();

            if (UsesKeyHashing)
            {
                key = hasher.CreateHashFromString(key, hashAlgorithm);
            }

            if (!values.ContainsKey(key))
            {
                // A missing key yields default(T), e.g. 0 for int and null for string, without
                // storing anything.
                return default(T);
            }

            object val = values[key];

            // The check is exact: Set(key, 5) stores a boxed int, so Get<float>(key) throws
            // instead of converting.
            if (val is T)
            {
                return (T)val;
            }

            throw new SaveLoadException("Value with key = '" + key + "' is not of type '" + typeof(T) + "'!");
        }

        public T Get<T>(string key, T fallback)
        {
            if (!isLoaded && !isLoading) Load();

            if (!isLoaded) Load();

            CheckType<T>();

            if (UsesKeyHashing)
            {
                key = hasher.CreateHashFromString(key, hashAlgorithm);
            }

            if (!values.ContainsKey(key))
            {
                // Unlike the other overload, a missing key stores the fallback in memory, but
                // isDirty stays unchanged, so it reaches the file only with a later change.
                values.Add(key, fallback);
                return fallback;
            }

            object val = values[key];

            if (val is T)
            {
                return (T)val;
            }

            throw new SaveLoadException("Value with key = '" + key + "' is not of type '" + typeof(T) + "'!");
        }

        public string SaveString
        {
            get
            {
                StringBuilder builder = new StringBuilder();

                foreach (KeyValuePair<string, object> pair in values)
                {
                    // Each entry becomes four lines: key, type name, value text with line breaks
                    // removed, and an empty line; key "coins" with 5 gives "coins",
                    // "System.Int32", "5", "".
                    builder.AppendLine(pair.Key);
                    // A null value is written with the string type name and, through
                    // Convert.ToString, as an empty line, so it reads back as an empty string.
                    builder.AppendLine(pair.Value == null ? typeof(string).ToString() : pair.Value.GetType().ToString());
                    builder.AppendLine(Convert.ToString(pair.Value).Replace("\n", string.Empty).Replace("\r", string.Empty));
                    builder.AppendLine();
                }

                return UsesEncryption ? cryptor.EncryptString(builder.ToString(), password, false) : builder.ToString();
            }
            set
            {
                values.Clear();

                // Unencrypted text is split on Environment.NewLine, matching the AppendLine output
                // of the getter on the same platform.
                string[] lines = UsesEncryption ? cryptor.DecryptString(value, password, false).Replace("\r", string.Empty).Split('\n') : value.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                for (int i = 0; i < lines.Length; i += 4)
                {
                    // An entry needs key, type and value lines; for one entry "k", "T", "v", "",
                    // "" the loop stops at index 4 because 6 is past the end.
                    if ((i + 2) >= lines.Length) break;

                    string key = lines[i];
                    string dataType = lines[i + 1];

                    // FindType returns null for names outside the whitelist, and GetTypeCode(null)
                    // is TypeCode.Empty, which reaches the default branch and is logged.
                    TypeCode typeCode = Type.GetTypeCode(FindType(dataType));

                    switch (typeCode)
                    {
                        case TypeCode.Boolean:
                            Add(key, Boolean.Parse(lines[i + 2]));
                            break;
                        case TypeCode.Char:
                            Add(key, Char.Parse(lines[i + 2]));
                            break;
                        case TypeCode.Int16:
                        case TypeCode.Int32:
                        case TypeCode.Int64:
                            Add(key, Int32.Parse(lines[i + 2]));
                            break;
                        case TypeCode.Single:
                            Add(key, Single.Parse(lines[i + 2]));
                            break;
                        case TypeCode.Double:
                            Add(key, Double.Parse(lines[i + 2]));
                            break;
                        case TypeCode.String:
                            Add(key, lines[i + 2]);
                            break;
                        default:
                            Debug.Log("Unexpected TypeCode " + typeCode + " for key = " + key);
                            break;
                    }
                }
            }
        }

        public virtual void Save()
        {
            if (isDirty && !isLoading)
            {
                if (File.Exists(path))
                { File.Delete(path); }

                File.WriteAllText(path, UsesEncryption ? cryptor.EncryptString(SaveString, password, false) : SaveString);

                // The MD5 of the file just written goes to PlayerPrefs; SaveLoadAndBackup.Load
                // compares it with the file's current MD5 to detect changes made outside Save.
                PlayerPrefs.SetString("SL", ModuleManager.GetModule<IChecksumCheckerModule>().CreateHashFromFile(path, "MD5"));
            }
        }

        public virtual void Load()
        {
            // isLoaded makes a successful Load happen once per instance; after a failed parse it
            // stays false, so the next access tries again.
            if (!isLoaded && !isLoading)
            {

                Debug.Log("Start Load!");
                isLoading = true;
                values.Clear();

                if (needsToClearAfterLoad)
                {
                    isLoaded = true;
                    isDirty = false;
                    isLoading = false;
                    return;
                }

                // A missing file counts as a successful load of an empty store.
                if (!File.Exists(path))
                {
                    isLoaded = true;
                    isDirty = false;
                    isLoading = false;

                    Debug.LogWarning("Unable to find save file! " + path);
                    return;
                }

                string[] lines;
                if (UsesEncryption)
                {
                    Debug.Log("Read and decrypt save file!");

                    string dataString = cryptor.DecryptString(File.ReadAllText(path), password, false);

                    dataString = dataString.Replace("\r", string.Empty);

                    lines = dataString.Split('\n');

                    Debug.Log("Loaded encrypted file!");
                }
                else
                {
                    lines = File.ReadAllLines(path);

                    Debug.Log("Loaded decrypted file!");

                    // File.ReadAllLines drops the final line break, so n entries give exactly 4n
                    // lines, e.g. 8 for two; any other count is treated as corruption and leaves
                    // isLoaded false.
                    if ((lines.Length % 4) != 0)
                    {
                        isLoaded = false;
                        isLoading = false;
                        throw new SaveLoadException("Corrupted save file!\n" + string.Join("\n", lines));
                    }
                }

                string[] types = supportedTypes.Select(t => t.ToString()).ToArray();

                for (int i = 0; i < lines.Length; i += 4)
                {
                    // Requires the separator line too, so a trailing entry without it is ignored.
                    if ((i + 3) >= lines.Length) break;

                    string key = lines[i];
                    string dataType = lines[i + 1];

                    // Unknown type names are logged and that entry skipped, so the rest of the
                    // file still loads.
                    if (!types.Contains(dataType))
                    {
                        Debug.LogError("Unsupported type '" + dataType + "' in line " + (i + 1));
                        continue;
                    }

                    Type t = FindType(dataType);

                    if (t == null) Debug.LogError("Unable to find type for '" + key + "'!");

                    try
                    {
                        switch (Type.GetTypeCode(t))
                        {
                            case TypeCode.Boolean:
                                Add(key, Boolean.Parse(lines[i + 2]));
                                break;
                            case TypeCode.Char:
                                Add(key, Char.Parse(lines[i + 2]));
                                break;
                            case TypeCode.Int16:
                            case TypeCode.Int32:
                            case TypeCode.Int64:
                                Add(key, Int32.Parse(lines[i + 2]));
                                break;
                            case TypeCode.Single:
                                Add(key, Single.Parse(lines[i + 2]));
                                break;
                            case TypeCode.Double:
                                Add(key, Double.Parse(lines[i + 2]));
                                break;
                            case TypeCode.String:
                                Add(key, lines[i + 2]);
                                break;
                            default:
                                Debug.Log("Unexpected TypeCode " + Type.GetTypeCode(t) + " for key = " + key);
                                break;
                        }
                    }
                    catch
                    {
                        // Parse errors clear isLoading but leave isLoaded false; the next access
                        // calls Load again, which clears values before re-reading the file.
                        isLoading = false;
                        throw;
                    }
                }

                isLoaded = true;
                isDirty = false;
                isLoading = false;
            }
        }

        private void CheckType<T>()
        {
            if (!IsSupportedType<T>())
            {
                throw new SaveLoadException("Type is not supported! " + typeof(T));
            }
        }

        /// <summary>
        /// Exact match only: long, double and nullable types are rejected even where a value would
        /// convert.
        /// </summary>
        private bool IsSupportedType<T>()
        {
            return supportedTypes.Contains(typeof(T));
        }

        /// <summary>
        /// Compares against Type.ToString(), the namespace-qualified name such as "System.Single"
        /// that SaveString writes.
        /// </summary>
        private Type FindType(string type)
        {
            foreach (Type t in supportedTypes)
            {
                if (t.ToString().Equals(type))
                {
                    return t;
                }
            }

            return null;
        }

        public void OnRegister() {}
        public void OnGameInitialized() {}
        public void Dispose() {}

        /// <summary>
        /// Thrown for unsupported types, type mismatches in Get and plain save files whose line
        /// count is not a multiple of four.
        /// </summary>
        internal class SaveLoadException : Exception
        {
            public SaveLoadException(string message) : base(message) { }
        }
    }
}
