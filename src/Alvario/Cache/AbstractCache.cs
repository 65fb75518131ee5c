using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Alvario.Cache
{
    /// <summary>
    /// Base file cache keyed by URL. It writes bytes under a name made from a hash of the URL and
    /// keeps an index in cache.json.
    /// </summary>
    public abstract class AbstractCache<T> : MonoBehaviour where T : class
    {
        public bool ShowLogs;
        protected CacheWrapper CacheWrapperClass = new CacheWrapper();
        protected string CacheName = "Default";

        public abstract event Action<string, T> EventFileDownloaded;

        public abstract void AddToCache(string url, T instance, string expireDate = null);

        protected virtual string PathToCache()
        {
            return Application.persistentDataPath + "/Cache/" + CacheName + "/";
        }

        protected virtual string PathToCacheConfig
        {
            get
            {
                return PathToCache() + "cache.json";
            }
        }

        protected abstract IEnumerator DownloadAndCache(string url, string expireDate = null);

        public virtual  string GetUrlHash(string url)
        {
            // string.GetHashCode is not guaranteed to be the same across runtimes or processes, so
            // after a restart the file names may not match the stored paths. Different URLs can
            // also collide on one file name.
            return string.Format("{0:X}",url.GetHashCode());
        }

        /// <summary>
        /// Loads the configuration file.
        /// If no configuration is found, it will be created on saving
        /// </summary>
        public virtual void LoadCache(string cacheName)
        {
            CacheName = cacheName;
            if (!Directory.Exists(PathToCache()))
            {
                Directory.CreateDirectory(PathToCache());
            }

            if(!File.Exists(PathToCacheConfig))
            {
                return;
            }
            var content = File.ReadAllText(PathToCacheConfig);
            // Overwrites the fields of the existing wrapper, so entries added earlier in this
            // session are replaced.
            JsonUtility.FromJsonOverwrite(content,CacheWrapperClass);
        }

        /// <summary>
        /// Saves the configuration of saved files. New or changed files (by hash or date) are added or updated.
        /// </summary>
        public virtual void SaveCache()
        {
            var cacheFileAsJson = JsonUtility.ToJson(CacheWrapperClass);
            File.WriteAllText(PathToCacheConfig,cacheFileAsJson);
        }

        /// <summary>
        /// Deletes every expired entry in the cache and removes its file 
        /// </summary>
        public virtual void CleanUpCache()
        {
            if (ShowLogs)
            {
                Debug.Log("[Cache] - Cleaning up cache");
            }
            // Walks backward so RemoveAt does not shift entries that are still to be checked.
            for (var i = CacheWrapperClass.CachedFiles.Count - 1; i >= 0; i--)
            {
                var pair = CacheWrapperClass.CachedFiles[i];
                if (string.IsNullOrEmpty(pair.Obj.ExpireDate)) continue;
                // DateTime.Parse uses the current culture and throws on a date it cannot read.
                var datetime = DateTime.Parse(pair.Obj.ExpireDate);
                if (datetime <= DateTime.Now)
                {
                    if (ShowLogs)
                    {
                        Debug.Log("[Cache] - Deleting file " + pair.Obj.Url + " because file was expired!");
                    }
                    if (File.Exists(pair.Obj.PathToFile))
                    {
                        File.Delete(pair.Obj.PathToFile);
                    }

                    CacheWrapperClass.CachedFiles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Deletes every stored file in the local cache
        /// </summary>
        public virtual void ClearCache()
        {
            if (CacheWrapperClass != null && CacheWrapperClass.CachedFiles != null)
            {
                if (ShowLogs)
                {
                    Debug.Log("[Cache] - Clearing Cache | Deleting " + CacheWrapperClass.CachedFiles.Count + " entries");
                }

                foreach (var t in CacheWrapperClass.CachedFiles)
                {
                    var hash = GetUrlHash(t.Key);
                    // Deletes by the freshly computed URL hash, not PathToFile. The in-memory
                    // index is left as it is.
                    File.Delete(PathToCache() + hash);
                }

                File.Delete(PathToCacheConfig);
            }
        }

        /// <summary>
        /// Downloads a file and saves it to the local cache. 
        /// </summary>
        /// <param name="url">URL where the file resides</param>
        /// <param name="expireDate">Optional date, after which the file will be deleted</param>
        public virtual void DownloadToCache(string url, string expireDate = null)
        {
            StartCoroutine(DownloadAndCache(url, expireDate));
        }

        /// <summary>
        /// Caches the given data in binary format into local cache. Includes the site url it was downloaded from as well as the subsequent hashvalue
        /// </summary>
        /// <param name="url">Url from sitehe bytelevel file was downloaded</param>
        /// <param name="bytes">Bytelevel data from the file</param>
        /// <param name="expireDate">Date after which the file will be deleted</param>
        protected virtual void AddToCache(string url, byte[] bytes, string expireDate = null)
        {
            // Only the first version is cached; newer bytes for the same URL are ignored until the
            // entry is removed.
            if(HasCached(url))
            {
                if (ShowLogs)
                {
                    Debug.LogWarning("[Cache] - File already cached! Not caching again!");
                }
                return;
            }

            var hash = GetUrlHash(url);
            try
            {
                File.WriteAllBytes(PathToCache() + hash, bytes);
            }
            catch (Exception e)
            {
                Debug.LogError("Warning: Error while trying to write to cache in application.persistenPath. Make sure \"Write Access\" in Project Settings is set to \"External\". " + e.StackTrace);
            }
            // The index entry is added even when the write failed.
            CacheWrapperClass.CachedFiles.Add(new UrlEntityPair()
            {
                Key = url,
                Obj = new CacheEntity()
                {
                    Hash = HashData(bytes),
                    ExpireDate = expireDate,
                    PathToFile = PathToCache() + hash,
                    Url = url
                }
            }
            );
            SaveCache();
        }

        /// <summary>
        /// Returns true, if the given file is in the cache and the hash is valid
        /// </summary>
        /// <param name="url">Url of the desired file</param>
        /// <param name="hash">The given hash representing current serverside content</param>
        /// <returns>true, if file exists in cache; otherwise false</returns>
        public virtual bool HasCached(string url, string hash)
        {
            var result = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if (result == null) return false;
            
            var pathToFile = result.Obj.PathToFile;

            if(!File.Exists(pathToFile))
            {
                return false;
            }
            // A cheap check against the stored hash comes first, then the file is re-read to catch
            // on-disk changes.
            if(!string.Equals(result.Obj.Hash, hash))
            {
                return false;
            }
            if (ShowLogs)
            {
                Debug.Log("[Cache] - File is cached: " + url);
            }
            var bytes = File.ReadAllBytes(result.Obj.PathToFile);
            return string.Equals(hash, HashData(bytes));
        }

        /// <summary>
        /// Returns true if the given file is in the cache
        /// </summary>
        /// <param name="url">Url of the desired file</param>
        /// <returns>true, if file exists in cache; otherwise false</returns>
        public virtual bool HasCached(string url)
        {
            if(!CacheWrapperClass.CachedFiles.Exists(p => string.Equals(p.Key, url)))
            {
                return false;
            }

            var path = PathToCache() + GetUrlHash(url);

            if(!File.Exists(path))
            {
                return false;
            }
            if (ShowLogs)
            {
                Debug.Log("[Cache] - File is cached: " + url);
            }
            return true;
        }

        /// <summary>
        /// Returns the hash of the given bytes.
        /// </summary>
        /// <param name="bytes">Byte data the hash is calculated from.</param>
        public virtual string HashData(byte[] bytes)
        {
            var hashAlgorithm = new SHA256Managed();
            var hashResult = string.Empty;
            var hashValue = hashAlgorithm.ComputeHash (bytes);
            // Lowercase hex, two characters per byte. SHA256 gives 64 characters.
            foreach (var b in hashValue)
                hashResult += b.ToString ("x2");
            return hashResult;
        }

        public virtual string HashData(string text)
        {
            // ASCII encoding turns non-ASCII characters into '?' before hashing.
            return HashData(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Loads the cached instance for the given url, if its file exists
        /// </summary>
        /// <param name="url">Url of the desired file</param>
        /// <returns>true, if the instance was loaded from the cache; otherwise false</returns>
        public virtual bool TryGetCachedEntity(string url, out T instance)
        {
            instance = null;
            var result = CacheWrapperClass.CachedFiles.Find(p => string.Equals(p.Key, url));
            if(result == null)
            {
                return false;
            }
            if (!File.Exists(result.Obj.PathToFile))
            {
                return false;
            }
            // No hash check is done here, unlike HasCached(url, hash).
            var bytes = File.ReadAllBytes(result.Obj.PathToFile);
            instance = ObjectFromBytes(bytes);
            return true;
        }

        public abstract T ObjectFromBytes(byte[] bytes);
    }
}
