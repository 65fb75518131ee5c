// Google Sign-In stand-in (namespace Google): signs in a local user; the tasks are already finished when returned.
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool UseGameSignIn;
        public bool RequestEmail;
        public bool RequestIdToken;
        public bool RequestProfile;
    }

    public class GoogleSignInUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
        public string GivenName { get; internal set; }
        public string FamilyName { get; internal set; }
        public string Email { get; internal set; }
        public string IdToken { get; internal set; }
        public Uri ImageUrl { get; internal set; }
    }

    /// <summary>
    /// SignIn signs in the local user (with an id token when the configuration asks for one);
    /// SignInSilently succeeds only after a SignIn and before SignOut/Disconnect, and otherwise
    /// fails with Status.SignInRequired.
    /// </summary>
    public class GoogleSignIn
    {
        static GoogleSignIn _defaultInstance;

        GoogleSignInUser _user;

        public enum Status
        {
            Success = 0,
            SignInRequired = 4,
            NetworkError = 7,
            Error = 13,
            Canceled = 16,
            DeveloperError = 10
        }

        public class SignInException : Exception
        {
            public SignInException(Status status, string message) : base(message)
            {
                Status = status;
            }

            public Status Status { get; private set; }
        }

        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance
        {
            get
            {
                if (_defaultInstance == null)
                    _defaultInstance = new GoogleSignIn();
                return _defaultInstance;
            }
        }

        /// <summary>
        /// Succeeds at once every time, with the same fixed user. The Google Sign-In SignIn shows
        /// an account picker and can fail or be canceled with a SignInException.
        /// </summary>
        public Task<GoogleSignInUser> SignIn()
        {
            var configuration = Configuration ?? new GoogleSignInConfiguration();
            _user = new GoogleSignInUser
            {
                UserId = "100000000000000000001",
                DisplayName = "Local Player",
                GivenName = "Local",
                FamilyName = "Player",
                Email = configuration.RequestEmail ? "local.player@localhost" : null,
                IdToken = configuration.RequestIdToken ? "local-google-id-token-" + Guid.NewGuid().ToString("N") : null,
                ImageUrl = new Uri("http://localhost/local-player.png")
            };
            return Task.FromResult(_user);
        }

        public Task<GoogleSignInUser> SignInSilently()
        {
            if (_user != null)
                return Task.FromResult(_user);
            var source = new TaskCompletionSource<GoogleSignInUser>();
            source.SetException(new SignInException(Status.SignInRequired, "Sign in required"));
            return source.Task;
        }

        public void SignOut()
        {
            _user = null;
        }

        /// <summary>
        /// Only forgets the local user, the same as SignOut. The Google Sign-In Disconnect also
        /// revokes the access the app was granted.
        /// </summary>
        public void Disconnect()
        {
            _user = null;
        }
    }
}
