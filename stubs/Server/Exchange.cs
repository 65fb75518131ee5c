// Server stand-in: one HTTP request to the game's servers and the answer computed for it.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>A request as the services read it, and the answer they set.</summary>
    public class Exchange
    {
        public string Method;
        public string Path;
        /// <summary>The host the client meant: X-Original-Host when the web stand-in sent it, else the Host header.</summary>
        public string Host;
        public Dictionary<string, string> Query;
        public Dictionary<string, string> Headers;
        public string Body;

        public int Status = 200;
        public string ContentType = "application/json";
        public string Answer = string.Empty;

        public Exchange(string method, string rawUrl, Dictionary<string, string> headers, string body)
        {
            Method = method.ToUpperInvariant();
            Headers = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            Body = body ?? string.Empty;
            int q = rawUrl.IndexOf('?');
            Path = Uri.UnescapeDataString(q < 0 ? rawUrl : rawUrl.Substring(0, q));
            if (Path.Length > 1 && Path.EndsWith("/")) Path = Path.TrimEnd('/');
            Query = ParsePairs(q < 0 ? string.Empty : rawUrl.Substring(q + 1));
            string host;
            if (!Headers.TryGetValue("X-Original-Host", out host) && !Headers.TryGetValue("Host", out host)) host = string.Empty;
            int colon = host.IndexOf(':');
            Host = (colon < 0 ? host : host.Substring(0, colon)).ToLowerInvariant();
        }

        /// <summary>Pairs of a query string or a form-urlencoded body; '+' is a space.</summary>
        public static Dictionary<string, string> ParsePairs(string text)
        {
            var pairs = new Dictionary<string, string>();
            foreach (var part in text.Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string name = Decode(eq < 0 ? part : part.Substring(0, eq));
                pairs[name] = eq < 0 ? string.Empty : Decode(part.Substring(eq + 1));
            }
            return pairs;
        }

        private static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        public string Arg(string name)
        {
            string value;
            return Query.TryGetValue(name, out value) ? value : null;
        }

        public Dictionary<string, string> Form()
        {
            return ParsePairs(Body);
        }

        /// <summary>The JSON object of the body, or null when the body is none (the client sends "POST"/"PUT" then).</summary>
        public JObject JsonBody()
        {
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(Body)) { DateParseHandling = DateParseHandling.None })
                {
                    return JToken.ReadFrom(reader) as JObject;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public string BearerToken()
        {
            string value;
            if (!Headers.TryGetValue("Authorization", out value)) return null;
            return value.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? value.Substring(7).Trim() : null;
        }

        public void Json(object answer, int status = 200)
        {
            Status = status;
            ContentType = "application/json";
            Answer = JsonConvert.SerializeObject(answer, Formatting.None);
        }

        /// <summary>The error shape the game client reads: {"success":false,"error":"..."}, compact.</summary>
        public void Fail(string error, int status = 200)
        {
            Json(new { success = false, error = error }, status);
        }

        public void Text(string text, string contentType)
        {
            Status = 200;
            ContentType = contentType;
            Answer = text;
        }

        public static string Str(JObject o, string name)
        {
            var t = o == null ? null : o[name];
            if (t == null || t.Type == JTokenType.Null) return null;
            return t.Type == JTokenType.Object || t.Type == JTokenType.Array ? t.ToString(Formatting.None) : (string)t;
        }

        public static int? Int(JObject o, string name)
        {
            int value;
            string s = Str(o, name);
            return s != null && int.TryParse(s, out value) ? value : (int?)null;
        }
    }
}
