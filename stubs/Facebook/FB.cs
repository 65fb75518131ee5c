// Facebook stand-in (Facebook.Unity): init, login of a local user, and Graph calls answered from that user.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions.ToList();
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    sealed class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    /// <summary>
    /// Init succeeds at once; a login signs in the local user with the permissions asked for;
    /// FB.API answers "me" (or the user's id) with the fields asked for that the local user has,
    /// and fails without a login.
    /// </summary>
    public static class FB
    {
        const string UserId = "100000000000001";

        static readonly Dictionary<string, object> LocalUser = new Dictionary<string, object>
        {
            { "id", UserId },
            { "name", "Local Player" },
            { "first_name", "Local" },
            { "last_name", "Player" },
            { "email", "local.player@localhost" },
            { "gender", "" },
            { "locale", "en_US" }
        };

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>
        /// Init marks the SDK ready and calls back before returning, ignoring onHideUnity and
        /// authResponse, unlike the real SDK, which initializes the native platform first.
        /// </summary>
        public static void Init(InitDelegate initDelegate = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (initDelegate != null)
                initDelegate();
        }

        /// <summary>
        /// Does nothing in this stub, unlike the real SDK, which logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// Every login succeeds at once with a generated token granting all permissions asked for,
        /// unlike the real SDK, where the user sees a dialog and may cancel or decline.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var token = new AccessToken("local-fb-token-" + Guid.NewGuid().ToString("N"), UserId, permissions ?? new[] { "public_profile" });
            AccessToken.CurrentAccessToken = token;
            var dictionary = new Dictionary<string, object> { { "user_id", token.UserId }, { "access_token", token.TokenString } };
            if (callback != null)
                callback(new Result { ResultDictionary = dictionary, RawResult = JsonConvert.SerializeObject(dictionary), AccessToken = token });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Only GET of the current user is answered, from the fixed local profile; the real SDK
        /// sends any Graph request over the network.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result { ResultDictionary = new Dictionary<string, object>() };
            string path = query.Split('?')[0].Trim('/');
            if (!IsLoggedIn)
                result.Error = "An active access token must be used to query information about the current user.";
            else if (method != HttpMethod.GET || (path != "me" && path != UserId))
                result.Error = "Unsupported request: " + method + " " + path;
            else
            {
                var fields = FieldsOf(query);
                foreach (var field in LocalUser)
                    if ((fields == null ? field.Key == "id" || field.Key == "name" : fields.Contains(field.Key))
                        && (field.Key != "email" || AccessToken.CurrentAccessToken.Permissions.Contains("email")))
                        result.ResultDictionary[field.Key] = field.Value;
            }
            result.RawResult = result.Error == null
                ? JsonConvert.SerializeObject(result.ResultDictionary)
                : JsonConvert.SerializeObject(new { error = new { message = result.Error } });
            if (callback != null)
                callback(result);
        }

        static HashSet<string> FieldsOf(string query)
        {
            int question = query.IndexOf('?');
            if (question < 0)
                return null;
            foreach (var pair in query.Substring(question + 1).Split('&'))
                if (pair.StartsWith("fields=", StringComparison.Ordinal))
                    return new HashSet<string>(pair.Substring(7).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0));
            return null;
        }
    }
}
