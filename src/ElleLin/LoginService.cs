using System;
using ElleLin.Backend;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Switches to another backend account by user id and PIN. Valid credentials are stored for
    /// the next start and the app restarts to come up as that user; wrong ones show the failed
    /// popup.
    /// </summary>
    public class LoginService : MonoBehaviour
    {
        private AuthenticationService _authenticationService;
        private BackendUserService _backendUserService;
        private LoginServiceFailedPopup.Factory _failedPopupFactory;
        private LoginServiceRestartPopup.Factory _restartPopupFactory;
        private RestartService _restartService;

        [Inject]
        public void Construct(AuthenticationService authenticationService, BackendUserService backendUserService,
            LoginServiceFailedPopup.Factory failedPopupFactory, LoginServiceRestartPopup.Factory restartPopupFactory,
            RestartService restartService)
        {
            _authenticationService = authenticationService;
            _backendUserService = backendUserService;
            _failedPopupFactory = failedPopupFactory;
            _restartPopupFactory = restartPopupFactory;
            _restartService = restartService;
        }

        /// <summary>
        /// Checks the credentials with the server. On success the restart popup asks to restart as
        /// that user, and onSuccess runs just before the restart. Cancelling either popup runs
        /// onUserCanceled.
        /// </summary>
        public void AttemptLogin(string userId, string pin, Action onSuccess, Action onUserCanceled)
        {
            int pinInt;
            if (string.IsNullOrEmpty(userId) || !Int32.TryParse(pin, out pinInt))
            {
                showFailedPopup(onUserCanceled);
                return;
            }

            _authenticationService.IsUserValid(userId, pinInt,
                response => showRestartPopup(userId, pinInt, response.token, onSuccess, onUserCanceled),
                () => showFailedPopup(onUserCanceled));
        }

        /// <summary>
        /// Only the stored credentials change before the restart: the current user, and the save
        /// written while the app shuts down, stay with the old account.
        /// </summary>
        private void showRestartPopup(string userId, int pin, string token, Action onSuccess, Action onUserCanceled)
        {
            Action onRestart = () =>
            {
                _backendUserService.StoreUserCredentials(userId, pin, token);
                onSuccess?.Invoke();
                _restartService.RestartApp();
            };

            var popup = _restartPopupFactory.Create(new LoginServiceRestartPopup.ConstructionData(onRestart, onUserCanceled));
            popup.StartInAnimation();
        }

        private void showFailedPopup(Action onUserCanceled)
        {
            var popup = _failedPopupFactory.Create(new LoginServiceFailedPopup.ConstructionData(onUserCanceled));
            popup.StartInAnimation();
        }
    }
}
