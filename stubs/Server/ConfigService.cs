// Server stand-in: the config service (/api/project/...): versions, meta, config by version, and the import the config tool posts; and the older config backend (/config/setConfig, /config/getConfig).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>
    /// Holds configs by version ("a.b.c") and name, as the plain JSON text they were given; the
    /// client reads them as they are. The starter's config file is the first active version.
    /// </summary>
    internal class ConfigService
    {
        private class ConfigVersion
        {
            public int Id;
            public string Version;
            public bool Active = true;
            public DateTime Modified;
            public string Hash;
            public Dictionary<string, string> Configs = new Dictionary<string, string>();
        }

        private readonly List<ConfigVersion> _versions = new List<ConfigVersion>();
        /// <summary>The older backend's configs by their integer version.</summary>
        private readonly SortedDictionary<int, string> _pushed = new SortedDictionary<int, string>();

        public ConfigService(string configFile)
        {
            if (configFile == null || !File.Exists(configFile)) return;
            string data = File.ReadAllText(configFile);
            var version = JObject.Parse(data)["configVersion"] as JObject;
            string number = version == null ? "0.0.0"
                : string.Format("{0}.{1}.{2}", (int?)version["major"] ?? 0, (int?)version["minor"] ?? 0, (int?)version["increment"] ?? 0);
            Store(number, "Config", data);
        }

        private void Store(string number, string name, string data)
        {
            var version = _versions.FirstOrDefault(v => v.Version == number);
            if (version == null)
            {
                version = new ConfigVersion { Id = _versions.Count + 1, Version = number };
                _versions.Add(version);
            }
            version.Configs[name] = data;
            version.Modified = DateTime.UtcNow;
            using (var md5 = MD5.Create())
            {
                version.Hash = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        private static bool IsVersion(string text)
        {
            int part;
            var parts = (text ?? string.Empty).Split('.');
            return parts.Length == 3 && parts.All(p => int.TryParse(p, out part) && part >= 0);
        }

        private static object Meta(ConfigVersion v, string number)
        {
            var parts = number.Split('.').Select(int.Parse).ToArray();
            return new
            {
                id = v == null ? null : v.Id.ToString(),
                version = number,
                active = v != null && v.Active,
                last_config_modification = v == null ? null : Translations.LastModified(v.Modified),
                last_config_modified_hash = v == null ? null : v.Hash,
                major_version = parts[0],
                minor_version = parts[1],
                patch_version = parts[2]
            };
        }

        public bool Handle(Exchange x)
        {
            // /api/project/{key}/versions, /api/project/get/{key}/config/{version}/meta,
            // /api/project/{key}/config/{name}/{version}, /api/project/config/import/json
            string[] p = x.Path.Split('/');
            if (x.Method == "POST" && x.Path == "/api/project/config/import/json")
            {
                Import(x);
                return true;
            }
            if (x.Method != "GET") return false;
            if (p.Length == 5 && p[4] == "versions")
            {
                x.Json(_versions.Select(v => Meta(v, v.Version)).ToArray());
                return true;
            }
            if (p.Length == 8 && p[3] == "get" && p[5] == "config" && p[7] == "meta")
            {
                // A version this service does not hold is answered as inactive.
                if (!IsVersion(p[6])) x.Fail("Bad version " + p[6], 400);
                else x.Json(Meta(_versions.FirstOrDefault(v => v.Version == p[6]), p[6]));
                return true;
            }
            if (p.Length == 7 && p[4] == "config")
            {
                var version = _versions.FirstOrDefault(v => v.Version == p[6]);
                string data = null;
                if (version == null || !version.Configs.TryGetValue(p[5], out data)) x.Fail("No config " + p[5] + " in version " + p[6], 404);
                else x.Text(data, "application/json");
                return true;
            }
            return false;
        }

        /// <summary>The form the config tool posts: configName, data (the config JSON), versionNumber "a.b.c".</summary>
        private void Import(Exchange x)
        {
            var form = x.Form();
            string name, data, number;
            form.TryGetValue("configName", out name);
            form.TryGetValue("data", out data);
            form.TryGetValue("versionNumber", out number);
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(data) || !IsVersion(number))
            {
                x.Fail("configName, data and versionNumber (a.b.c) are required", 400);
                return;
            }
            try
            {
                JToken.Parse(data);
            }
            catch (Exception)
            {
                x.Fail("data is not JSON", 400);
                return;
            }
            Store(number, name, data);
            x.Json(new { success = true, version = number });
        }

        /// <summary>
        /// The older config backend, JSON bodies: setConfig {version, data} stores data as that
        /// version; getConfig {userId, force} answers {config} with the highest version stored.
        /// </summary>
        public bool HandleBackend(Exchange x)
        {
            if (x.Method != "POST") return false;
            var body = x.JsonBody();
            if (x.Path == "/config/setConfig")
            {
                int? version = Exchange.Int(body, "version");
                string data = Exchange.Str(body, "data");
                if (version == null || string.IsNullOrEmpty(data))
                {
                    x.Fail("version and data are required");
                    return true;
                }
                try
                {
                    JToken.Parse(data);
                }
                catch (Exception)
                {
                    x.Fail("data is not JSON");
                    return true;
                }
                _pushed[version.Value] = data;
                x.Json(new { success = true });
                return true;
            }
            if (_pushed.Count == 0) x.Fail("No config");
            else x.Json(new { success = true, config = _pushed.Last().Value });
            return true;
        }
    }
}
