/*
 * Listens to the same SocialUser and BackendUser property changes as the Google Play saver and
 * reruns two guarded checks. One covers loading a stored backend user after sign-in; the other
 * covers saving the local user when requested. Its fields, constants and callback signatures
 * mirror that saver, and it uses the Google Play save-game status and metadata types, but its
 * save-game service is SteamSavegameService.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using ElleLin.Backend;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class SteamSocialBackendUserSaver: IInitializable, IDisposable
    {
        public const string SAVE_FILE_NAME = "SocialBackendUser";

        private SocialUser _socialUser;
        private BackendUser _backendUser;
        private SteamSavegameService _socialSavegameService;
        private SerializationServiceNonMonoBehaviour _serializationService;

        private bool _checkingBackendUser;

        [Inject]
        private void Construct(SocialUser socialUser, BackendUser backendUser,
            SteamSavegameService socialSavegameService, SerializationServiceNonMonoBehaviour serializationService)
        {
            _socialUser = socialUser;
            _backendUser = backendUser;
            _socialSavegameService = socialSavegameService;
            _serializationService = serializationService;
        }
    
        /// <summary>
        /// Subscribes before the first check, so later sign-in and user changes rerun it.
        /// </summary>
        public void Initialize()
        {
            _socialUser.PropertyChanged += onPropertyChanged;
            _backendUser.PropertyChanged += onPropertyChanged;
            checkBackendUser();
            Debug.LogError("SocialBackendUserSaver Init");
        }

        public void Dispose()
        {
            _socialUser.PropertyChanged -= onPropertyChanged;
            _backendUser.PropertyChanged -= onPropertyChanged;
        }

        /// <summary>
        /// Passes its guards only while signed in, with no check running and the social backend
        /// user not yet checked.
        /// </summary>
        private void checkBackendUser()
        {
            if (_checkingBackendUser)
                return;
            if (!_socialUser.SignedIn)
                return;
            if (_socialUser.SocialBackendUserChecked)
                return;
        }

        private void checkSaveBackendUser()
        {
            // Logs all three inputs before testing them, so each trigger leaves a line with the
            // values that decide the outcome.
            Debug.LogError($"Check save Social backend user | SignedIn {_socialUser.SignedIn} | IsInitialized {_backendUser.IsInitialized} | SaveBackendUser {_socialUser.SaveBackendUser} ");
            
            if (!_socialUser.SignedIn)
                return;
            if (!_backendUser.IsInitialized)
                return;
            if (!_socialUser.SaveBackendUser)
                return;
        }

        private void onSocialBackendUserLoadedOnCheck(ISavedGameMetadata game, BackendUser socialBackendUser)
        {
            if (!_checkingBackendUser)
                return;
            
            Debug.LogError("Social Backend User Loaded");
        }

        private void onBackendUserOpenedForLoad(SavedGameRequestStatus status, ISavedGameMetadata game, Action<ISavedGameMetadata, BackendUser> callback)
        {
            Debug.LogError("onBackendUserOpenedForLoad");
        }

        private void onBackendUserOpenedForSave(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            Debug.LogError("onBackendUserOpenedForSave");
        }

        private void onBackenUserLoaded(SavedGameRequestStatus status, byte[] data, ISavedGameMetadata meta, Action<ISavedGameMetadata, BackendUser> callback)
        { 
        }

        private void saveBackendUser(ISavedGameMetadata game)
        {
        }

        private void onSaved(SavedGameRequestStatus status, ISavedGameMetadata data)
        {
        }

        /// <summary>
        /// Uses the same mapping as the Google Play saver: SignedIn and SocialBackendUserChecked
        /// rerun the load check, while SignedIn, UserId, CurrentPin and SaveBackendUser rerun the
        /// save check.
        /// </summary>
        private void onPropertyChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(SocialUser.SignedIn) || args.PropertyName == nameof(SocialUser.SocialBackendUserChecked))
            {
                checkBackendUser();
            }

            if (args.PropertyName == nameof(SocialUser.SignedIn) || args.PropertyName == nameof(BackendUser.UserId) ||
                args.PropertyName == nameof(BackendUser.CurrentPin) || args.PropertyName == nameof(SocialUser.SaveBackendUser))
            {
                checkSaveBackendUser();
            }
        }
    }
}
