/*
 * Starts and ends Facebook and Google sign-in. Each provider object is created on the first
 * sign-in or silent sign-in for that provider and reused by later calls. Sign-out goes only to a
 * provider object that already exists. User data and failures travel through the caller's
 * callbacks, with failures described by LoginError and its ErrorType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BackendService
{
    public class LoginManager
    {
        FBLogin fbLogin;
        GoogleLogin googleLogin;

        public ILoginRelolver activeLoginRelsolver = null;

        public List<ILoginCallback> loginCallbacks;

        public static LoginManager instance;

        public LoginManager()
        {

        }


        void Awake()
        {
            instance = this;
        }

        public void FacebookSignIn(System.Action<User> cb, System.Action<LoginError> errCb)
        {
            if (fbLogin == null)
            {
                fbLogin = new FBLogin();
            }

            fbLogin.SignIn(cb, errCb);
        }

        public void FacebookSilentSignIn(System.Action<User> cb, System.Action<LoginError> errCb)
        {
            if (fbLogin == null)
            {
                fbLogin = new FBLogin();
            }

            fbLogin.SilentSignIn(cb, errCb);
        }

        /// <summary>
        /// Does nothing when no Facebook sign-in or silent sign-in was started on this instance.
        /// </summary>
        public void FacebookSignOut()
        {
            if (fbLogin != null)
            {
                fbLogin.SignOut();
            }
        }

        public void GoogleSignIn(System.Action<User> cb, System.Action<LoginError> errCb)
        {
            if (googleLogin == null)
            {
                googleLogin = new GoogleLogin();
            }

            googleLogin.SignIn(cb, errCb);
        }

        public void GoogleSilentSignIn(System.Action<User> cb, System.Action<LoginError> errCb)
        {
            if (googleLogin == null)
            {
                googleLogin = new GoogleLogin();
            }

            googleLogin.SilentSignIn(cb, errCb);
        }

        public void GoolgeSignOut()
        {
            if (googleLogin != null)
            {
                googleLogin.SignOut();
            }
        }

        /// <summary>
        /// Failure handed to sign-in error callbacks, with message and body text and an errorType
        /// that puts it into one of four kinds.
        /// </summary>
        public class LoginError
        {

            public string message;
            public string body;
            public ErrorType errorType;

            public enum ErrorType
            {
                HTTPError,
                NetworkError,
                ALREADY_LOGGEDIN,
                /// <summary>
                /// The login was caneld by the user.
                /// </summary>
                USER_CANCELD_LOGIN
            }
        }
    }
}
