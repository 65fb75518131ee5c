// Server stand-in: the game server's saves (/savegame, /savegame/values, /admin/values), kept as sent under user and key.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    internal class SaveGames
    {
        private class Save
        {
            public string Id;
            public JToken Data;
            /// <summary>The saveGame text exactly as the last POST /savegame sent it; null after a patch.</summary>
            public string Raw;
        }

        private readonly Accounts _accounts;
        private readonly Dictionary<string, Save> _saves = new Dictionary<string, Save>();

        public SaveGames(Accounts accounts)
        {
            _accounts = accounts;
        }

        private static string Slot(string userId, string key)
        {
            return userId + "\n" + key;
        }

        public void DeleteAll(string userId)
        {
            foreach (var slot in _saves.Keys.Where(k => k.StartsWith(userId + "\n")).ToList())
            {
                _saves.Remove(slot);
            }
        }

        public bool Handle(Exchange x)
        {
            if (x.Path == "/admin/values" && x.Method == "POST")
            {
                var admin = _accounts.AuthenticateAdmin(x);
                if (admin == null) return true;
                var user = _accounts.Find(x.Arg("userId"));
                if (user == null) x.Fail("Unknown user " + x.Arg("userId"));
                else Patch(x, user);
                return true;
            }
            if (x.Path == "/savegame" && x.Method != "PUT" || x.Path == "/savegame/values" && (x.Method == "GET" || x.Method == "POST"))
            {
                var account = _accounts.Authenticate(x);
                if (account == null) return true;
                switch (x.Method + " " + x.Path)
                {
                    case "POST /savegame": Store(x, account); break;
                    case "GET /savegame": Load(x, account); break;
                    case "DELETE /savegame": Delete(x, account); break;
                    case "POST /savegame/values": Patch(x, account); break;
                    case "GET /savegame/values": LoadValues(x, account); break;
                }
                return true;
            }
            return false;
        }

        private void Store(Exchange x, Account account)
        {
            var request = x.JsonBody();
            string key = Exchange.Str(request, "key");
            JToken data = request == null ? null : request["saveGame"];
            if (key == null || data == null || data.Type == JTokenType.Null)
            {
                x.Fail("key and saveGame are required", 400);
                return;
            }
            Save save;
            bool modified = true;
            if (_saves.TryGetValue(Slot(account.Id, key), out save)) modified = !JToken.DeepEquals(save.Data, data);
            else _saves[Slot(account.Id, key)] = save = new Save { Id = Guid.NewGuid().ToString("N").Substring(0, 24) };
            save.Data = data;
            save.Raw = RawMember(x.Body, "saveGame");
            x.Json(new { success = true, modifiedCount = modified ? 1 : 0, key = key });
        }

        private Save Find(Exchange x, Account account, string key)
        {
            Save save;
            if (key == null) x.Fail("key is required", 400);
            else if (!_saves.TryGetValue(Slot(account.Id, key), out save)) x.Fail("No save game for key " + key, 404);
            else return save;
            return null;
        }

        private void Load(Exchange x, Account account)
        {
            string key = x.Arg("key");
            var save = Find(x, account, key);
            if (save != null) x.Json(new { success = true, id = save.Id, saveGame = save.Raw != null ? new JRaw(save.Raw) : save.Data, key = key });
        }

        private void Delete(Exchange x, Account account)
        {
            string key = x.Arg("key");
            if (key == null)
            {
                x.Fail("key is required", 400);
                return;
            }
            Save save;
            bool found = _saves.TryGetValue(Slot(account.Id, key), out save);
            _saves.Remove(Slot(account.Id, key));
            x.Json(new { success = true, id = found ? save.Id : null, deletedEntries = found ? 1 : 0, key = key });
        }

        /// <summary>
        /// Applies the RFC 6902 operations to the document {"key":K,"saveGame":S} (paths under
        /// /saveGame); a key with no save yet starts from a null saveGame.
        /// </summary>
        private void Patch(Exchange x, Account account)
        {
            var request = x.JsonBody();
            string key = Exchange.Str(request, "key");
            var operations = request == null ? null : request["patchJson"] as JArray;
            if (key == null || operations == null)
            {
                x.Fail("key and patchJson are required", 400);
                return;
            }
            Save save;
            _saves.TryGetValue(Slot(account.Id, key), out save);
            var document = new JObject { ["key"] = key, ["saveGame"] = save == null ? JValue.CreateNull() : save.Data.DeepClone() };
            JToken patched;
            try
            {
                patched = JsonPatch.Apply(document, operations);
            }
            catch (FormatException e)
            {
                x.Fail("Patch failed: " + e.Message);
                return;
            }
            var data = patched is JObject ? patched["saveGame"] : null;
            if (data == null || data.Type == JTokenType.Null) _saves.Remove(Slot(account.Id, key));
            else
            {
                if (save == null) _saves[Slot(account.Id, key)] = save = new Save { Id = Guid.NewGuid().ToString("N").Substring(0, 24) };
                save.Data = data;
                save.Raw = null;
            }
            x.Json(new { success = true, updatedValues = operations.Count });
        }

        /// <summary>The text of a member of the top-level JSON object, as written; null when it has none.</summary>
        private static string RawMember(string json, string name)
        {
            int i = json.IndexOf('{') + 1;
            while (i > 0 && i < json.Length)
            {
                int keyStart = json.IndexOf('"', i);
                if (keyStart < 0) return null;
                int keyEnd = SkipValue(json, keyStart);
                string key = JToken.Parse(json.Substring(keyStart, keyEnd - keyStart)).ToString();
                int start = json.IndexOf(':', keyEnd) + 1;
                int end = SkipValue(json, start);
                if (key == name) return json.Substring(start, end - start).Trim();
                i = json.IndexOf(',', end) + 1;
            }
            return null;
        }

        /// <summary>The index just past the JSON value that starts at or after i.</summary>
        private static int SkipValue(string json, int i)
        {
            int depth = 0;
            bool inString = false;
            for (; i < json.Length; i++)
            {
                char c = json[i];
                if (inString)
                {
                    if (c == '\\') i++;
                    else if (c == '"')
                    {
                        inString = false;
                        if (depth == 0) return i + 1;
                    }
                }
                else if (c == '"') inString = true;
                else if (c == '{' || c == '[') depth++;
                else if (c == '}' || c == ']')
                {
                    if (depth == 0) return i;
                    if (--depth == 0) return i + 1;
                }
                else if (c == ',' && depth == 0) return i;
            }
            return i;
        }

        /// <summary>Values of the save read by name (a dotted name reads a nested value); names the save lacks are left out.</summary>
        private void LoadValues(Exchange x, Account account)
        {
            string key = x.Arg("key");
            var save = Find(x, account, key);
            if (save == null) return;
            var entries = new JObject();
            foreach (var name in (x.Arg("values") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JToken value = save.Data;
                foreach (var part in name.Split('.'))
                {
                    value = value is JObject ? value[part] : null;
                }
                if (value != null) entries[name] = value.DeepClone();
            }
            x.Json(new { success = true, entries = entries });
        }
    }
}
