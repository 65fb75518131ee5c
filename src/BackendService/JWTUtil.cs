/*
 * Stores, reads and decodes the user's JWT, kept in Unity PlayerPrefs under the UserToken key.
 * GetTokenData() chains the steps: it checks that a token is stored, fetches it, base64url-decodes
 * its middle segment to JSON and deserializes that into TokenData, returning null when a step
 * finds nothing.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace BackendService
{
    public sealed class JWTUtil
    {
        public const string USER_TOKEN = "UserToken";
        public static string GetTokenData(string token)
        {
            string[] split = token.Split('.');
            if (split.Length > 2)
            {
                // The payload is base64url, so '-' and '_' are mapped back to standard base64 and
                // the stripped '=' padding is restored. Example: a 6-character body gives pad
                // 4-2=2, so '==' is added; a 12-character body gives pad 4, which adds none.
                String body = split[1].Replace('-', '+').Replace('_', '/');
                int pad = 4 - body.Length % 4;
                if (pad < 4)
                {
                    body += new string('=', pad);
                }
                var base64EncodedBytes = System.Convert.FromBase64String(body);
                return Encoding.UTF8.GetString(base64EncodedBytes);
            }
            else
            {
                Console.WriteLine("Invalid token!");
            }
            return null;
        }

        public static bool IsUsterTokenAvailable()
        {
            // PlayerPrefs returns an empty string for a missing key, so an absent token and an
            // empty token both count as unavailable.
            return !string.IsNullOrEmpty(PlayerPrefs.GetString(USER_TOKEN));
        }
        public static string GetUserToken()
        {
            return PlayerPrefs.GetString(USER_TOKEN);
        }

        public static TokenData GetTokenData()
        {
            if (!IsUsterTokenAvailable())
            {
                return null;
            }

            string token = GetUserToken();
            string data = GetTokenData(token);
            if (data == null)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<TokenData>(data);
        }

        public static void SaveUserToken(string token)
        {
            PlayerPrefs.SetString(USER_TOKEN, token);
            PlayerPrefs.Save();
        }

        public static void DeleteUserToken()
        {
            PlayerPrefs.DeleteKey(USER_TOKEN);
        }
    }
}
