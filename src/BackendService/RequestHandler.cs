/*
 * Wraps UnityWebRequest so callers can issue GET, POST, PUT and DELETE calls against a host and
 * port set by InitializeServer. Each call returns either a deserialized BaseResponse subtype or a
 * RequestError through callbacks. Each public Execute*Call method with callbacks wraps the
 * caller's error callback with AuthenticationLoop and then starts ExecuteAuthenticatedRestCall as
 * a coroutine, so this component must be active. When an authenticated call fails with status 401,
 * the wrapper logs in through AuthService with the injected BackendUser's id and pin, stores the
 * new token in PlayerPrefs and starts the same call once more. The serializer injected by
 * Construct is shared with AuthService and decodes every response body.
 */
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using ElleLin.Backend;

namespace BackendService
{

    /// <summary>
    /// This class encapsulates the HTTPWebRequest functionality of Unity.
    /// Usage: RequestHandler handler = (RequestHandler)transform.gameObject.AddComponent(typeof(RequestHandler));
    /// </summary>
    public class RequestHandler : MonoBehaviour
    {

        /// <summary>
        /// Decodes response bodies in ExecuteAuthenticatedRestCall and is handed to AuthService. It
        /// is set by Construct, or can be assigned directly because it is public.
        /// </summary>
        public ISerializer serializer;

        /// <summary>
        /// Created lazily in Start, or by AuthenticationLoop when a 401 arrives before Start
        /// has run and a serializer is present.
        /// </summary>
        private AuthService _authService;

        /// <summary>
        /// Copied onto each request's timeout, in seconds. The value can be edited in the
        /// inspector.
        /// </summary>
        [SerializeField]
        [Tooltip("Timeout in seconds.")]
        private int _timeout = 10;


        /// <summary>
        /// Supplies UserId and CurrentPin for the re-login request in AuthenticationLoop. It is
        /// also read by log lines in ExecutePostCall, ExecutePutCall and the send-and-forget path,
        /// so Construct must have run before those are used.
        /// </summary>
        private BackendUser _backendUser;

        /// <summary>
        /// Joined with each call's path by getServiceUrl. Until InitializeServer runs, url is null
        /// and port is 0, so a call to "/savegame" would target ":0/savegame".
        /// </summary>
        private string url;
        private int port;

        public RequestHandler()
        {
            
        }

        /// <summary>
        /// Zenject method injection. It supplies the shared serializer and the user whose
        /// credentials AuthenticationLoop sends on a 401.
        /// </summary>
        [Inject]
        void Construct(ISerializer serializer, BackendUser backendUser)
        {
            this.serializer = serializer;
            _backendUser = backendUser;
        }

        /// <summary>
        /// Creates the AuthService once a serializer is known. If none was injected or assigned by
        /// now, it only warns, and AuthenticationLoop creates the service later on the first 401 if
        /// a serializer has arrived by then.
        /// </summary>
        void Start()
        {
            if (_authService == null)
            {
                if (serializer == null)
                {
                    Debug.LogWarning("No Serializer found");
                    return;
                }

                _authService = new AuthService(this, serializer);
            }
        }


        /// <summary>
        /// Initialize Server communication with hostname and port
        /// </summary>
        /// <param name="url">URL of the server</param>
        /// <param name="port">. `8080`</param>
        public void InitializeServer(string url, int port)
        {
            Debug.Log(string.Format("{0} - Server Url {1} Port {2}", GetType().ToString(), url, port));
            this.url = url;
            this.port = port;
        }


        /// <summary>
        /// Executes POST Wsdl call with no response.
        /// </summary>
        /// <param name="dataJsonStr">Data json string.</param>
        public void ExecuteSendAndForgetPostCall(string path, string pathParams, string dataJsonStr, bool authendicatedCall)
        {
            // Fire-and-forget: no coroutine and no callbacks, so no 401 retry can happen and the
            // response is never read.
            ExecuteAuthenticatedSendAndForgetRestCall(path, pathParams, dataJsonStr, RequestType.Post, authendicatedCall);
        }

        /// <summary>
        /// Executes POST Wsdl call with response.
        /// </summary>
        /// <param name="dataJsonStr">Data json string.</param>
        public void ExecutePostCall<T>(string path, string pathParams, string dataJsonStr, bool authendicatedCall, System.Action<T> callback, System.Action<RequestError> errorCallback) where T : BaseResponse
        {
            // The retry action starts a fresh coroutine with the caller's own errorCallback rather
            // than errorLoopback. So a second 401 after re-login goes straight to the caller
            // instead of triggering another login.
            var errorLoopback = AuthenticationLoop(() => StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, dataJsonStr, RequestHandler.RequestType.Post, authendicatedCall, callback, errorCallback)), authendicatedCall, errorCallback);

