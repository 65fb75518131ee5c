/*
 * Base for a platform's sign-in service, built on Unity's Social API. Init runs the subclass's
 * doInit unless a user is already authenticated. SignIn reports success at once for an
 * authenticated user, or starts Social.localUser.Authenticate and hands the result to onSignIn.
 * SignOut asks the subclass and marks the user signed out when it reports success. Each path
 * writes SocialUser.SignedIn, which raises change events.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ElleLin
{
    public abstract class SocialService
    {
        public abstract bool ShouldShowSignInOutButton { get; }
        public abstract bool ShouldShowSocialAchievementsButton { get; }
        
        
        public void SignIn(SocialUser user, Action<bool> onSucces = null)
        {
            if (Social.localUser.authenticated)
            {
                Debug.LogWarning($"SOCIAL - The social user already is authenticated");
                user.SignedIn = true;
                if (onSucces != null)
                    onSucces(user.SignedIn);
            }
            else
            {
                Debug.LogError($"SOCIAL - Authenticate social user");
                // An exception from Authenticate is only logged; onSucces is then not called and
                // SignedIn is left as it was.
                try
                {
                    Social.localUser.Authenticate( (result, error) => {
                        onSignIn(user, result, error, onSucces);
                    });
                }
                catch (Exception ex)
                {
                    Debug.LogError($"Error while authenticating social user: {ex.Message} | SocialService");
                }
            }
        }

        /// <summary>
        /// Virtual so a platform can add work after the result. A failed sign-in sets SignedIn to
        /// false and passes false to onSucces.
        /// </summary>
        protected virtual void onSignIn(SocialUser user, bool result, string error, Action<bool> onSucces)
        {
            user.SignedIn = result;
            Debug.LogError($"SOCIAL - Social Signed in | user.SignedIn {user.SignedIn} | Success: {result} | Error: {error}");
            if (onSucces != null)
                onSucces(result);
        }
        
        public void SignOut(SocialUser user)
        {
            var result = doSignOut();
            // A true result means signed out, so SignedIn becomes false; a false result leaves it
            // true.
            user.SignedIn = !result;
        }

        protected abstract bool doSignOut();
        
        public void Init()
        {
            Debug.LogError("SOCIAL - Init Social Service");
            // An authenticated user means a platform is already active, so doInit is skipped.
            if (Social.localUser.authenticated)
            {
                Debug.LogWarning("SOCIAL - The Social Service already is initialized");
                return;
            }
        
            doInit();

            Debug.LogError($"SOCIAL - Active social platform | {Social.Active}");
        }

        protected abstract void doInit();
    }
}
