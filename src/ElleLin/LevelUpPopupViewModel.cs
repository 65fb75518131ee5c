/*
 * Level-up popup for a town, showing the money and worker bonuses computed by LevelUpBonusService.
 * A successful diamond purchase applies the bonuses, sends particle effects toward the town's
 * money and worker icons, resets the bonus data and closes. The close button and the back action
 * both go to onClose. The first onClose opens a one-time warning popup, and the second resets the
 * bonus data without applying it and closes. The collect button click is broadcast as an event
 * through MessagingService.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Zenject;
using CalraNex;
using UnityEngine.UI;

namespace ElleLin
{
    public class LevelUpPopupViewModel : DoozyUIPopupViewModel
    {
        [Inject]
        private void Construct(ConstructionData data, CurrencyFormattingService currencyFormattingService, LevelUpBonusService levelBonusService, UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository, UIParticleAnimationDataCreationService particleAnimationDataCreator, UIActionsRepository uIActionsRepository, MessagingService messager,PrefabFactory prefabFactory , BackActionService backActionService)
        {
            _constructionData = data;
            _currencyFormattingService = currencyFormattingService;
            _levelBonusService = levelBonusService;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _uIActionsRepository = uIActionsRepository;
            _messager = messager;
            _prefabFactory = prefabFactory;
            _backActionService = backActionService;
        }

        protected override void Start()
        {
            base.Start();
            initView();
            _diamondCostsButton.OnBuySucessful += handleBuy;
            _diamondCostsButton.OnClick += handleCollectButtonClicked;
            // The diamond price is computed from the town data once, when the popup starts.
            _diamondCostsButton.Costs = _levelBonusService.CalculateDiamondCostsForBonus(_constructionData.TownData);
            _closeButton.Button.onClick.AddListener(onClose);
            // Registering with the back service routes the device back action to onClose.
            // OnDestroy removes the registration.
            _backActionService.AddBackAction(onClose);
        }

        private void initView()
        {
            setEarnedText();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _diamondCostsButton.OnBuySucessful -= handleBuy;
            _diamondCostsButton.OnClick -= handleCollectButtonClicked;
            _backActionService.RemoveBackAction(onClose);
        }

        private void handleCollectButtonClicked()
        {
            _messager.Broadcast(GeneralEvents.PopupCollectButtonTaped.ToString());
        }

        private void handleBuy()
        {
           _levelBonusService.ApplyLevelUpBoni(_constructionData.TownData);
            // The bonus amounts for the effects are read after the bonuses are applied but before
            // ResetLevelUpBoniData clears the data.
            createUIEffect(_popupMoneyAnimationTemplate, _levelBonusService.CalculateMoneyBonus(_constructionData.TownData), UIActionKey.TownMoneyAmountIconAnimation);
            createUIEffect(_popupWorkerAnimationTemplate, _levelBonusService.CalculateWorkerBonus(_constructionData.TownData), UIActionKey.TownWorkerAmountIconAnimation);
            _levelBonusService.ResetLevelUpBoniData(_constructionData.TownData);
            StartOutAnimation();
        }

        private void onClose()
        {
            // The first call only shows the warning and sets the flag. A second call, from the
            // close button or back, really closes and forfeits the bonus.
            if (_warningDisplayedBefore)
                close();
            else
            {
                createWarningPopup();
            }
        }
        private void setEarnedText()
        {
            // Bonuses are floored before display, so 12.7 shows as "+12", and a bonus of 0.9
            // floors to 0 and hides its panel.
            double money = Math.Floor(_levelBonusService.CalculateMoneyBonus(_constructionData.TownData));
            _moneyAmountText.text = "+" + _currencyFormattingService.FormatCurrency(money, _displayDigitsMoney).FormattedNumberString;
            _moneyPanel.gameObject.SetActive(money > 0);
            double worker = Math.Floor(_levelBonusService.CalculateWorkerBonus(_constructionData.TownData));
            // Workers are shown as a plain floored number without currency formatting.
            _workersAmountText.text = "+" + worker;
            _workerPanel.gameObject.SetActive(worker > 0);
        }

        private void close()
        {
            _levelBonusService.ResetLevelUpBoniData(_constructionData.TownData);
            StartOutAnimation();
        }

        private void createWarningPopup()
        {
            _prefabFactory.Create(_oneTimeChanceWarningPopup);
           
            _warningDisplayedBefore = true;
        }

        protected override Action getBackAction()
        {
            return onClose;
        }

        private void createUIEffect(UIParticleAnimationTemplate template, double amount, UIActionKey target)
        {
            // The amount is narrowed to float for the particle data, and the target action is
            // looked up from the UI action key.
            UIParticleAnimationData animationData = _particleAnimationDataCreator.Create(template, (float)amount, UIParticleType.WorldParticle, _uIActionsRepository.GetAction(target));
            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(animationData);
        }

        public override string GetIdentifier()
        {
            throw new NotImplementedException();
        }
        
        public TownData TownData => _constructionData.TownData;


        public class Factory : PlaceholderFactory<ConstructionData, LevelUpPopupViewModel>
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

        private ConstructionData _constructionData;
        private BackActionService _backActionService;

        private CurrencyFormattingService _currencyFormattingService;
        private LevelUpBonusService _levelBonusService;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIActionsRepository _uIActionsRepository;
        private MessagingService _messager;

        [SerializeField, Range(3, 10)] private int _displayDigitsMoney = 3;
        private PrefabFactory _prefabFactory;

        [SerializeField] private TextMeshProUGUI _workersAmountText;
        [SerializeField] private TextMeshProUGUI _moneyAmountText;

        [SerializeField] private Image _moneyIcon;
        [SerializeField] private Image _workerIcon;
        [SerializeField] private RectTransform _workerPanel;
        [SerializeField] private RectTransform _moneyPanel;

        [SerializeField] private DiamondCostsButton _diamondCostsButton;
        [SerializeField] private AnimatedButton _closeButton;

        [SerializeField] private UIParticleAnimationTemplate _popupMoneyAnimationTemplate;
        [SerializeField] private UIParticleAnimationTemplate _popupWorkerAnimationTemplate;

        [SerializeField] private OneTimeChancePopup _oneTimeChanceWarningPopup;

        /// <summary>
        /// Set once the warning has been shown, and never cleared, so the warning appears at most
        /// once per popup instance.
        /// </summary>
        private bool _warningDisplayedBefore = false;
    }
}
