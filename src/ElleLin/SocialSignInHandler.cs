/*
 * Drives sign-in at startup and resets the per-session social flags whenever the sign-in state
 * changes. Initialize sets up the social service, then either signs in when SignInOnStart is set
 * or marks the user signed out. Both paths subscribe to SignedIn changes and run checkSignIn,
 * which primes the flags that the saver and the difference handler wait on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace ElleLin
{
    public class SocialSignInHandler: IInitializable, System.IDisposable
    {
        public const string CONNECT_ON_START_PLAYERPREF_KEY = "SocialConnectOnStart";
    
        private SocialUser _socialUser;
        private SocialService _socialService;

        [Inject]
        private void Construct(SocialUser socialUser, SocialService socialService)
        {
            _socialUser = socialUser;
            _socialService = socialService;
        }
    
        public void Initialize()
        {
            _socialService.Init();
            Debug.LogError($"SOCIAL - SocialSignInHandler Init | SignInOnStart {_socialUser.SignInOnStart}");
            if (_socialUser.SignInOnStart)
            {
                // The subscription is made in onSignedIn, after SignIn has already set SignedIn,
                // so that change does not trigger checkSignIn a second time.
                _socialService.SignIn(_socialUser, onSignedIn);
            }
            else
            {
                _socialUser.SignedIn = false;
                _socialUser.PropertyChanged += onSocialUserChanged;
                checkSignIn();
            }
        }

        public void Dispose()
        {
            _socialUser.PropertyChanged -= onSocialUserChanged;
        }

        private void onSignedIn(bool success)
        {
            _socialUser.PropertyChanged += onSocialUserChanged;
            checkSignIn();
        }

        /// <summary>
        /// Clears any earlier result. When signed out, the checked and handled flags both become
        /// true, so the saver and the difference handler stay idle. When signed in, both become
        /// false, so they start fresh; SocialBackendUserChecked turning false then triggers the
        /// saver's check.
        /// </summary>
        private void checkSignIn()
        {
            Debug.LogError($"SOCIAL - Checking Sign in | SocialSignInHandler");

            _socialUser.SaveBackendUser = false;
            _socialUser.SocialBackendUser = null;
            _socialUser.SocialBackendUserChecked = !_socialUser.SignedIn;
            _socialUser.BackendUserDifferenceHandled = !_socialUser.SignedIn;
        }


        void onSocialUserChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(SocialUser.SignedIn))
            {
                checkSignIn();
            }
        }
    }
}
