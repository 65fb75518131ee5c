// Server stand-in: the translation service (/api/project/get/..., /api/project/all/...) over a folder of one JSON file per language.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>
    /// Each file LANG.json holds {"key":"text",...} (or {"content":{...}}); the language is the
    /// file name in lower case and its modification time is the file's.
    /// </summary>
    internal class Translations
    {
        private class Language
        {
            public JObject Content;
            public DateTime Modified;
        }

        private readonly Dictionary<string, Language> _languages = new Dictionary<string, Language>();

        public Translations(string folder)
        {
            if (folder == null || !Directory.Exists(folder)) return;
            foreach (var file in Directory.GetFiles(folder, "*.json"))
            {
                var root = JObject.Parse(File.ReadAllText(file));
                var content = root.Count == 1 && root["content"] is JObject ? (JObject)root["content"] : root;
                _languages[Path.GetFileNameWithoutExtension(file).ToLowerInvariant()] = new Language { Content = content, Modified = File.GetLastWriteTimeUtc(file) };
            }
        }

        /// <summary>A modification time as the client reads it: {date, timezone, timezone_type}.</summary>
        public static object LastModified(DateTime utc)
        {
            return new { date = utc.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture), timezone_type = 3, timezone = "UTC" };
        }

        public bool Handle(Exchange x)
        {
            // /api/project/get/{key}/{version}/{lang}/meta, /api/project/get/{key}/{version}/{lang},
            // /api/project/all/{key}/{version}
            if (x.Method != "GET") return false;
            string[] p = x.Path.Split('/');
            if (p.Length == 6 && p[3] == "all")
            {
                var content = new JObject();
                foreach (var language in _languages) content[language.Key] = language.Value.Content;
                var newest = _languages.Count == 0 ? DateTime.UtcNow : _languages.Values.Max(l => l.Modified);
                x.Json(new { last_modified = LastModified(newest), content = content });
                return true;
            }
            if (p[3] != "get" || (p.Length != 7 && !(p.Length == 8 && p[7] == "meta"))) return false;
            Language found;
            if (!_languages.TryGetValue(p[6].ToLowerInvariant(), out found)) x.Fail("No translations for language " + p[6], 404);
            else if (p.Length == 8) x.Json(new { last_modified = LastModified(found.Modified) });
            else x.Json(new { content = found.Content });
            return true;
        }
    }
}
