// Engine stand-in (UnityEngine): asset types that keep their values and draw nothing: Texture, Texture2D, Sprite, Material, Shader, Mesh, AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /// Pixels stay blank. LoadImage reads the size of a PNG or JPEG and keeps its bytes; EncodeToPNG/EncodeToJPG give
    /// those bytes back when they are of that kind, else a PNG of the (blank) pixels.
    public class Texture2D : Texture
    {
        private readonly TextureFormat _format;
        private Color32[] _pixels;
        private byte[] _loaded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _format = textureFormat;
            Resize(width, height);
        }

        public TextureFormat format
        {
            get { return _format; }
        }

        private void Resize(int w, int h)
        {
            width = Math.Max(0, w);
            height = Math.Max(0, h);
            _pixels = new Color32[width * height];
        }

        /// <summary>
        /// Empty, as is the overload below; Unity uploads the pixels to the GPU here, and nothing
        /// is drawn in this stub.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// Reads only the width and height from the PNG or JPEG header and keeps the bytes; Unity's
        /// LoadImage decodes the pixels into the texture, which stay blank here.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ImageSize(data, out w, out h))
            {
                Resize(8, 8);
                _loaded = null;
                return false;
            }
            Resize(w, h);
            _loaded = (byte[])data.Clone();
            return true;
        }

        /// <summary>
        /// Hands back the loaded PNG bytes unchanged; Unity encodes the texture's current pixels,
        /// so its output need not match the file that was loaded.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return IsPng(_loaded) ? (byte[])_loaded.Clone() : Png.Encode(width, height, _pixels);
        }

        /// <summary>
        /// Gives PNG data unless JPEG bytes were loaded; Unity's EncodeToJPG gives JPEG data.
        /// </summary>
        public byte[] EncodeToJPG()
        {
            return IsJpeg(_loaded) ? (byte[])_loaded.Clone() : Png.Encode(width, height, _pixels);
        }

        private static bool IsPng(byte[] d)
        {
            return d != null && d.Length > 8 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
        }

        private static bool IsJpeg(byte[] d)
        {
            return d != null && d.Length > 2 && d[0] == 0xFF && d[1] == 0xD8;
        }

        private static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d == null || d.Length < 24)
            {
                return false;
            }
            if (IsPng(d))
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (IsJpeg(d))
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        private static class Png
        {
            private static uint[] _crcTable;

            public static byte[] Encode(int w, int h, Color32[] pixels)
            {
                var raw = new MemoryStream();
                for (int y = h - 1; y >= 0; y--)
                {
                    raw.WriteByte(0);
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        raw.WriteByte(c.r);
                        raw.WriteByte(c.g);
                        raw.WriteByte(c.b);
                        raw.WriteByte(c.a);
                    }
                }
                byte[] data = raw.ToArray();
                var z = new MemoryStream();
                z.WriteByte(0x78);
                z.WriteByte(0x9C);
                using (var deflate = new DeflateStream(z, CompressionMode.Compress, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
                uint adler = Adler32(data);
                z.WriteByte((byte)(adler >> 24));
                z.WriteByte((byte)(adler >> 16));
                z.WriteByte((byte)(adler >> 8));
                z.WriteByte((byte)adler);
                var png = new MemoryStream();
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new byte[13];
                Put(ihdr, 0, (uint)w);
                Put(ihdr, 4, (uint)h);
                ihdr[8] = 8;
                ihdr[9] = 6;
                Chunk(png, "IHDR", ihdr);
                Chunk(png, "IDAT", z.ToArray());
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }

            private static void Put(byte[] b, int i, uint v)
            {
                b[i] = (byte)(v >> 24);
                b[i + 1] = (byte)(v >> 16);
                b[i + 2] = (byte)(v >> 8);
                b[i + 3] = (byte)v;
            }

            private static void Chunk(Stream s, string type, byte[] data)
            {
                var len = new byte[4];
                Put(len, 0, (uint)data.Length);
                s.Write(len, 0, 4);
                var body = new byte[4 + data.Length];
                for (int i = 0; i < 4; i++)
                {
                    body[i] = (byte)type[i];
                }
                Array.Copy(data, 0, body, 4, data.Length);
                s.Write(body, 0, body.Length);
                var crc = new byte[4];
                Put(crc, 0, Crc(body));
                s.Write(crc, 0, 4);
            }

            private static uint Crc(byte[] b)
            {
                if (_crcTable == null)
                {
                    var t = new uint[256];
                    for (uint n = 0; n < 256; n++)
                    {
                        uint c = n;
                        for (int k = 0; k < 8; k++)
                        {
                            c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        }
                        t[n] = c;
                    }
                    _crcTable = t;
                }
                uint crc = 0xFFFFFFFFu;
                foreach (byte x in b)
                {
                    crc = _crcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
                }
                return crc ^ 0xFFFFFFFFu;
            }

            private static uint Adler32(byte[] b)
            {
                uint a = 1;
                uint s = 0;
                foreach (byte x in b)
                {
                    a = (a + x) % 65521;
                    s = (s + a) % 65521;
                }
                return (s << 16) | a;
            }
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;

        private Sprite()
        {
        }

        /// <summary>
        /// rect and pivot are dropped; Unity's Sprite keeps them, readable as rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { _texture = texture, name = (object)texture == null ? "" : texture.name };
        }

        public Texture2D texture
        {
            get { return _texture; }
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get
            {
                object v;
                return _values.TryGetValue("_MainTex", out v) ? (Texture)v : null;
            }
            set { _values["_MainTex"] = value; }
        }

        public float GetFloat(string name)
        {
            object v;
            return _values.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _values[name + "_offset"] = value;
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        /// <summary>
        /// Empty; Unity computes the per-vertex normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Settable here; in Unity an AudioClip's length is read-only and comes from the clip's
        /// samples.
        /// </summary>
        public float length { get; set; }
    }
}
