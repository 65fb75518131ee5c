// Server stand-in: the game server's sign-in tokens, three-part JWTs signed with HMAC-SHA256.
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    /// <summary>Makes and checks tokens with a flat payload; the secret is new for each server.</summary>
    internal class Jwt
    {
        private readonly byte[] _secret = new byte[32];

        public Jwt()
        {
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(_secret);
            }
        }

        public string Make(JObject payload)
        {
            string head = Encode(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string body = Encode(Encoding.UTF8.GetBytes(payload.ToString(Formatting.None)));
            return head + "." + body + "." + Sign(head + "." + body);
        }

        /// <summary>The payload of a well-signed, unexpired token; null otherwise.</summary>
        public JObject Read(string token, long now)
        {
            if (token == null) return null;
            string[] parts = token.Split('.');
            if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2]) return null;
            try
            {
                var payload = JObject.Parse(Encoding.UTF8.GetString(Decode(parts[1])));
                var exp = payload["exp"];
                return exp != null && (long)exp > now ? payload : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string Sign(string text)
        {
            using (var hmac = new HMACSHA256(_secret))
            {
                return Encode(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        private static string Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        private static byte[] Decode(string text)
        {
            string s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }
    }
}
