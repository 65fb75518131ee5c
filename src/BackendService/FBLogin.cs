/*
 * Implements Facebook login. Construction initializes the Facebook SDK, or activates the app if
 * the SDK is already initialized, and SignIn shows the read-permission login only when no session
 * exists. Every sign-in path that finds a session ends in ValidateFBLoginWithServer. That method
 * fetches the profile from the Graph API "me" node, and handleResult turns its fields into a User
 * carrying the current access token. Graph errors go to the error callback, so results arrive only
 * through callbacks, never as return values.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace BackendService
{
    public class FBLogin : ILoginRelolver
    {
        /// <summary>
        /// Social context tag stamped on the User built from Facebook data.
        /// </summary>
        public const string socialContent = "FB";

        /// <summary>
        /// Keys looked up in the Graph result dictionary. An absent key yields an empty or null
        /// field rather than an error.
        /// </summary>
        public const string ID = "id";
        public const string NAME = "name";
        public const string EMAIL = "email";
        public const string GENDER = "gender";
        public const string LOCALE = "locale";
        public const string LAST_NAME = "last_name";
        public const string FIRST_NAME = "first_name";
        public const string PROFILE_PIC = "profile_pic";

        /// <summary>
        /// FB.Init completes asynchronously, and InitCallback activates the app once it finishes.
        /// </summary>
        public FBLogin() 
        {
            Debug.Log("Startup");
            if(!FB.IsInitialized)
            {
                Debug.Log("Init Facebook");
                FB.Init(
                        initDelegate: InitCallback, 
                        onHideUnity: OnHideUnity
                    );
            }
            else{
                Debug.Log("FB is already initialized");
                FB.ActivateApp();
            }
               
        }

        /// <summary>
        /// Never shows a login dialog. With an existing Facebook session it goes straight to the
        /// Graph request; otherwise it reports an error of type ALREADY_LOGGEDIN to errCb.
        /// </summary>
        public void SilentSignIn(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            if(FB.IsLoggedIn)
            {
                ValidateFBLoginWithServer(cb, errCb);
            }
            else{
                LoginManager.LoginError err = new LoginManager.LoginError();
                err.errorType = LoginManager.LoginError.ErrorType.ALREADY_LOGGEDIN;
                errCb.Invoke(err);
            }
        }

        /// <summary>
        /// With an existing session it skips the dialog and goes straight to the Graph request.
        /// Otherwise it requests the "public_profile" and "email" read permissions and continues in
        /// authCallback.
        /// </summary>
        public void SignIn(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            if(!FB.IsLoggedIn)
            {
                FacebookDelegate<ILoginResult> authCallback = result =>
                {
                    Debug.Log("AuthCallback");
                    // The login result itself is not inspected; FB.IsLoggedIn after the dialog
                    // decides between success and cancellation.
                    if (FB.IsLoggedIn)
                    {
                        Debug.Log("Is Logged in");
                        // The token's user id and granted permissions are only logged here.
                        var aToken = AccessToken.CurrentAccessToken;
                        Debug.Log(aToken.UserId);
                        foreach (string perm in aToken.Permissions)
                        {
                            Debug.Log(perm);
                        }

                        ValidateFBLoginWithServer(cb, errCb);


                    }
                    else
                    {
                        Debug.Log("User cancelled login");
                        LoginManager.LoginError err = new LoginManager.LoginError();
                        err.errorType = LoginManager.LoginError.ErrorType.USER_CANCELD_LOGIN;
                        errCb.Invoke(err);
                    }
                };

                var perms = new List<string>(){ "public_profile", EMAIL};
                FB.LogInWithReadPermissions(perms, authCallback);
            }
            else{
                ValidateFBLoginWithServer(cb, errCb);
            }
           
        }

        /// <summary>
        /// Only ends the Facebook session; no callback runs.
        /// </summary>
        public void SignOut()
        {
            FB.LogOut();
        }

        /// <summary>
        /// Runs when FB.Init finishes; a failed initialization is only logged.
        /// </summary>
        private void InitCallback()
        {
            Debug.Log("FB is now initialized");
            if (FB.IsInitialized) {
                Debug.Log("Activate App");
                FB.ActivateApp ();
            } else {
                Debug.Log("Failed to Initialize the Facebook SDK");
            }
        }

        private void OnHideUnity(bool isGameShown)
        {
            Debug.Log("Game hidden nothing Todo");
        }

        /// <summary>
        /// The Graph response supplies the fields for the User, and handleResult decides between cb
        /// and errCb.
        /// </summary>
        private void ValidateFBLoginWithServer(System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            FacebookDelegate<IGraphResult> authCallback = result =>
                {
                    handleResult(result, cb, errCb);
                } ;

            Debug.Log("Get User Infos for server validation");
            FB.API("me?fields=id,name,email,gender,locale,first_name,last_name,",  HttpMethod.GET, authCallback);
        }

          private void handleResult(IGraphResult result, System.Action<User> cb, System.Action<LoginManager.LoginError> errCb)
        {
            Debug.Log("UserDataCallback");
            // A null or empty Error string counts as success.
            if(string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("FB API call for user infos successfully");
                foreach (string key in result.ResultDictionary.Keys)
                {
                    Debug.Log("available Key " + key);
                }

                // id and name fall back to empty strings when their key is absent; the remaining
                // fields fall back to null.
                string userId = result.ResultDictionary.ContainsKey(ID)
                              ? result.ResultDictionary[ID].ToString() : string.Empty;
                string name = result.ResultDictionary.ContainsKey(NAME)
                              ? result.ResultDictionary[NAME].ToString() : string.Empty;
                string firstName = result.ResultDictionary.ContainsKey(FIRST_NAME)
                              ? result.ResultDictionary[FIRST_NAME].ToString() : null;
                string lastName = result.ResultDictionary.ContainsKey(LAST_NAME)
                              ? result.ResultDictionary[LAST_NAME].ToString() : null;
                string email = result.ResultDictionary.ContainsKey(EMAIL)
                              ? result.ResultDictionary[EMAIL].ToString() : null;
                string profilePicUrl = result.ResultDictionary.ContainsKey(PROFILE_PIC)
                              ? result.ResultDictionary[PROFILE_PIC].ToString() : null;
                // birthday stays empty and is not passed to User.
                string birthday = string.Empty;
                string gender = result.ResultDictionary.ContainsKey(GENDER)
                              ? result.ResultDictionary[GENDER].ToString() : null;
                string locale = result.ResultDictionary.ContainsKey(LOCALE)
                              ? result.ResultDictionary[LOCALE].ToString() : null;
                // The token is read from the SDK's current access token, not from the Graph
                // result.
                string token = AccessToken.CurrentAccessToken.TokenString.ToString();

                // userId and pin stay null, and Facebook's id goes into socialProfileId.
                User fbUser = new User(userId: null, pin: null, socialContext: socialContent, socialProfileId : userId, userName: name, firstName: firstName, lastName:lastName, email:email, gender: gender, locale: locale, pictureURL: profilePicUrl, profileLink: null, token: token);
                cb.Invoke(fbUser);
            }
            else{
                Debug.LogError(result.Error);
                // Only the message is set, so errorType keeps its default value.
                LoginManager.LoginError err = new LoginManager.LoginError();
                err.message = result.Error;
                errCb.Invoke(err);
            }

        }
    }
}
