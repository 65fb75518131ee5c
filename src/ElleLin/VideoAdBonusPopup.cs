/*
 * Popup offering a timed production bonus. The bonus is earned by watching an ad or, when ads are
 * off, by paying diamonds, and the diamond price is 0 while a premium bonus is active. Zenject
 * creates the popup with ConstructionData that holds the ITimedBonus to show. Start wires the
 * buttons, loads localized templates and renders the view, then listens to the bonus's
 * PropertyChanged so that every change re-renders. updateView chooses the active or inactive texts
 * by whether the bonus expiry is still in the future. While the bonus is active, a countdown
 * coroutine runs on the shared _processor and re-renders the view when time runs out.
 */
using System.Collections;
using TMPro;
using UnityEngine;


namespace ElleLin
{
    public class VideoAdBonusPopup : DoozyUIPopupViewModel
    {
        /// <summary>
        /// Create takes the ConstructionData and returns the popup instance.
        /// </summary>
        public class Factory : Zenject.PlaceholderFactory<VideoAdBonusPopup.ConstructionData, VideoAdBonusPopup> { }

        /// <summary>
        /// Localisation keys used for both descriptions instead of the inspector IDs when
        /// ApplicationSettings.UseAds is false.
        /// </summary>
        private const string _noAdsBonusActive = "popup.noAdBonus.production.descriptionBonusActive";
        private const string _noAdsBonusInactive = "popup.noAdBonus.production.descriptionBonusInactive";

        private VideoAdBonusPopup.ConstructionData _data;
        private TimeFormattingService _timeFormatter;
        private LocalisationService _localisationService;
        private ProductionBonusService _productionBonusService;
        private ApplicationSettings _applicationSettings;
        private Teldator.Config.ConfigService _configService;
        private PremiumTimeService _premiumTimeService;

        [SerializeField] private AdButton _adButton;
        [SerializeField] private GameObject _adButtonBase;
        [SerializeField] private DiamondCostsButton _diamondCostsButton;
        [SerializeField] private AnimatedButton _closeButton;
        [Header("Texts")]
        [SerializeField] private TextMeshProUGUI _descriptionTextBonusActive;
        [SerializeField] private string _descriptionTextBonusActiveLocalisationID;
        [SerializeField] private TextMeshProUGUI _descriptionTextBonusInactive;
        [SerializeField] private string _descriptionTextBonusInactiveLocalisationID;
        [SerializeField] private TextMeshProUGUI _usesText;
        [SerializeField] private string _usesTextLocalisationID;
        [SerializeField] private TextMeshProUGUI _timeBonusActiveText;
        [SerializeField] private string _timeBonusActiveLocalisationID;
        [SerializeField] private TextMeshProUGUI _bonusReceivedText;
        [SerializeField] private string _bonusReceivedTextLocalisationID;
        [SerializeField] private TextMeshProUGUI _descriptionPremiumActiveText;
        [SerializeField] private string _descriptionPremiumActiveID;

        /// <summary>
        /// Set when the bonus is granted from this popup, by ad or by purchase. It only controls
        /// the "received" text and is never reset.
        /// </summary>
        private bool _adWatched;
        /// <summary>
        /// Translated strings are cached as format templates; while one is empty, updateTexts shows
        /// the raw localisation ID instead.
        /// </summary>
        private string _translatedDescriptionTextBonusActive;
        private string _translatedDescriptionTextBonusInactive;
        private string _translatedUsesText;
        private string _translatedTimeBonusActiveText;
        private string _translatedBonusReceivedText;
        private string _translatedDescriptionPremiumActive;
        /// <summary>
        /// Handle of the countdown running on _processor, kept so that updateView and OnDestroy can
        /// stop it.
        /// </summary>
        private Coroutine _timerCoroutine;

        [Zenject.Inject]
        private void Construct(
            VideoAdBonusPopup.ConstructionData data,
            TimeFormattingService timeFormatter,
            LocalisationService localisationService,
            ProductionBonusService productionBonusService,
            ApplicationSettings applicationSettings,
            Teldator.Config.ConfigService configService,
            PremiumTimeService premiumTimeService)
        {
            _data = data;
            _timeFormatter = timeFormatter;
            _localisationService = localisationService;
            _productionBonusService = productionBonusService;
            _applicationSettings = applicationSettings;
            _configService = configService;
            _premiumTimeService = premiumTimeService;
        }

