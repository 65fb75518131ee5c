/*
 * Presents the money and glory a town earned while offline, with an optional boost by the
 * service's AdFactor. Depending on UseAds, the boost is offered through a rewarded ad or a diamond
 * purchase. Start subscribes to OnOfflineTimeChange, sets up texts and buttons, and draws the
 * amounts. Every exit path (close, collect, back) grants the earnings, with the boost if it was
 * applied, shows particle effects and plays the out animation. If the earnings become empty,
 * updateUI closes the popup.
 */
using System;
using TMPro;
using UnityEngine;
using Zenject;
using CalraNex;
using Teldator.Config;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ElleLin
{
    public class OfflineTimePopupViewModel : DoozyUIPopupViewModel
    {
        /// <summary>
        /// Localisation keys. The texts they resolve to take the formatted bonus as their format
        /// argument.
        /// </summary>
        private const string _adInfoTextText = "popup.offlineTimeEarnings.adBonus";
        private const string _noAdInfoTextText = "popup.offlineTimeEarnings.noAdBonus";
        private const string _videoAdAlertBonusTextID = "popup.videoAdAlert.bonusText.offlineTimeEarnings";
        private const string _noVideoAdAlertBonusTextID = "popup.noVideoAdAlert.bonusText.offlineTimeEarnings";
        private const string _getBonusTextText = "popup.offlineTimeEarnings.getBonusText";

        private ConstructionData _data;
        private CurrencyFormattingService _currencyFormattingService;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIActionsRepository _uIActionsRepository;
        private OfflineTimeService offlineTimeService;
        private LocalisationService _localisationService;
        private ApplicationSettings _applicationSettings;
        private ConfigService _configService;
        private PremiumTimeService _premiumTimeService;

        [Inject]
        private void Construct(ConstructionData data, CurrencyFormattingService currencyFormattingService, UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository, UIParticleAnimationDataCreationService particleAnimationDataCreator, UIActionsRepository uIActionsRepository, OfflineTimeService offlineTimeService, LocalisationService localisationService, ApplicationSettings applicationSettings, ConfigService configService, PremiumTimeService premiumTimeService)
        {
            _data = data;
            _currencyFormattingService = currencyFormattingService;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _uIActionsRepository = uIActionsRepository;
            this.offlineTimeService = offlineTimeService;
            _localisationService = localisationService;
            _applicationSettings = applicationSettings;
            _configService = configService;
            _premiumTimeService = premiumTimeService;
        }

        protected override void Start()
        {
            base.Start();
            offlineTimeService.OnOfflineTimeChange += updateUI;
            initUI();
            updateUI();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _diamondCostsButton.OnBuySucessful -= applyAdBonus;
            offlineTimeService.OnOfflineTimeChange -= updateUI;
        }

        private void initLocalisation()
        {
            if (_localisationService.IsReady)
            {
                localize();
            }
            else
            {
                _localisationService.AddOnLangageLoadedAction(onLocalizerReady);
            }
        }

        private void onLocalizerReady()
        {
            _localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
            localize();
        }
        private void localize()
        {
            var earnings = _data.TownData.OfflineTimeEarnings;
            // The info text key depends on UseAds, and the bonus percentage fills the format
            // placeholder.
            _adInfoText.text = string.Format(_localisationService.Localize(_applicationSettings.UseAds ? _adInfoTextText : _noAdInfoTextText), formattedAdBonus);
            _getBonusText.text = string.Format(_localisationService.Localize(_getBonusTextText), formattedAdBonus);
        }
        private void initUI()
        {
            localize();
            initButtons();
        }

        private void initButtons()
        {
            // This sequence is the same as the back action, so every way out grants the earnings
            // before the popup leaves.
            UnityAction Close_Action = () =>
            {
                grantEarnings();
                showEffects();
                StartOutAnimation();
            };
            _closeButton.Button.onClick.AddListener(Close_Action);
            _collectButton.Button.onClick.AddListener(Close_Action);

            // The ad button gets applyAdBonus as its first action and an empty lambda as its
            // second.
            _adButton.AddAdActions(applyAdBonus, ()=>{ });
            _diamondCostsButton.OnBuySucessful += applyAdBonus;
            // The diamond price is 0 while the premium bonus is active and otherwise comes from
            // config.
            _diamondCostsButton.Costs = _premiumTimeService.IsBonusActive ? 0 : _configService.ProductionDiamondCostsOfflineEarningsBoost;
            updateButtons();
        }

        /// <summary>
        /// At most one boost offer is visible: the ad button when ads are used, otherwise the
        /// diamond button. Both are hidden once the boost is applied.
        /// </summary>
        private void updateButtons()
        {
            if (_applicationSettings.UseAds)
            {
                _adButtonContainer.gameObject.SetActive(!isAdBonus);
                _diamondCostsButton.gameObject.SetActive(false);
            }
            else
            {
                _adButtonContainer.gameObject.SetActive(false);
                _diamondCostsButton.gameObject.SetActive(!isAdBonus);
            }
        }

        /// <summary>
        /// This overload matches the event signature and ignores the town it receives.
        /// </summary>
        private void updateUI(TownData townData)
        {
            updateUI();
        }

        private void updateUI()
        {
            var earnings = _data.TownData.OfflineTimeEarnings;

            // Empty earnings close the popup immediately and skip the formatting below.
            if (earnings.IsEmpty)
            {
                StartOutAnimation();
                return;
            }

            // The factor only changes what is displayed. For example, AdFactor 2 with 500 money
            // shows 1000, while the granting itself is left to the service.
            double factor = isAdBonus ? offlineTimeService.AdFactor : 1;
            _moneyAmountText.text = _currencyFormattingService.FormatCurrency(factor * earnings.Money, _displayDigitsMoney).FormattedNumberString;
            _gloryAmountText.text = _currencyFormattingService.FormatCurrency(factor * earnings.Glory, _displayDigitsGlory).FormattedNumberString;
            _descriptionPanel.gameObject.SetActive(!isAdBonus);
            _adInfoTextPanel.gameObject.SetActive(!isAdBonus);
            updateButtons();
            localize();
        }

        /// <summary>
        /// For example, an AdFactor of 1.5 gives "+50%".
        /// </summary>
        private string formattedAdBonus => $"+{(offlineTimeService.AdFactor - 1) * 100}%";

        public bool IsAdBonus => isAdBonus;

        protected override Action getBackAction()
        {
            return () =>
            {
                grantEarnings();
                showEffects();
                StartOutAnimation();
            };
        }

        private void grantEarnings()
        {
            var earnings = _data.TownData.OfflineTimeEarnings;
            // Unsubscribing before granting stops any OnOfflineTimeChange raised during the grant
            // from reaching updateUI, which would redraw, or start the out animation if the
            // earnings turned empty.
            offlineTimeService.OnOfflineTimeChange -= updateUI;
            
            if (isAdBonus)
            {
                Debug.Log(GetType().ToString()+ " Is Ad Bonus");
                offlineTimeService.GrantEarningsWithAdBonus(_data.TownData);
            }
            else
            {
                Debug.Log(GetType().ToString() + " Is No Ad Bonus");
                offlineTimeService.GrantEarnings(_data.TownData);
            }
        }

        private void showEffects()
        {
            // Both effects use a fixed amount of 10 regardless of the earnings, and the glory
            // effect targets the worker icon action.
            createUIEffect(_popupMoneyAnimationTemplate, 10, UIActionKey.TownMoneyAmountIconAnimation);
            createUIEffect(_popupGloryAnimationTemplate, 10, UIActionKey.TownWorkerAmountIconAnimation);
        }

        /// <summary>
        /// Shared by the ad reward and the diamond purchase. The flag stays set and the redraw
        /// hides the offers.
        /// </summary>
        private void applyAdBonus()
        {
            isAdBonus = true;
            updateUI();
        }
        
        private void createUIEffect(UIParticleAnimationTemplate template, double amount, UIActionKey target)
        {
            UIParticleAnimationData animationData = _particleAnimationDataCreator.Create(template, (float)amount, UIParticleType.WorldParticle, _uIActionsRepository.GetAction(target));
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(animationData);
        }

        public override string GetIdentifier()
        {
            throw new NotImplementedException();
        }

        public class Factory : PlaceholderFactory<ConstructionData, OfflineTimePopupViewModel> 
        {
        }

        public class ConstructionData
        {
            public ConstructionData(TownData townData)
            {
                TownData = townData;
            }

            public TownData TownData { get; private set; }
        }

        [SerializeField] private TextMeshProUGUI _moneyAmountText;
        [SerializeField] private TextMeshProUGUI _gloryAmountText;
        [SerializeField] private AdButton _adButton;
        [SerializeField] private DiamondCostsButton _diamondCostsButton;
        [SerializeField] private AnimatedButton _closeButton;
        [SerializeField] private AnimatedButton _collectButton;
        [SerializeField] private RectTransform _adButtonContainer;
        [SerializeField] private RectTransform _descriptionPanel;
        [SerializeField] private RectTransform _adInfoTextPanel;
        [SerializeField] private TextMeshProUGUI _adInfoText;
        [SerializeField] private TextMeshProUGUI _getBonusText;
        [SerializeField] private UIParticleAnimationTemplate _popupMoneyAnimationTemplate;
        [SerializeField] private UIParticleAnimationTemplate _popupGloryAnimationTemplate;

        [SerializeField, Range(3,10)] private int _displayDigitsMoney = 3;
        [SerializeField, Range(3, 10)] private int _displayDigitsGlory = 3;

        /// <summary>
        /// False until a boost is bought, and it decides both the displayed factor and which grant
        /// method runs.
        /// </summary>
        private bool isAdBonus;
    }

}
