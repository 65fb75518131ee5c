/*
 * Resolves a mismatch between the backend user on this device and the one stored in the signed-in
 * social account. Property changes on SocialUser and BackendUser rerun checkDifference. Once a
 * stored user has been loaded and its UserId differs from the local one, a popup offers to switch.
 * Accepting logs in with the stored id and pin, then either restarts the app with the new
 * credentials in PlayerPrefs or writes them into the local user. Declining drops the stored user
 * and requests that the local one be saved over it.
 */
using System;
using DG.Tweening;
using CalraNex;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;
using BackendUser = ElleLin.Backend.BackendUser;

namespace ElleLin
{

    public class SocialBackendUserDifferenceHandler : IInitializable, IDisposable
    {
        private SocialUser _socialUser;
        private BackendUser _backendUser;
        private SocialSaveAccountChangeUserPopup.Factory _popupFactory;
        private PopupHandler _popupHandler;
        private Backend.AuthenticationService _authenticationService;
        private Backend.RemoteSaveLoadService _remoteSaveLoadService;
        private Backend.BackendUserService _backendUserService;
        private RestartService _restartService;
        
        /// <summary>
        /// The popup currently shown, or null after submit or cancel; it keeps repeated checks from
        /// stacking popups.
        /// </summary>
        private SocialSaveAccountChangeUserPopup _currentPopup;

        [Inject]
        private void Construct(SocialUser socialUser, BackendUser backendUser, SocialSaveAccountChangeUserPopup.Factory popupFactory, PopupHandler popupHandler,
            Backend.AuthenticationService authenticationService, Backend.RemoteSaveLoadService remoteSaveLoadService, Backend.BackendUserService backendUserService,
            RestartService restartService)
        {
            _socialUser = socialUser;
            _backendUser = backendUser;
            _popupFactory = popupFactory;
            _popupHandler = popupHandler;
            _authenticationService = authenticationService;
            _remoteSaveLoadService = remoteSaveLoadService;
            _backendUserService = backendUserService;
            _restartService = restartService;
        }
    
        public void Initialize()
        {
            // Checks once for state already present at start, then follows changes.
            checkDifference();
            _socialUser.PropertyChanged += onPropertyChanged;
            _backendUser.PropertyChanged += onPropertyChanged;
        }

        public void Dispose()
        {
            _socialUser.PropertyChanged -= onPropertyChanged;
            _backendUser.PropertyChanged -= onPropertyChanged;
        }

        /// <summary>
        /// An empty id, an empty pin or a pin that is not a 32-bit integer is rejected before the
        /// service is called, so neither callback runs. For example, "0042" parses to 42, while
        /// "12a" is rejected.
        /// </summary>
        public void AttemptSocialLogin(string userId, string pin, Action<BackendService.LoginResponse> onLoginSucceeded, Action onLoginCanceled)
        {
            int pinInt = 0;
            if (userId == String.Empty || pin == String.Empty || !Int32.TryParse(pin, out pinInt))
            {
                Debug.LogError("Wrong credentials of the social backend user");
                return;
            }
            
            // When the service reports wrong credentials, only a log line is written.
            Action onWrongCredentials = () =>
            {
                Debug.LogError("Wrong credentials of the social backend user");
            };
            
            _authenticationService.IsUserValid(userId, pinInt, onLoginSucceeded, onWrongCredentials);
        }
        
        /// <summary>
        /// Needs a signed-in user, an initialized local backend user, and a finished check that
        /// found a stored user. If any piece is missing it returns, and a later property change
        /// retries. Equal UserIds mean there is no conflict, so the difference is marked handled.
        /// </summary>
        private void checkDifference()
        {
            if(!_socialUser.SignedIn)
                return;
            if(_socialUser.BackendUserDifferenceHandled)
                return;
            if(!_backendUser.IsInitialized)
                return;
            
            if(_socialUser.SocialBackendUser == null)
                return;
            if(!_socialUser.SocialBackendUserChecked)
                return;
            
            if (_backendUser.UserId == _socialUser.SocialBackendUser.UserId)
            {
                _socialUser.BackendUserDifferenceHandled = true;
                return;
            }
            
            // A popup whose object has not been destroyed blocks a second one; a destroyed Unity
            // object compares equal to null.
            if (_currentPopup != null && _currentPopup.gameObject != null)
                return;
            
            createPopup();

        }

        /// <summary>
        /// The factory instantiates the popup from the prefab bound in the installer; the popup
        /// reports back through onSubmit or onCancel.
        /// </summary>
        private void createPopup()
        {
            var data = new SocialSaveAccountChangeUserPopup.ConstructionData(onSubmit, onCancel);
            var popup = _popupFactory.Create(data);
            _currentPopup = popup;
            popup.StartInAnimation();
        }

        /// <summary>
        /// The stored pin is turned into text for AttemptSocialLogin, which parses it back. The int
        /// value is kept for the success handler.
        /// </summary>
        private void onSubmit()
        {
            var id = _socialUser.SocialBackendUser.UserId;
            var pin = _socialUser.SocialBackendUser.CurrentPin.Value;
            var pinString = pin.ToString();

            AttemptSocialLogin(id, pinString, (response) => onSuccessfulLogin(response, id, pin), null);
        }

        /// <summary>
        /// If the remote save has already loaded, the credentials go to PlayerPrefs and the app
        /// restarts. Otherwise they are written into the local backend user and the difference is
        /// marked handled.
        /// </summary>
        private void onSuccessfulLogin(BackendService.LoginResponse response, string id, int pin)
        {
            if (_remoteSaveLoadService.IsLoaded)
            {
                PlayerPrefs.SetString("LOGINSERVICE_USER_ID", id);
                PlayerPrefs.SetInt("LOGINSERVICE_USER_PIN", pin);
                PlayerPrefs.SetString("LOGINSERVICE_USER_TOKEN", response.token);
                // Flushes PlayerPrefs to disk before RestartApp, so the new credentials survive
                // the restart.
                PlayerPrefs.Save();
                _currentPopup = null;
                Restart();
            }
            else
            {
                _backendUserService.SaveUserCredentials(_backendUser, id, pin, String.Empty);
                _socialUser.BackendUserDifferenceHandled = true;
            }
        }

        /// <summary>
        /// Declining keeps the local user. The stored one is dropped and SaveBackendUser is set to
        /// true, which makes the saver overwrite the social save with the local user.
        /// </summary>
        private void onCancel()
        {
            _socialUser.SocialBackendUser = null;
            _socialUser.SaveBackendUser = true;
            _socialUser.BackendUserDifferenceHandled = true;
            _currentPopup = null;
        }

        private void Restart()
        {
            _restartService.RestartApp();
        }

        /// <summary>
        /// SignedIn is not in this list. Sign-in changes still arrive through
        /// SocialBackendUserChecked and BackendUserDifferenceHandled, which SocialSignInHandler
        /// resets whenever SignedIn changes.
        /// </summary>
        private void onPropertyChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(SocialUser.BackendUserDifferenceHandled) 
                || args.PropertyName == nameof(SocialUser.SocialBackendUser)
                || args.PropertyName == nameof(BackendUser.UserId)
                || args.PropertyName == nameof(BackendUser.CurrentPin)
                || args.PropertyName == nameof(SocialUser.SocialBackendUserChecked))
            {
                checkDifference();
            }
        }
    }
}
