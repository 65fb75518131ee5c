/*
 * Turns each account operation into one HTTP call on the shared RequestHandler. Request objects
 * are serialized to JSON by the ISerializer and posted, while the other calls send no body.
 * Results and failures go straight to the caller's callbacks, unchanged here; AuthService is the
 * layer that wraps them.
 */
using UnityEngine;

namespace BackendService
{
    public class AuthBackend
    {
        RequestHandler requestHandler;
        ISerializer serializer;

        /// <summary>
        /// A null handler or serializer is only logged, not rejected, so construction still
        /// succeeds and the first call that uses the missing dependency throws a
        /// NullReferenceException.
        /// </summary>
        internal AuthBackend(RequestHandler requestHandler, ISerializer serializer)
        {
            this.requestHandler = requestHandler;
            this.serializer = serializer;

            if (this.requestHandler == null)
            {
                Debug.LogError("requestHandler not set");
            }

            if (serializer == null)
            {
                Debug.LogError("serializer is null");
            }
        }

        /// <summary>
        /// Login and CreateAccount pass false as the fourth argument, while the refresh, profile,
        /// pin and update calls pass true.
        /// </summary>
        internal void Login(LoginRequest login, System.Action<LoginResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            string json = serializer.SerializeObject(login);
            requestHandler.ExecutePostCall("/user/login", string.Empty, json, false, callback, errorCallback);
        }

        internal void RefreshToken(System.Action<RefreshTokenResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/user/refreshtoken", string.Empty, true, callback, errorCallback);
        }

        internal void GetProfile(System.Action<GetProfileResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/user/profile", string.Empty, true, callback, errorCallback);
        }

        /// <summary>
        /// The locale goes into the query string as given, so CreateAccount("de", ...) requests
        /// /user/create with ?locale=de and a null body.
        /// </summary>
        internal void CreateAccount(string locale, System.Action<CreateAccountResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecutePutCall("/user/create", "?locale=" + locale, null, false, callback, errorCallback);
        }

        internal void GetPin(System.Action<GetPinResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            requestHandler.ExecuteGetCall("/user/pin", string.Empty, true, callback, errorCallback);
        }

        internal void UpdateProfile(UpdateProfileRequest updateProfile, System.Action<GetProfileResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            string json = serializer.SerializeObject(updateProfile);
            requestHandler.ExecutePostCall("/user/update", string.Empty, json, true, callback, errorCallback);
        }

        internal void UpdateSocialData(UpdateSocialDataRequest updateSocialData, System.Action<BaseResponse> callback, System.Action<RequestHandler.RequestError> errorCallback)
        {
            string json = serializer.SerializeObject(updateSocialData);
            requestHandler.ExecutePostCall("/user/updateSocialData", string.Empty, json, true, callback, errorCallback);
        }

    }
}
