using UnityEngine;
using System;
using BackendService;
using Zenject;

namespace ElleLin.Backend
{

    /// <summary>
    /// MonoBehaviour bridge from injected dependencies to a lazily created AuthService, as
    /// SaveGameAdapter is for the SaveGameService.
    /// </summary>
    public class AuthAdapter : MonoBehaviour
    {

        #region Data Members

        private ISerializer _serializer;
        private BackendService.RequestHandler _requestHandler;

        private AuthService _service;

        #endregion

        [Inject]
        public void Construct(ISerializer serializer, BackendService.RequestHandler requestHandler)
        {
            _serializer = serializer;
            _requestHandler = requestHandler;
        }

        #region Properties

        /// <summary>
        /// Built on first use; returns null while either dependency is missing, and the callers
        /// below then fail on that null.
        /// </summary>
        private AuthService Service
        {
            get
            {
                if (_service == null)
                {
                    if (_serializer == null)
                    {
                        Debug.LogError("Couldn't find serializer.");
                        return null;
                    }

                    if (_requestHandler == null)
                    {
                        Debug.LogError("Couldn't find requesthandler.");
                        return null;
                    }

                    _service = new AuthService(_requestHandler, _serializer);
                }

                return _service;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new account; on success its token is stored and the response carries the PIN.
        /// </summary>
        public void CreateAccount(
            string locale,
            Action<CreateAccountResponse> callback,
            Action<BackendService.RequestHandler.RequestError> errorCallback)
        {
            Service.CreataAccount(locale, callback, errorCallback);
        }

        /// <summary>
        /// Signs in with the request's id and PIN; on success the token is stored.
        /// </summary>
        public void LoginUser(
            LoginRequest login,
            Action<LoginResponse> callback,
            Action<BackendService.RequestHandler.RequestError> errorCallback)
        {
            Service.LoginUser(login, callback, errorCallback);
        }

        /// <summary>
        /// Checks the request's id and PIN without storing the token.
        /// </summary>
        public void IsUserValid(
            LoginRequest login,
            Action<LoginResponse> callback,
            Action<BackendService.RequestHandler.RequestError> errorCallback)
        {
            Service.IsUserValid(login, callback, errorCallback);
        }

        #endregion

    }

}
