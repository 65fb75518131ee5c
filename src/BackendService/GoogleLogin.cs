/*
 * Implements Google login with the Google Sign-In plugin. The constructor installs one
 * configuration that requests email, profile and an ID token. SignIn and SilentSignIn both
 * continue their Task in handleAuthenticationFinished. That method maps a faulted task to
 * HTTPError or NetworkError and a cancelled task to USER_CANCELD_LOGIN, and turns a completed task
 * into a User passed to the success callback.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Google;
using System.Threading.Tasks;

namespace BackendService
{
    public class GoogleLogin : ILoginRelolver
    {
        public const string socialContent = "Google";
        GoogleSignInConfiguration configuration;

        /// <summary>
        /// Placed into the configuration by the constructor. Field initializers run before the
        /// constructor body, so changing this field afterwards does not reach
        /// GoogleSignIn.Configuration.
        /// </summary>
        public string webClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com";   


        public GoogleLogin()
        {
            configuration = new GoogleSignInConfiguration{
                WebClientId = webClientId, 
                UseGameSignIn = false, 
                RequestEmail = true,
                RequestIdToken = true, 
                RequestProfile = true
            };

            // The configuration is static on GoogleSignIn, so each new GoogleLogin replaces it for
            // all users of the plugin.
            GoogleSignIn.Configuration = configuration;
        }

        public void SignIn(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            Debug.Log("Calling SignIn");

            System.Action<Task<GoogleSignInUser>> tmpCB = result =>
            {
                handleAuthenticationFinished(result, cb, errCb);
            };

            // ContinueWith is given no scheduler, so the handler may run off Unity's main thread.
            GoogleSignIn.DefaultInstance.SignIn().ContinueWith(tmpCB);
        }

        public void SilentSignIn(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            Debug.Log("Calling SignIn Silently");

            System.Action<Task<GoogleSignInUser>> tmpCB = result =>
            {
                handleAuthenticationFinished(result, cb, errCb);
            };

            // Handled the same way as SignIn, but the plugin tries to restore an earlier sign-in
            // without UI.
            GoogleSignIn.DefaultInstance.SignInSilently().ContinueWith(tmpCB);
        }

        public void SignOut()
        {
            Debug.Log("Calling SignOut");
            GoogleSignIn.DefaultInstance.SignOut();
        }

        /// <summary>
        /// Calls the plugin's Disconnect rather than SignOut.
        /// </summary>
        public void OnDisconnect()
        {
            Debug.Log("Calling Disconnect");
            GoogleSignIn.DefaultInstance.Disconnect();
        }


        private void handleAuthenticationFinished(Task<GoogleSignInUser> task, System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            // A fault is checked before cancellation, and this order decides the errorType.
            if (task.IsFaulted) {
                using (IEnumerator<System.Exception> enumerator =
                        task.Exception.InnerExceptions.GetEnumerator()) {
                    // Only the first inner exception is reported. It is cast to SignInException,
                    // so any other exception type throws InvalidCastException here.
                    if (enumerator.MoveNext()) {
                        GoogleSignIn.SignInException error =
                                (GoogleSignIn.SignInException)enumerator.Current;
                        Debug.Log("Got Error: " + error.Status + " " + error.Message);
                        LoginManager.LoginError err = new LoginManager.LoginError();
                        err.errorType = LoginManager.LoginError.ErrorType.HTTPError;
                        err.message = error.Status + " " + error.Message;
                        errCb.Invoke(err);
                    } else {
                    Debug.Log("Got Unexpected Exception?!?" + task.Exception);
                    LoginManager.LoginError err = new LoginManager.LoginError();
                    err.errorType = LoginManager.LoginError.ErrorType.NetworkError;
                    err.message = task.Exception.ToString();
                    errCb.Invoke(err);
                    }
                }
            } else if (task.IsCanceled) {
                Debug.Log("Canceled");
                LoginManager.LoginError err = new LoginManager.LoginError();
                err.errorType = LoginManager.LoginError.ErrorType.USER_CANCELD_LOGIN;
                errCb.Invoke(err);
            } else {
                // A completed task carries the signed-in account. Its UserId becomes the social
                // profile id, and its IdToken becomes the last User argument.
                Debug.Log("Welcome: " + task.Result.DisplayName + "!");
                string userId = task.Result.UserId;
                string name = task.Result.DisplayName;
                string givenName = task.Result.GivenName;
                string familyName = task.Result.FamilyName;
                string eMail = task.Result.Email;
                string token = "www1";
                // AbsoluteUri gives the image URL as full text.
                string profilePicUrl = task.Result.ImageUrl.AbsoluteUri;
                string locale = "?";
                string gender = string.Empty;
                string tokenId = task.Result.IdToken;

                User googleUser = new User(null, null, socialContent, userId, name, givenName, familyName, eMail, gender, locale, profilePicUrl, token, tokenId);
                cb.Invoke(googleUser);

            }
        }
       
    }
}
