/*
 * Keeps a copy of the backend user in a Google Play Games saved game named SAVE_FILE_NAME and
 * reads it back after sign-in. Property-change events from the shared SocialUser and BackendUser
 * drive two flows. The check flow opens the save, loads its bytes and deserializes them, then
 * either publishes the stored user as SocialBackendUser or requests a save. The save flow
 * serializes the current backend user as UTF-8 and writes it. Each flow is a chain of asynchronous
 * save-game callbacks, and both end by setting SocialUser flags that other listeners react to.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using ElleLin.Backend;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class GooglePlaySocialBackendUserSaver: IInitializable, IDisposable
    {
        public const string SAVE_FILE_NAME = "SocialBackendUser";

        private SocialUser _socialUser;
        private BackendUser _backendUser;
        private GooglePlaySavegameService _socialSavegameService;
        private SerializationServiceNonMonoBehaviour _serializationService;

        /// <summary>
        /// True from the start of a check until the loaded user is handled or an open or load step
        /// fails. While set, a second check cannot start; once cleared, a late load result is
        /// ignored.
        /// </summary>
        private bool _checkingBackendUser;

        /// <summary>
        /// Zenject calls this before Initialize, so every field is set before any handler can run.
        /// </summary>
        [Inject]
        private void Construct(SocialUser socialUser, BackendUser backendUser,
            GooglePlaySavegameService socialSavegameService, SerializationServiceNonMonoBehaviour serializationService)
        {
            _socialUser = socialUser;
            _backendUser = backendUser;
            _socialSavegameService = socialSavegameService;
            _serializationService = serializationService;
        }
    
        public void Initialize()
        {
            // Subscribing first and then checking once covers a user who is already signed in at
            // start as well as later sign-in changes.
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
        /// Starts a load of the stored user only when signed in, not yet checked, and with no check
        /// running.
        /// </summary>
        private void checkBackendUser()
        {
            if (_checkingBackendUser)
                return;
            if (!_socialUser.SignedIn)
                return;
            if (_socialUser.SocialBackendUserChecked)
                return;
            Debug.LogError("Checking social backend user | SocialBackendUserSaver");

            // Set before OpenGameData is called, so a property change raised meanwhile cannot
            // start a second open.
            _checkingBackendUser = true;
        
            // Binds onSocialBackendUserLoadedOnCheck as the last step of the open, load and
            // deserialize chain.
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback = (status, game) =>
            {
                this.onBackendUserOpenedForLoad(status, game, this.onSocialBackendUserLoadedOnCheck);
            };
            _socialSavegameService.OpenGameData(SAVE_FILE_NAME, callback);
        }

        /// <summary>
        /// Writes the current backend user only when signed in, when that user is initialized, and
        /// when a save was requested through SaveBackendUser.
        /// </summary>
        private void checkSaveBackendUser()
        {
            if (!_socialUser.SignedIn)
                return;
            if (!_backendUser.IsInitialized)
                return;
            if (!_socialUser.SaveBackendUser)
                return;
        
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback = (status, game) =>
            {
                this.onBackendUserOpenedForSave(status, game);
            };
            _socialSavegameService.OpenGameData(SAVE_FILE_NAME, callback);
            // The request flag is cleared as soon as the open is issued, not after the write
            // succeeds, so a failed open or save is only retried when something sets the flag
            // again.
            _socialUser.SaveBackendUser = false;
        }

        /// <summary>
        /// Last step of the check. A null or uninitialized stored user counts as nothing usable, so
        /// a save of the local user is requested; otherwise the stored user is published. For
        /// example, a first sign-in with no usable save sets SaveBackendUser to true, and
        /// onPropertyChanged then runs checkSaveBackendUser.
        /// </summary>
        private void onSocialBackendUserLoadedOnCheck(ISavedGameMetadata game, BackendUser socialBackendUser)
        {
            if (!_checkingBackendUser)
                return;

            if (socialBackendUser == null || !socialBackendUser.IsInitialized)
            {
                _socialUser.SaveBackendUser = true;
            }
            else
            {
                _socialUser.SocialBackendUser = socialBackendUser;
            }

            _checkingBackendUser = false;
            // Marks the check done; the resulting SocialBackendUserChecked event is what the
            // difference handler waits for.
            _socialUser.SocialBackendUserChecked = true;
        }

        /// <summary>
        /// Second step of the check. A successful open goes on to read the save's bytes.
        /// </summary>
        private void onBackendUserOpenedForLoad(SavedGameRequestStatus status, ISavedGameMetadata game, Action<ISavedGameMetadata, BackendUser> callback)
        {
            if(status == SavedGameRequestStatus.Success)
            {
                Debug.LogError($"Successfully opened load connection to google play services backend! {status.ToString()}");
                Action<SavedGameRequestStatus, byte[]> OnBackendUserLoaded = (s, d) =>
                {
                    this.onBackenUserLoaded(s, d, game, this.onSocialBackendUserLoadedOnCheck);
                };
                _socialSavegameService.LoadGameData(game, OnBackendUserLoaded);
            } else {
                // On failure the running flag is cleared and SocialBackendUserChecked stays false,
                // so a later SignedIn or SocialBackendUserChecked change can start a new check.
                _checkingBackendUser = false;
                Debug.LogError($"Opening save file from google play services backend for load failed! {status.ToString()}");
            }
        }

        /// <summary>
        /// Save path: only a successful open leads to a write; a failure is only logged.
        /// </summary>
        private void onBackendUserOpenedForSave(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            if(status == SavedGameRequestStatus.Success)
            {
                saveBackendUser(game);
            } else {
                Debug.LogError($"Opening save file from google play services backend for save failed! {status.ToString()}");
            }
        }

        /// <summary>
        /// Third step of the check. The bytes are decoded as UTF-8 text, a BackendUser is
        /// deserialized from it, and the user is passed with the metadata to callback. A failed
        /// load clears the running flag, the same as a failed open.
        /// </summary>
        private void onBackenUserLoaded(SavedGameRequestStatus status, byte[] data, ISavedGameMetadata meta, Action<ISavedGameMetadata, BackendUser> callback)
        { 
            if(status == SavedGameRequestStatus.Success)
            {
                var savedString = System.Text.Encoding.UTF8.GetString(data);
                var newBackendUser = _serializationService.Deserialize<BackendUser>(savedString);

                callback.Invoke(meta, newBackendUser);
            } else {
                _checkingBackendUser = false;
                Debug.LogError($"onBackenUserLoaded | Loading backend user from google play services backend failed! {status.ToString()}");
            }
        }

        /// <summary>
        /// Serializes the shared backend user and writes it as UTF-8 bytes.
        /// </summary>
        private void saveBackendUser(ISavedGameMetadata game)
        {
            var saveString = _serializationService.Serialize(_backendUser);
            var saveData = System.Text.Encoding.UTF8.GetBytes(saveString);
        
            // The played-time argument is the seconds since app start, so 125.4 s becomes a
            // TimeSpan of 2 min 5.4 s.
            _socialSavegameService.SaveGame(game, saveData, TimeSpan.FromSeconds(Time.realtimeSinceStartup), onSaved);
        }

        /// <summary>
        /// After a successful write, the local user is what the save holds. It is published as
        /// SocialBackendUser and the check is marked done without reloading.
        /// </summary>
        private void onSaved(SavedGameRequestStatus status, ISavedGameMetadata data)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                _socialUser.SocialBackendUser = _backendUser;
                _socialUser.SocialBackendUserChecked = true;
            }
            else
            {
                Debug.LogError($"onSaved | Saving backend user to google play services backend failed! {status.ToString()}");
            }
        }

        /// <summary>
        /// SignedIn and SocialBackendUserChecked can start a check. SignedIn, the backend user's
        /// UserId or CurrentPin, and a new save request can start a save. Names are compared as
        /// strings, so one handler serves both event sources.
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