        protected override void Start()
        {
            base.Start();
            _closeButton.Button.onClick.AddListener(new UnityEngine.Events.UnityAction(handleCloseButtonPressed));
            initButtons();
            initLocalisation();
            updateView();
            // The handler is added after the first render, so only later changes to the bonus
            // trigger updateView.
            _data.Bonus.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(onBonusChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops only coroutines owned by this component. The countdown lives on _processor and
            // is stopped separately below, with null checks because it may never have started.
            StopAllCoroutines();

            _data.Bonus.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(onBonusChanged);
            if (_timerCoroutine != null && _processor != null)
            {
                _processor.StopCoroutine(_timerCoroutine);
            }
            // Detaches the purchase handler added in initButtons.
            _diamondCostsButton.OnBuySucessful -= handleAdWatched;
        }

        private void initLocalisation()
        {
            if (_localisationService.IsReady)
            {
                localize();
            }
            else
            {
                // Until the language loads, updateView shows the raw IDs; onLocalizerReady later
                // replaces them with translations.
                _localisationService.AddOnLangageLoadedAction(new System.Action(onLocalizerReady));
            }
        }

        private void onLocalizerReady()
        {
            // Removing a new Action for the same method matches the registered one, so this
            // callback fires only once.
            _localisationService.RemoveOnLanguageLoadedAction(new System.Action(onLocalizerReady));
            localize();
        }

        private void localize()
        {
            _translatedDescriptionTextBonusInactive = _localisationService.Localize(_applicationSettings.UseAds ? _descriptionTextBonusInactiveLocalisationID : _noAdsBonusInactive);
            _translatedDescriptionTextBonusActive = _localisationService.Localize(_applicationSettings.UseAds ? _descriptionTextBonusActiveLocalisationID : _noAdsBonusActive);

            _translatedUsesText = _localisationService.Localize(_usesTextLocalisationID);
            _translatedTimeBonusActiveText = _localisationService.Localize(_timeBonusActiveLocalisationID);
            _translatedBonusReceivedText = _localisationService.Localize(_bonusReceivedTextLocalisationID);
            _translatedDescriptionPremiumActive = _localisationService.Localize(_descriptionPremiumActiveID);
            // Re-renders immediately so the texts switch from raw IDs to translations.
            updateTexts();
        }

        private void initButtons()
        {
            _diamondCostsButton.OnBuySucessful += handleAdWatched;
            // While the premium bonus is active the diamond price is 0; otherwise the price comes
            // from the config service.
            _diamondCostsButton.Costs = !_premiumTimeService.IsBonusActive ? _configService.ProductionDiamondCostsForAdBonus : 0;
            // An ad watched to the end grants the bonus through the same handler as a diamond
            // purchase.
            _adButton.AddAdActions(new System.Action(handleAdWatched), new System.Action(handleAdCanceled));

            // Only one way to earn the bonus is shown: the ad button when ads are enabled, the
            // diamond button otherwise.
            if (_applicationSettings.UseAds)
            {
                _adButtonBase.SetActive(true);
                _diamondCostsButton.gameObject.SetActive(false);
            }
            else
            {
                _adButtonBase.SetActive(false);
                _diamondCostsButton.gameObject.SetActive(true);
            }
        }
        protected override System.Action getBackAction()
        {
            // The back action only plays the out animation, the same as the close button.
            return new System.Action(StartOutAnimation);
        }

        private void onBonusChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            updateView();
        }

        private void handleAdWatched()
        {
            // The flag is set before granting, so any re-render that happens during the grant
            // already shows the received text.
            _adWatched = true;
            _productionBonusService.GrantBonus();
        }

        private void handleAdCanceled()
        {
        }

        private void handleCloseButtonPressed()
        {
            StartOutAnimation();
        }

