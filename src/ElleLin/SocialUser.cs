/*
 * Shared, observable state for the social sign-in flow. Each settable property raises
 * PropertyChanged only when its stored value changes, and the handlers use those events as
 * triggers. SignInOnStart is kept in PlayerPrefs and raises no event.
 */
using System.ComponentModel;
using ElleLin.Backend;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace ElleLin
{
    public class SocialUser: INotifyPropertyChanged
    {
        private bool _signedIn;
        private BackendUser _socialBackendUser;
        private bool _socialBackendUserChecked;
        private bool _saveBackendUser;
        private bool _backendUserDifferenceHandled;

        public bool SignedIn
        {
            // Reads the live authentication state from Unity's Social API. The setter only updates
            // the backing field that decides whether an event fires.
            get => Social.localUser.authenticated;
            set
            {
                if(_signedIn == value)
                    return;
                
                _signedIn = value;
                NotifyPropertyChanged(nameof(SignedIn));
            }
        }

        public BackendUser SocialBackendUser
        {
            get => _socialBackendUser;
            set
            {
                if(_socialBackendUser == value)
                    return;
                
                _socialBackendUser = value;
                NotifyPropertyChanged(nameof(SocialBackendUser));
            }
        }

        public bool SocialBackendUserChecked
        {
            get => _socialBackendUserChecked;
            set
            {
                if(_socialBackendUserChecked == value)
                    return;
                
                _socialBackendUserChecked = value;
                NotifyPropertyChanged(nameof(SocialBackendUserChecked));
            }
        }
        
        public bool SaveBackendUser
        {
            get => _saveBackendUser;
            set
            {
                if(_saveBackendUser == value)
                    return;
                
                _saveBackendUser = value;
                NotifyPropertyChanged(nameof(SaveBackendUser));
            }
        }

        public bool BackendUserDifferenceHandled
        {
            get => _backendUserDifferenceHandled;
            set
            {
                if(_backendUserDifferenceHandled == value)
                    return;
                
                _backendUserDifferenceHandled = value;
                NotifyPropertyChanged(nameof(BackendUserDifferenceHandled));
            }
        }
        
        public bool SignInOnStart 
        {
            // A missing key means false; a stored value above 0 means true, so 1 is true while 0
            // or a negative value is false.
            get => PlayerPrefs.HasKey(SocialSignInHandler.CONNECT_ON_START_PLAYERPREF_KEY) ? PlayerPrefs.GetInt(SocialSignInHandler.CONNECT_ON_START_PLAYERPREF_KEY) > 0 : false;
            set
            {
                // Stored as 1 or 0, matching the greater-than-zero test in the getter.
                PlayerPrefs.SetInt(SocialSignInHandler.CONNECT_ON_START_PLAYERPREF_KEY, value ? 1 : 0);
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Listeners run synchronously inside the setter, so their handlers finish before the
        /// setter returns.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
