/*
 * Front for account calls that keeps the signed-in user's token in JWTUtil. Login, account
 * creation and token refresh wrap the caller's callback, so a successful response's token is saved
 * before the caller runs, and Logout deletes it. The user id is read by decoding the stored
 * token's data locally, without a request. A response held in the profile field is handed back
 * instead of asking the server; login, account creation and logout clear that field. Social
 * sign-in goes through the LoginManager created here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BackendService
{
    public class AuthService
    {



        private AuthBackend backend;

        private LoginManager loginManager;

        /// <summary>
        /// Nulled by login, account creation and logout; while null, GetProfile asks the server.
        /// </summary>
        private GetProfileResponse profile;

        private ISerializer serializer;

        public AuthService(RequestHandler requestHandler, ISerializer serializer)
        {
            this.backend = new AuthBackend(requestHandler, serializer);
            this.loginManager = new LoginManager();
            this.serializer = serializer;
        }

        public bool IsBrirefenTokenAvailable()
        {
            return JWTUtil.IsUsterTokenAvailable();
        }

        public string GetUserToken()
        {
            return JWTUtil.GetUserToken();
        }
        /// <summary>
        /// Gibt die user id zurück.
        /// Der Json string wird danach in ein Dictionary deserialisiert und der Wert vom Key userId zurück gegeben.
        /// </summary>
        public string GetUserId()
        {
            // Null comes back both when no token is stored and when JWTUtil yields no data for it.
            if (IsBrirefenTokenAvailable() == false)
                return null;

            string brirefenJSONToken = GetUserToken();
            string userData = JWTUtil.GetTokenData(brirefenJSONToken);

            if (userData == null)
                return null;

            Dictionary<string, string> tokenMap = serializer.Deserialize<Dictionary<string, string>>(userData);
            // If the token's data has no userId key, the Dictionary indexer throws
            // KeyNotFoundException rather than returning null.
            string userId = tokenMap["userId"];

            return userId;
        }

        public TokenData GetTokenData()
        {
            return JWTUtil.GetTokenData();
        }

        internal void GetPin(System.Action<GetPinResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            backend.GetPin(callback, errorCallback);
        }

        /// <summary>
        /// The GetProfile request returns information about the user.
        /// </summary>
        public void GetProfile(System.Action<GetProfileResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            // The held response goes to the callback at once, with no request, and errorCallback
            // is not used on this path.
            if (profile != null)
            {
                callback(profile);
            }
            else
            {
                backend.GetProfile(callback, errorCallback);
            }
        }

        public LoginManager GetLoginManager()
        {
            return loginManager;
        }

        public void CreataAccount(string locale, System.Action<CreateAccountResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            // The token is saved before the caller's callback, so code in that callback, such as
            // GetUserId, already sees the new account's token. A response without success leaves
            // the stored token as it was.
            System.Action<CreateAccountResponse> cb = (CreateAccountResponse response) =>
            {
                if (response.success)
                {
                    SaveUserToken(response.token);
                }

                callback(response);
            };
            backend.CreateAccount(locale, cb, errorCallback);
            // The profile is cleared right after the request is sent, not when the response
            // arrives.
            this.profile = null;
        }

        public void UpdateProfile(UpdateProfileRequest updateProfile, System.Action<GetProfileResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            backend.UpdateProfile(updateProfile, callback, errorCallback);
        }

        /// <summary>
        /// Sends the same login request as LoginUser but neither saves a returned token nor clears
        /// the profile.
        /// </summary>
        public void IsUserValid(LoginRequest login, System.Action<LoginResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            backend.Login(login, callback, errorCallback);
        }

        public void UpdateSocialData(UpdateSocialDataRequest updateSocialData, System.Action<BaseResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            backend.UpdateSocialData(updateSocialData, callback, errorCallback);
        }


        /// <summary>
        /// Hole Login Token vom Server.
        /// Bei Erfolg wird der Token lokal gespeichert.
        /// </summary>
        public void LoginUser(LoginRequest login, System.Action<LoginResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            System.Action<LoginResponse> cb = (LoginResponse response) =>
            {
                if (response.success)
                {
                    SaveUserToken(response.token);                

                }

                callback(response);
            };
            backend.Login(login, cb, errorCallback);
            this.profile = null;
        }

        /// <summary>
        /// Requests a new valid user token and saves it on success.
        /// </summary>
        public void RefreshToken(System.Action<RefreshTokenResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            // Failures go only to errorCallback and leave the current token in place.
            System.Action<RefreshTokenResponse> cb = (RefreshTokenResponse response) =>
            {
                if (response.success)
                {
                    SaveUserToken(response.token);
                }

                callback(response);
            };
            backend.RefreshToken(cb, errorCallback);
        }



        /// <summary>
        /// Used to logout the user.
        /// Deletes the user token managed by the AuthService class.
        /// </summary>
        public void Logout()
        {
            JWTUtil.DeleteUserToken();
            profile = null;
        }



        private void SaveUserToken(string token)
        {
            JWTUtil.SaveUserToken(token);
        }
    }
}
