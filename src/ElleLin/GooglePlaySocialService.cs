/*
 * Google Play Games version of SocialService. It always shows the sign-in/out and achievements
 * buttons, initializes the Play Games platform with saved games and debug logging enabled, makes
 * it Unity's active social platform, and reports every sign-out as successful.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace ElleLin
{
    public class GooglePlaySocialService : SocialService
    {
        public override bool ShouldShowSignInOutButton => true;
        public override bool ShouldShowSocialAchievementsButton => ShouldShowSignInOutButton;

        protected override bool doSignOut()
        {
            PlayGamesPlatform.Instance.SignOut();
            return true;
        }

        protected override void doInit()
        {
            // Saved games have to be enabled here for the save-game calls that store the backend
            // user.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();
            
            // initialize and activate platform
            PlayGamesPlatform.InitializeInstance(config);
            // recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
        }
    }
}
