// Engine stand-in (UnityEngine): asset types that keep their values and draw nothing: Texture, Texture2D, Sprite, Material, Shader, Mesh, AudioClip, Font.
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

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; }

        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        private Color32[] _pixels;
        private TextureFormat _format;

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

        public bool isReadable
        {
            get { return true; }
        }

        public static Texture2D whiteTexture
        {
            get
            {
                var t = new Texture2D(4, 4);
                t.SetPixels32(Fill(16, new Color32(255, 255, 255, 255)));
                return t;
            }
        }

        public static Texture2D blackTexture
        {
            get
            {
                var t = new Texture2D(4, 4);
                t.SetPixels32(Fill(16, new Color32(0, 0, 0, 255)));
                return t;
            }
        }

        private static Color32[] Fill(int n, Color32 c)
        {
            var a = new Color32[n];
            for (int i = 0; i < n; i++)
            {
                a[i] = c;
            }
            return a;
        }

        public bool Resize(int width, int height)
        {
            base.width = Math.Max(0, width);
            base.height = Math.Max(0, height);
            _pixels = new Color32[base.width * base.height];
            return true;
        }

        public bool Reinitialize(int width, int height)
        {
            return Resize(width, height);
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public Color GetPixel(int x, int y)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return Color.clear;
            }
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            var a = new Color[_pixels.Length];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = _pixels[i];
            }
            return a;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < colors.Length && i < _pixels.Length; i++)
            {
                _pixels[i] = colors[i];
            }
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < _pixels.Length; i++)
            {
                _pixels[i] = colors[i];
            }
        }

        /// Reads the size of a PNG or JPEG; the pixels stay blank.
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w;
            int h;
            if (!ImageSize(data, out w, out h))
            {
                Resize(8, 8);
                return false;
            }
            Resize(w, h);
            return true;
        }

        public void LoadRawTextureData(byte[] data)
        {
        }

        public byte[] GetRawTextureData()
        {
            var bytes = new byte[_pixels.Length * 4];
            for (int i = 0; i < _pixels.Length; i++)
            {
                bytes[i * 4] = _pixels[i].r;
                bytes[i * 4 + 1] = _pixels[i].g;
                bytes[i * 4 + 2] = _pixels[i].b;
                bytes[i * 4 + 3] = _pixels[i].a;
            }
            return bytes;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, _pixels);
        }

        /// No JPEG encoder here: the bytes are the PNG encoding.
        public byte[] EncodeToJPG()
        {
            return EncodeToPNG();
        }

        public byte[] EncodeToJPG(int quality)
        {
            return EncodeToPNG();
        }

        private static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d == null || d.Length < 24)
            {
                return false;
            }
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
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

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit = 100f;
        private Vector4 _border;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { _texture = texture, _rect = rect, _pivot = Vector2.Scale(pivot, rect.size), _pixelsPerUnit = pixelsPerUnit, name = (object)texture == null ? "" : texture.name };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            Sprite s = Create(texture, rect, pivot, pixelsPerUnit);
            s._border = border;
            return s;
        }

        public Texture2D texture
        {
            get { return _texture; }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        public Rect textureRect
        {
            get { return _rect; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
        }

        public Vector4 border
        {
            get { return _border; }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!_ids.TryGetValue(name, out id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            foreach (KeyValuePair<string, object> p in source._values)
            {
                _values[p.Key] = p.Value;
            }
            name = source.name;
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return _values.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public bool HasProperty(string name)
        {
            return true;
        }

        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public int GetInt(string name) { return Get(name, 0); }
        public void SetInt(string name, int value) { _values[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetColor(string name, Color value) { _values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetVector(string name, Vector4 value) { _values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 value) { _values[name + "_ST_offset"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST_scale", Vector2.one); }
        public void SetTextureScale(string name, Vector2 value) { _values[name + "_ST_scale"] = value; }
        public void EnableKeyword(string keyword) { _values["keyword:" + keyword] = true; }
        public void DisableKeyword(string keyword) { _values.Remove("keyword:" + keyword); }
        public bool IsKeywordEnabled(string keyword) { return _values.ContainsKey("keyword:" + keyword); }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Color[] colors { get; set; } = new Color[0];

        public int vertexCount
        {
            get { return vertices.Length; }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
            colors = new Color[0];
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]];
                Vector3 b = vertices[triangles[i + 1]];
                Vector3 c = vertices[triangles[i + 2]];
                Vector3 f = Vector3.Cross(b - a, c - a);
                n[triangles[i]] += f;
                n[triangles[i + 1]] += f;
                n[triangles[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            normals = n;
        }

        public void RecalculateBounds()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }

        public int samples { get; set; }

        public int frequency { get; set; } = 44100;

        public int channels { get; set; } = 2;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public int fontSize { get; set; } = 14;

        public bool dynamic
        {
            get { return true; }
        }
    }
}
