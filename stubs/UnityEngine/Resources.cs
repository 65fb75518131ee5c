// Engine stand-in (UnityEngine): Resources (assets read from Resources.RootPath), ScriptableObject and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className, false);
                if (t == null)
                {
                    foreach (Type x in SafeTypes(a))
                    {
                        if (x.Name == className && typeof(ScriptableObject).IsAssignableFrom(x))
                        {
                            t = x;
                            break;
                        }
                    }
                }
                if (t != null)
                {
                    return CreateInstance(t);
                }
            }
            // An unknown name gives null without any message here, whereas Unity also logs that
            // the instance could not be created.
            return null;
        }

        private static Type[] SafeTypes(System.Reflection.Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            UnitySerialization.FillNulls(so, 0);
            Engine.ScriptableObjectCreated(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class TextAsset : Object
    {
        private readonly string _text;
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _text = text ?? "";
            _bytes = Encoding.UTF8.GetBytes(_text);
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
            _text = Encoding.UTF8.GetString(bytes);
            if (_text.Length > 0 && _text[0] == '\uFEFF')
            {
                _text = _text.Substring(1);
            }
        }

        public string text
        {
            get { return _text; }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public override string ToString()
        {
            return _text;
        }
    }

    /// <summary>
    /// Assets by path under RootPath. A ScriptableObject (or any serializable type) is read from RootPath/path.json;
    /// a TextAsset from RootPath/path with any extension; a Sprite, Texture, AudioClip, Material ... is a blank
    /// placeholder named after the path, given only when a file of any extension is at RootPath/path;
    /// a GameObject (prefab) or a component on one is what the host registered with Register.
    /// A JSON asset may name its type in "$type" (full or short name) when the requested type is a base type.
    /// In JSON a field holding an asset is written {"$ref": "Path/Of/Asset"}.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static string _rootPath;

        /// <summary>The folder Resources.Load reads (set by the host; default: the RESOURCES_ROOT environment variable, or ./Resources).</summary>
        public static string RootPath
        {
            get
            {
                if (_rootPath == null)
                {
                    _rootPath = Environment.GetEnvironmentVariable("RESOURCES_ROOT") ?? Path.Combine(Environment.CurrentDirectory, "Resources");
                }
                return _rootPath;
            }
            set
            {
                _rootPath = value;
                _cache.Clear();
            }
        }

        /// <summary>Makes an asset (e.g. a prefab from Engine.MakePrefab) loadable under the given path.</summary>
        public static void Register(string path, Object asset)
        {
            _registered[Normalize(path)] = asset;
        }

        internal static void ClearCache()
        {
            _cache.Clear();
            _registered.Clear();
        }

        internal static IEnumerable<Object> LoadedAssets()
        {
            return new List<Object>(_cache.Values);
        }

        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string p = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            Object registered;
            if (_registered.TryGetValue(p, out registered) && (object)registered != null && !registered._destroyed)
            {
                return Pick(registered, type);
            }
            string key = p + "|" + type.FullName;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && !cached._destroyed)
            {
                return cached;
            }
            foreach (KeyValuePair<string, Object> c in _cache)
            {
                if (c.Key.StartsWith(p + "|", StringComparison.Ordinal) && !c.Value._destroyed && type.IsInstanceOfType(c.Value) && !(c.Value is TextAsset && type == typeof(Object)))
                {
                    return c.Value;
                }
            }
            Object loaded = LoadFromDisk(p, type);
            if ((object)loaded != null)
            {
                _cache[key] = loaded;
            }
            return loaded;
        }

        private static Object Pick(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            var go = asset as GameObject;
            if ((object)go != null && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string p = Normalize(path);
            var result = new List<Object>();
            var seen = new HashSet<string>();
            foreach (KeyValuePair<string, Object> r in _registered)
            {
                if (p.Length == 0 || r.Key == p || r.Key.StartsWith(p + "/"))
                {
                    Object o = Pick(r.Value, systemTypeInstance);
                    if ((object)o != null)
                    {
                        result.Add(o);
                        seen.Add(r.Key);
                    }
                }
            }
            string dir = Path.Combine(RootPath, p);
            if (Directory.Exists(dir))
            {
                var files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files)
                {
                    string rel = f.Substring(RootPath.Length).Replace('\\', '/').Trim('/');
                    string ext = Path.GetExtension(rel);
                    if (ext == ".meta")
                    {
                        continue;
                    }
                    string assetPath = ext.Length > 0 ? rel.Substring(0, rel.Length - ext.Length) : rel;
                    if (!seen.Add(assetPath))
                    {
                        continue;
                    }
                    Object o = Load(assetPath, systemTypeInstance);
                    if ((object)o != null)
                    {
                        result.Add(o);
                    }
                }
            }
            return result.ToArray();
        }

        private static string FindFile(string p)
        {
            string full = Path.Combine(RootPath, p);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            if (File.Exists(full + ".json"))
            {
                return full + ".json";
            }
            var files = Directory.GetFiles(dir, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                {
                    return f;
                }
            }
            return File.Exists(full) ? full : null;
        }

        private static Object LoadFromDisk(string p, Type type)
        {
            string file = FindFile(p);
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileName(p);
            bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            // When no type is asked, a file loads as a TextAsset unless it is JSON naming a $type,
            // so Load(path) never gives an image, sound or prefab from disk. Unity returns the
            // asset of whatever kind it is.
            if (type == typeof(TextAsset) || (type == typeof(Object) && !(json && HasType(file))))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (json)
            {
                JObject jo;
                try
                {
                    jo = JObject.Parse(File.ReadAllText(file));
                }
                catch (Exception e)
                {
                    Debug.LogError("Resources: " + file + " is not a JSON object: " + e.Message);
                    return null;
                }
                Type actual = type;
                JToken typeToken;
                if (jo.TryGetValue("$type", out typeToken))
                {
                    Type named = FindType((string)typeToken);
                    if (named != null && type.IsAssignableFrom(named))
                    {
                        actual = named;
                    }
                }
                if (typeof(ScriptableObject).IsAssignableFrom(actual) && !actual.IsAbstract)
                {
                    var so = (ScriptableObject)Activator.CreateInstance(actual, true);
                    so.name = name;
                    _cache[p + "|" + type.FullName] = so;
                    UnitySerialization.Populate(jo, so, UnitySerialization.Serializer());
                    Engine.ScriptableObjectCreated(so);
                    return so;
                }
            }
            // A ScriptableObject from a non-JSON file gives null, and so does a GameObject or
            // component from disk. In Unity, prefabs and their components load straight from a
            // Resources folder; here only Register supplies them.
            if (type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
            {
                return null;
            }
            Object placeholder = Placeholder(type);
            if ((object)placeholder != null)
            {
                placeholder.name = name;
            }
            return placeholder;
        }

        private static bool HasType(string file)
        {
            try
            {
                return JObject.Parse(File.ReadAllText(file))["$type"] != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static Object Placeholder(Type type)
        {
            if (type == typeof(Sprite))
            {
                // The sprite, texture and material are blank 4x4 objects that never read the
                // file's contents, whereas Unity gives the imported image or material.
                return Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                return new Texture2D(4, 4);
            }
            if (type == typeof(Material))
            {
                return new Material((Shader)null);
            }
            if (type.GetConstructor(Type.EmptyTypes) != null || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                // Any other type with a parameterless constructor, such as an AudioClip, comes
                // back as a blank instance named after the path. Unity would load the asset's
                // data.
                return (Object)Activator.CreateInstance(type, true);
            }
            return null;
        }

        private static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null)
                {
                    return t;
                }
            }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in ScriptableObjectTypes(a))
                {
                    if (t.Name == name)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        private static IEnumerable<Type> ScriptableObjectTypes(System.Reflection.Assembly a)
        {
            Type[] types;
            try
            {
                types = a.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type t in types)
            {
                if (t != null && typeof(ScriptableObject).IsAssignableFrom(t))
                {
                    yield return t;
                }
            }
        }
    }
}
