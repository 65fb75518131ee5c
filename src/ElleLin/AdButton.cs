/*
 * Drives a rewarded-video button. Every frame it decides whether the button can be pressed,
 * recolors it, and swaps between its label and a cooldown countdown. A click either plays the
 * video at once or, if the user has not yet allowed video ads, opens a consent popup. The popup's
 * confirm action stores the permission and then plays the video. Owners supply the reward and
 * cancel callbacks through AddAdActions. A watched ad records the watch with the timing service,
 * which starts the cooldown, and then runs the reward callback.
 */
using UnityEngine;
using CalraNex;
using TMPro;
using System;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    public class AdButton : MonoBehaviour
    {
        private AdTimingService _adTimingService;
        private VideoAdAlertPopup _videoAdAlertPopupPrefab;
        private PrefabFactory _prefabFactory;
        private BackActionService _backActionService;
        private Ads _ads;
        private UserData _userData;

        [SerializeField]
        private AnimatedButton _button;

        [SerializeField]
        protected TextMeshProUGUI _adButtonText;

        [SerializeField]
        protected TextMeshProUGUI _adButtonCountDownText;

        public AnimatedButton Button
        {
            get { return _button; }
        }

        [SerializeField]
        protected Color _inactiveAdButtonColor = Color.grey;

        [SerializeField]
        protected Color _activeAdButtonColor = new Color(
            0.65f,
            0.89f,
            0.24f,
            1f
        );

        private bool _inactive;
        /// <summary>
        /// Reward and cancel callbacks from AddAdActions. While _adWatched is null, the button
        /// stays non-interactable.
        /// </summary>
        private Action _adWatched;
        private Action _adCanceled;
        /// <summary>
        /// Popup made by createVideoAdAlertPopup. While this reference is non-null, no further
        /// popup is created.
        /// </summary>
        private VideoAdAlertPopup _alertPopup;

        [Inject]
        private void Construct(
            AdTimingService adTimingService,
            VideoAdAlertPopup videoAdAlertPopupPrefab,
            PrefabFactory prefabFactory,
            BackActionService backActionService,
            Ads ads,
            KingdomDataRepository kingdomDataRepository
        )
        {
            _adTimingService = adTimingService;
            _videoAdAlertPopupPrefab = videoAdAlertPopupPrefab;
            _prefabFactory = prefabFactory;
            _backActionService = backActionService;
            _ads = ads;
            // Only the user data object is kept, so permission reads and writes go to the data
            // object held when injection ran.
            _userData = kingdomDataRepository.Data.UserData;
        }

        private void Start() 
        {
            // Runs once before the first Update so the button starts in the right state.
            checkButtonStatus();
            _button.OnClick += checkAdsActivatedByUser;    
        }

        private void OnDestroy()
        {
           _button.OnClick -= checkAdsActivatedByUser; 
        }

        private void Update() 
        {
            // Polled every frame because cooldown expiry and ad availability are not pushed to
            // this component.
            checkButtonStatus();    
        }

        protected virtual void checkButtonStatus()
        {
            bool adOnCooldown = _adTimingService.CheckAdOnCooldown();

            // Example: the cooldown is over and callbacks are set, but ads are unavailable. The
            // result is false, so the button greys out and both texts are hidden.
            bool shouldBeInteractable = !adOnCooldown && !_inactive && _adWatched != null && _ads.IsAdsAvailable;


            _button.Button.interactable = shouldBeInteractable;
            _adButtonText.gameObject.SetActive(shouldBeInteractable);
            // The countdown text follows the cooldown alone, so during a cooldown it shows while
            // the label hides.
            _adButtonCountDownText.gameObject.SetActive(adOnCooldown);

            _button.Button.image.color = shouldBeInteractable ? _activeAdButtonColor : _inactiveAdButtonColor;
            if(adOnCooldown)
                updateCountDownTimer();
        }

        private void showVideo()
        {
            // The first two callbacks given to Show both lead to handleAdWatched, and the third
            // leads to handleAdCancled.
            _ads.Show("rewardedVideo", p => 
            {
                handleAdWatched();
            }, p => {
                handleAdWatched();
            }, p => {
                handleAdCancled();
            });
        }     

        private void checkAdsActivatedByUser()
        {
            if(_userData.VideoAdsPermited)
                showVideo();
            else 
                createVideoAdAlertPopup();
        }   

        private void activateAds()
        {
            // Permission is stored before the video plays, so later clicks skip the popup.
            _userData.VideoAdsPermited = true;

            showVideo();

            _backActionService.PerformBackAction();
        }  

        private void createVideoAdAlertPopup()
        {
            if (_alertPopup != null)
                return;

            // activateAds becomes the popup's confirm action.
            var data = new VideoAdAlertPopup.ConstructionData(activateAds);
            _alertPopup = _prefabFactory.Create<VideoAdAlertPopup, VideoAdAlertPopup.ConstructionData>(_videoAdAlertPopupPrefab, data);
        }
        

        public void GetBonusWithoutAd()
        {
            // Same effect as a watched ad, cooldown included, without calling Ads.Show.
            _adTimingService.AdWatched();
            _adWatched();
        }      

        private void handleAdWatched()
        {
            Debug.Log("Handle Ad Watched");
            // The cooldown is started before the reward callback runs.
            _adTimingService.AdWatched();
            _adWatched();
        }

        private void handleAdCancled()
        {
            _adCanceled();
        }

        private void updateCountDownTimer()
        {
            _adButtonCountDownText.text = _adTimingService.GetCountDownText();
        }
       
        
        public void AddAdActions(Action onAdWatched, Action onAdCanceled)
        {
           // Each call replaces both callbacks. Passing null for onAdWatched makes the button
           // non-interactable again.
           _adWatched = onAdWatched;
           _adCanceled = onAdCanceled;
        }
        
    }
}