        private void updateView()
        {
            base.StopAllCoroutines();

            // byAd is true only while the expiry is strictly in the future. An expiry 90 s ahead
            // gives 90 > 0 and the active layout, while an expiry at or before now gives the
            // inactive layout.
            bool byAd = (_data.Bonus.Expires - TimeSyncService.Instance.Now).TotalSeconds > 0;
            // Once _adWatched is set, the received text stays visible even after the bonus
            // expires.
            _bonusReceivedText.gameObject.SetActive(_adWatched);
            _descriptionTextBonusActive.gameObject.SetActive(byAd);
            _descriptionTextBonusInactive.gameObject.SetActive(!byAd);
            _timeBonusActiveText.gameObject.SetActive(byAd);
            updateTexts();

            if (byAd)
            {
                // updateView clears this component's coroutines; a timer already started on
                // _processor is stopped here before the new one starts.
                if (_timerCoroutine != null)
                {
                    _processor.StopCoroutine(_timerCoroutine);
                }
                _timerCoroutine = _processor.StartCoroutine(updateTimer());
            }
            // The diamond button is usable only while uses remain; RemainingUses of 0 disables it.
            _diamondCostsButton.UiButton.Interactable = _productionBonusService.RemainingUses > 0;
        }

        private void updateTexts()
        {
            // BonusTime is scaled by 1/3600 before formatting, so 7200 is shown as 2. Each line
            // falls back to its raw localisation ID when its translation is empty.
            _descriptionTextBonusActive.text = string.IsNullOrEmpty(_translatedDescriptionTextBonusActive) ? _descriptionTextBonusActiveLocalisationID : string.Format(_translatedDescriptionTextBonusActive, _productionBonusService.BonusTime / 3600f);
            _descriptionTextBonusInactive.text = string.IsNullOrEmpty(_translatedDescriptionTextBonusInactive) ? _descriptionTextBonusInactiveLocalisationID : string.Format(_translatedDescriptionTextBonusInactive, _productionBonusService.ValueIfBonusActive, _productionBonusService.BonusTime / 3600f);
            _usesText.text = string.IsNullOrEmpty(_translatedUsesText) ? _usesTextLocalisationID : string.Format(_translatedUsesText, _productionBonusService.RemainingUses);
            _bonusReceivedText.text = string.IsNullOrEmpty(_translatedBonusReceivedText) ? _bonusReceivedTextLocalisationID : string.Format(_translatedBonusReceivedText, _productionBonusService.ValueIfBonusActive);
            // The active-time line gets 0 as its time argument here; while the bonus runs,
            // updateTimer overwrites it with the formatted remaining time.
            _timeBonusActiveText.text = string.IsNullOrEmpty(_translatedTimeBonusActiveText) ? _timeBonusActiveLocalisationID : string.Format(_translatedTimeBonusActiveText, 0, _productionBonusService.ValueIfBonusActive);
            _descriptionPremiumActiveText.text = string.IsNullOrEmpty(_translatedDescriptionPremiumActive) ? _descriptionPremiumActiveID : string.Format(_translatedDescriptionPremiumActive, _productionBonusService.ValueIfBonusActive, _productionBonusService.BonusTime / 3600f);
        }

        private IEnumerator updateTimer()
        {
            // Seconds until expiry, measured against the synced clock. A value of 3725 is passed
            // to FormatTime as 3725f.
            double timeActive = (_data.Bonus.Expires - TimeSyncService.Instance.Now).TotalSeconds;
            while (timeActive > 0)
            {
                // The text is written before the remaining time is recomputed, so each frame shows
                // the value measured at the end of the previous iteration.
                _timeBonusActiveText.text = string.IsNullOrEmpty(_translatedTimeBonusActiveText) ? _timeBonusActiveLocalisationID : string.Format(_translatedTimeBonusActiveText, _timeFormatter.FormatTime((float)timeActive, true), _productionBonusService.ValueIfBonusActive);
                timeActive = (_data.Bonus.Expires - TimeSyncService.Instance.Now).TotalSeconds;
                // Yields once per frame, so the countdown text is refreshed every frame rather
                // than once a second.
                yield return new UnityEngine.WaitForEndOfFrame();
            }
            // When time runs out, updateView re-renders the view with the current expiry check,
            // which switches to the inactive layout once the expiry has passed.
            updateView();
        }

        /// <summary>
        /// Data injected into the popup: the timed bonus whose expiry drives the layout and the
        /// countdown, and whose PropertyChanged triggers re-rendering.
        /// </summary>
        public class ConstructionData
        {
            public ITimedBonus Bonus { get; private set; }

            public ConstructionData(ITimedBonus bonus)
            {
                Bonus = bonus;
            }

        }
    }
}
