// Web stand-in (UnityEngine.Networking): the host map (GAME_HOST_MAP) that points the code's hosts at this machine.
using System;
using System.Collections.Generic;
using System.Net;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Rewrites a request's host and port before it is sent. The map is read from the environment
    /// variable GAME_HOST_MAP, e.g. "*.example=127.0.0.1:5123,api.foo.example=127.0.0.1:5124"
    /// (exact host names first, then "*.suffix" wildcards, the longest suffix winning), or set with
    /// Set. A mapped https address becomes http. A request whose host is neither loopback nor mapped
    /// to a loopback address is not sent.
    /// </summary>
    public static class WebHostMap
    {
        public const string EnvironmentVariable = "GAME_HOST_MAP";

        static readonly object _lock = new object();
        static Dictionary<string, string> _map;

        /// <summary>Sets the map from a text of the same form as GAME_HOST_MAP; null reads the variable again.</summary>
        public static void Set(string map)
        {
            lock (_lock)
                _map = map == null ? null : Parse(map);
        }

        static Dictionary<string, string> Current()
        {
            lock (_lock)
            {
                if (_map == null)
                    _map = Parse(Environment.GetEnvironmentVariable(EnvironmentVariable) ?? string.Empty);
                return _map;
            }
        }

        static Dictionary<string, string> Parse(string text)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0)
                    continue;
                map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
            }
            return map;
        }

        /// <summary>
        /// The address a request for <paramref name="uri"/> goes to, or null when it may not be sent.
        /// <paramref name="mapped"/> tells whether the map changed it.
        /// </summary>
        internal static Uri Resolve(Uri uri, out bool mapped)
        {
            mapped = false;
            string target = Lookup(uri.Host);
            if (target == null)
                return IsLoopback(uri.Host) ? uri : null;

            string host = target;
            int port = -1;
            int colon = target.LastIndexOf(':');
            if (colon > 0 && target.IndexOf(']') < colon && int.TryParse(target.Substring(colon + 1), out port))
                host = target.Substring(0, colon);
            else
                port = -1;
            if (!IsLoopback(host))
                return null;

            var builder = new UriBuilder(uri) { Host = host };
            if (builder.Scheme == Uri.UriSchemeHttps)
                builder.Scheme = Uri.UriSchemeHttp;
            builder.Port = port > 0 ? port : (uri.IsDefaultPort ? 80 : uri.Port);
            mapped = true;
            return builder.Uri;
        }

        static string Lookup(string host)
        {
            var map = Current();
            string target;
            if (map.TryGetValue(host, out target))
                return target;
            string best = null;
            int bestLength = -1;
            foreach (var pair in map)
            {
                if (!pair.Key.StartsWith("*.", StringComparison.Ordinal))
                    continue;
                string suffix = pair.Key.Substring(1);
                if (host.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) && host.Length > suffix.Length && suffix.Length > bestLength)
                {
                    best = pair.Value;
                    bestLength = suffix.Length;
                }
            }
            return best;
        }

        static bool IsLoopback(string host)
        {
            host = host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase))
                return true;
            IPAddress address;
            return IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address);
        }
    }
}