            Debug.LogError(string.Format("Executing Put Call {0}", _backendUser.UserId));
            // The first attempt gets errorLoopback, so its 401 (or a missing token) can start the
            // re-login.
            StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, dataJsonStr, RequestHandler.RequestType.Post, authendicatedCall, callback, errorLoopback));
        }

        /// <summary>
        /// Executes PUT Wsdl call with response.
        /// </summary>
        /// <param name="dataJsonStr">Data json string.</param>
        public void ExecutePutCall<T>(string path, string pathParams, string dataJsonStr, bool authendicatedCall, System.Action<T> callback, System.Action<RequestError> errorCallback) where T : BaseResponse
        {
            // Same retry wiring as ExecutePostCall, with PUT as the method.
            var errorLoopback = AuthenticationLoop(() => StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, dataJsonStr, RequestHandler.RequestType.Put, authendicatedCall, callback, errorCallback)), authendicatedCall, errorCallback);

            Debug.LogError(string.Format("Executing Put Call {0}", _backendUser.UserId));
            StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, dataJsonStr, RequestHandler.RequestType.Put, authendicatedCall, callback, errorLoopback));
        }


        /// <summary>
        /// Execute Http DELETE request
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="pathParams">Path parameters.</param>
        /// <param name="authendicatedCall">If set to <c>true</c> authendicated call.</param>
        /// <param name="callback">Callback.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void ExecuteDeleteCall<T>(string path, string pathParams, bool authendicatedCall, System.Action<T> callback, System.Action<RequestError> errorCallback) where T : BaseResponse
        {
            // Passing null data means no JSON upload handler and no Content-Type header are set.
            var errorLoopback = AuthenticationLoop(() => StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, null, RequestHandler.RequestType.Delete, authendicatedCall, callback, errorCallback)), authendicatedCall, errorCallback);

            StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, null, RequestHandler.RequestType.Delete, authendicatedCall, callback, errorLoopback));
        }

        /// <summary>
        /// Execute Http DELETE request
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="pathParams">Path parameters.</param>
        /// <param name="dataJsonStr">Data json string.</param>
        /// <param name="authendicatedCall">If set to <c>true</c> authendicated call.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="errorCallback">Error callback.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void ExecuteDeleteCall<T>(string path, string pathParams, string dataJsonStr, bool authendicatedCall, System.Action<T> callback, System.Action<RequestError> errorCallback) where T : BaseResponse
        {
            // Same as the bodiless overload, except the JSON body is attached to the DELETE
            // request.
            var errorLoopback = AuthenticationLoop(() => StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, dataJsonStr, RequestHandler.RequestType.Delete, authendicatedCall, callback, errorCallback)), authendicatedCall, errorCallback);

            StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, dataJsonStr, RequestHandler.RequestType.Delete, authendicatedCall, callback, errorLoopback));
        }

        /// <summary>
        /// Execute Http GET request
        /// </summary>
        public void ExecuteGetCall<T>(string path, string pathParams, bool authendicatedCall, System.Action<T> callback, System.Action<RequestError> errorCallback) where T : BaseResponse
        {
            // GET passes null data, so no body is attached.
            var errorLoopback = AuthenticationLoop(() => StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, null, RequestHandler.RequestType.Get, authendicatedCall, callback, errorCallback)), authendicatedCall, errorCallback);

            StartCoroutine(this.ExecuteAuthenticatedRestCall<T>(path, pathParams, null, RequestHandler.RequestType.Get, authendicatedCall, callback, errorLoopback));
        }

        /// <summary>
        /// Returns the error callback to give the first attempt. For unauthenticated calls that is
        /// errorCallback unchanged. For authenticated ones it is a wrapper: a responsCode of 401
        /// triggers LoginUser, and on success the token is saved under the PlayerPrefs key
        /// "UserToken" and func re-runs the call. Any other code goes straight to errorCallback.
        /// Login failures also go to errorCallback, since it is passed to LoginUser.
        /// </summary>
        private System.Action<RequestError> AuthenticationLoop(System.Action func, bool authenticatedCall, System.Action<RequestError> errorCallback)
        {
            System.Action <RequestError> errorLoop = errorCallback;
            if (authenticatedCall)
            {
                errorLoop = (response) =>
                {
                    // This log runs for every failure the wrapper receives, not only for 401s.
                    Debug.Log("Call failed, not authenticated. " + response.message);
                    if (response.responsCode == 401)
                    {
                        System.Action<LoginResponse> loginCallback = (LoginResponse resp) =>
                        {
                            Debug.Log("Authentication succeeded.");

                            // Written before func runs. The retried request then builds its
                            // Authorization header from JWTUtil.GetUserToken.
                            PlayerPrefs.SetString("UserToken", resp.token);

                            func();
                        };

                        LoginRequest loginRequest = new LoginRequest
                        {
                            userId = _backendUser.UserId,
                            pin = _backendUser.CurrentPin
                        };

                        // Covers a 401 that arrives before Start created the service, provided a
                        // serializer exists by then. Without one, the original error is forwarded
                        // and no retry happens.
                        if (_authService == null && serializer != null)
                        {
                            _authService = new AuthService(this, serializer);
                        }
                        if (_authService == null)
                        {
                            errorCallback(response);
                            return;
                        }

                        _authService.LoginUser(loginRequest, loginCallback, errorCallback);

                    }
                    else
                    {
                        errorCallback(response);
                    }
                };
            }

            return errorLoop;
        }

        private string getServiceUrl(string url, int port, string path, string pathParams)
        {
            return string.Format("{0}:{1}{2}{3}", url, port, path, pathParams);
        }

        // Low leveld logic of the rest call.
        private void ExecuteAuthenticatedSendAndForgetRestCall(string path, string pathParams, string dataJsonStr, RequestType requType, bool authendicatedCall)
        {
            // Builds the request like ExecuteAuthenticatedRestCall but sends it without waiting
            // for or reading the result. Problems are only logged.
            Debug.Log("ValidateWithServer (send and forget) " + dataJsonStr);
            var serviceUrl = getServiceUrl(url, port, path, pathParams);
            Debug.Log("Send to: " + serviceUrl);
            UnityWebRequest request = null;

            // Post and Put are created here with a placeholder string body. When dataJsonStr is
            // non-null, the upload handler is replaced below with the JSON bytes.
            switch (requType)
            {
                case RequestType.Get:
                    request = UnityWebRequest.Get(serviceUrl);
                    break;
                case RequestType.Post:
                    request = UnityWebRequest.Post(serviceUrl, "POST");
                    break;
                case RequestType.Put:
                    request = UnityWebRequest.Put(serviceUrl, "PUT");
                    break;
                case RequestType.Delete:
                    request = UnityWebRequest.Delete(serviceUrl);
                    // UnityWebRequest.Delete creates no download handler, so one is added to make
                    // the response body readable.
                    request.downloadHandler = new DownloadHandlerBuffer();

                    break;
            }

            // Reached only for a RequestType value outside the four declared members, such as a
            // cast integer.
            if (request == null)
            {
                Debug.LogError("Not a valid request type.");
                return;
            }

            request.timeout = _timeout;

            // A null body keeps the request's own upload handler. Any non-null string, even an
            // empty one, is sent as UTF-8 JSON.
            if (dataJsonStr != null)
            {
                byte[] postBytes = Encoding.UTF8.GetBytes(dataJsonStr);
                request.uploadHandler = new UploadHandlerRaw(postBytes);
                request.SetRequestHeader("Content-Type", "application/json");
            }

            if (authendicatedCall)
            {
                // Unlike the coroutine path, a missing token is not turned into a 401 here, so no
                // login is attempted and nothing is sent.
                if (!JWTUtil.IsUsterTokenAvailable())
                {

                    Debug.LogError("User not Authenticated, create UserToken by calling LoginUser-method");
                    return;
                }

                var userToken = JWTUtil.GetUserToken();

                Debug.LogError(string.Format("ExecuteAuthenticatedSendAndForgetRestCall {0}", _backendUser.UserId));
                request.SetRequestHeader("Authorization", "Bearer " + userToken);

            }

            // The returned operation is not kept, so completion and errors are never observed.
            request.SendWebRequest();
        }

        // Low level logic of the rest call.
        private IEnumerator ExecuteAuthenticatedRestCall<T>(string path, string pathParams, string dataJsonStr, RequestType requType, bool authendicatedCall, System.Action<T> callback, System.Action<RequestError> errorCallback) where T : BaseResponse
        {
            var serviceUrl = getServiceUrl(url, port, path, pathParams);
            UnityWebRequest request = null;

            // Same factory choice as the send-and-forget path. Post and Put bodies are replaced
            // below when JSON data is given.
            switch (requType)
            {
                case RequestType.Get:
                    request = UnityWebRequest.Get(serviceUrl);
                    break;
                case RequestType.Post:
                    request = UnityWebRequest.Post(serviceUrl, "POST");
                    break;
                case RequestType.Put:
                    request = UnityWebRequest.Put(serviceUrl, "PUT");
                    break;
                case RequestType.Delete:
                    request = UnityWebRequest.Delete(serviceUrl);
                    // Added because UnityWebRequest.Delete has no download handler, and the error
                    // and success branches below read the body.
                    request.downloadHandler = new DownloadHandlerBuffer();

                    break;
            }

            if (request == null)
            {
                throw new UnityException("Not a valid request type.");
            }

            request.timeout = _timeout;

            // A null body leaves the factory's upload handler in place. A non-null string is sent
            // as UTF-8 JSON with a Content-Type header.
            if (dataJsonStr != null)
            {
                byte[] postBytes = Encoding.UTF8.GetBytes(dataJsonStr);
                request.uploadHandler = new UploadHandlerRaw(postBytes);
                request.SetRequestHeader("Content-Type", "application/json");
            }

            if (authendicatedCall)
            {
                // A missing token is reported as a synthetic 401, so the errorLoopback wrapper
                // treats it like a server rejection and logs in before retrying.
                if (!JWTUtil.IsUsterTokenAvailable())
                {
                    RequestError error = new RequestHandler.RequestError
                    {
                        message = "User not Authenticated, create UserToken by calling LoginUser-method",
                        responsCode = 401
                    };

                    errorCallback(error);

                    yield break;
                }

                var userToken = JWTUtil.GetUserToken();

                request.SetRequestHeader("Authorization", "Bearer " + userToken);
            }

            // The coroutine resumes here when the request completes, fails, or exceeds _timeout
            // seconds.
            yield return request.SendWebRequest();

            // With neither callback present, the outcome is ignored.
            if (callback == null && errorCallback == null) yield break;

            // Any Unity-reported error, HTTP status or network, takes this branch. The body is
            // still captured so server error payloads reach the caller.
            if (!string.IsNullOrEmpty(request.error))
            {
                RequestError error = new RequestHandler.RequestError
                {
                    message = request.error,
                    responsCode = request.responseCode
                };

                if (request.downloadHandler != null)
                {
                    error.body = Encoding.UTF8.GetString(request.downloadHandler.data);
                }

                // If neither flag is set, errorType keeps its default value, HTTPError, the first
                // enum member.
                if (request.isHttpError)
                {
                    error.errorType = RequestHandler.RequestError.ErrorType.HTTPError;
                }
                else if (request.isNetworkError)
                {
                    error.errorType = RequestHandler.RequestError.ErrorType.NetworkError;
                }

                Debug.Log(request.error + " " + error.message + "\nbody:" + error.body);
                if (errorCallback != null)
                {
                    errorCallback(error);
                }
            }
            else
            {
                string response = request.downloadHandler.text;
                // A successful HTTP reply is still treated as a failure when its body contains
                // "success":false and the word error. Its message comes from ErrorResponse.error,
                // while responsCode stays 0 and errorType stays at its default. Because the code
                // is not 401, the re-login wrapper forwards it unchanged.
                if (response.Contains ("\"success\":false") && response.Contains ("error")) {
                    RequestError error = new RequestHandler.RequestError {
                        message = serializer.Deserialize<ErrorResponse> (response).error
                    };

                    if (errorCallback != null) {
                        errorCallback (error);
                    }
                } else if (callback != null) {
                    // The body is decoded into T only here; with a null callback it is not decoded
                    // at all.
                    callback(serializer.Deserialize<T>(response));
                }
            }
        }

        /// <summary>
        /// Error value. Can be either an HTTPError-string (error.ErrorType = HTTPError) or a Unity-WebRequest "error"-string (e.g. NetWorkUnreachable)
        /// </summary>
        public class RequestError
        {
            public string message;
            /// <summary>
            /// Response body text for Unity-reported errors. It stays null for the success:false
            /// case and for the missing-token case.
            /// </summary>
            public string body;
            /// <summary>
            /// The HTTP status from the request, 401 for the synthetic missing-token error, or 0
            /// when the failure came from a success:false body.
            /// </summary>
            public long responsCode;
            public ErrorType errorType;

            public enum ErrorType
            {
                HTTPError,
                NetworkError,
                InternalError
            };
        }

        /// <summary>
        /// Selects the UnityWebRequest factory in both low-level request builders.
        /// </summary>
        public enum RequestType
        {
            Get,
            Post,
            Delete,
            Put
        }
    }
}
