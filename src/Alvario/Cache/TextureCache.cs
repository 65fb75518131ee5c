/*
 * Specializes the file cache for textures: DownloadAndCache fetches an image with
 * UnityWebRequestTexture, re-encodes it through AddToCache and raises EventFileDownloaded, while
 * ObjectFromBytes rebuilds a texture from cached bytes. Files go to a per-name folder under a
 * Textures subdirectory, and the cache config follows it there.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Cache
{
    public class TextureCache : AbstractCache<Texture2D>
    {
        #region Overrides of AbstractCache<UnityEngine.Texture2D>

        public override event Action<string, Texture2D> EventFileDownloaded;

        protected override string PathToCache()
        {
            return Application.persistentDataPath + "/Cache/Textures/" + CacheName + "/";
        }

        public override void AddToCache(string url, Texture2D instance, string expireDate = null)
        {
            // Takes the last three characters only for URLs longer than four; "a/b.jpg" gives
            // "jpg", but ".JPG" does not match and is stored as PNG.
            var urlFileEnding = url.Length > 4 ? url.Substring(url.Length - 3, 3) : string.Empty;
            byte[] bytes;
            if (string.Equals(urlFileEnding,"jpg") && (instance.format == TextureFormat.ARGB32 || instance.format == TextureFormat.RGB24))
            {
                bytes = instance.EncodeToJPG();
            }
            else
            {
                bytes = instance.EncodeToPNG();
            }
            AddToCache(url, bytes, expireDate);
        }

        protected override IEnumerator DownloadAndCache(string url, string expireDate = null)
        {
            var www = UnityWebRequestTexture.GetTexture(url, true);
            yield return www.Send();
            // Network and HTTP errors are logged, and nothing is decoded or cached.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                var texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                // The byte overload skips writing when the URL is already cached, yet the event
                // still receives the freshly downloaded texture.
                AddToCache(url, texture, expireDate);
                if (EventFileDownloaded != null)
                    EventFileDownloaded(url, texture);
            }
        }

        public override Texture2D ObjectFromBytes(byte[] bytes)
        {
            // LoadImage replaces the 2x2 size with the image's own; Apply(false) uploads it
            // without mipmaps.
            var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            texture.Apply(false);

            return texture;
        }

        #endregion
    }
}
