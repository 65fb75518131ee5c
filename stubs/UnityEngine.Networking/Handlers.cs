// Web stand-in (UnityEngine.Networking): upload and download handlers (the body sent and the body received).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        byte[] _data = new byte[0];

        public byte[] data { get { return _data; } }

        public string text { get { return Encoding.UTF8.GetString(_data); } }

        internal virtual void Receive(byte[] body)
        {
            _data = body ?? new byte[0];
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D _texture;

        public DownloadHandlerTexture()
        {
        }

        /// <summary>
        /// This stub ignores the readable flag. In Unity, the flag sets whether the texture's
        /// pixels stay readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        /// <summary>The picture received, or null when the body was not one.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && data.Length > 0)
                {
                    var texture = new Texture2D(2, 2);
                    if (texture.LoadImage(data))
                        _texture = texture;
                }
                return _texture;
            }
        }
    }

    public class UploadHandler : IDisposable
    {
        readonly byte[] _data;

        internal UploadHandler(byte[] data)
        {
            _data = data ?? new byte[0];
        }

        public byte[] data { get { return _data; } }

        public string contentType { get; set; }

        public virtual void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) : base(data)
        {
        }
    }
}
