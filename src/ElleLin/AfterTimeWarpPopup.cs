/*
 * Reports what was earned after a time warp: formatted money and glory amounts plus a description
 * and earnings text supplied by the caller. Construct receives that data before Start fills the
 * texts and hooks both buttons to onSubmit. The back action also returns onSubmit, so every way
 * out runs the caller's submit action. Submitting can also spawn particles that fly to the town
 * money and worker icons, and it broadcasts a collect message. OnDestroy removes the button
 * handlers.
 */
using System;
using Facebook.Unity;
using CalraNex;
using TMPro;
using UnityEngine;
using DoozyUI;
using Zenject;

namespace ElleLin
{
    public class AfterTimeWarpPopup : DoozyUIPopupViewModel
    {
        /// <summary>
        /// The value only names the variant through GetIdentifier: Town gives "Town" and Region
        /// gives "Region".
        /// </summary>
        public enum ConstructionOption
        {
            Unset = 0,
            Town = 1,
            Region = 2,
        }
        
        public class Factory : PlaceholderFactory<string, ConstructionData, AfterTimeWarpPopup> { }
		
        public class ConstructionData
        {
            /// <summary>
            /// onSubmit invokes SubmitAction without a null check, so callers must pass an action.
            /// SpawnParticles gates both particle effects.
            /// </summary>
            public ConstructionData(Action submitAction, string descriptionText, double earnedMoney, double earnedGlory, string earningsText, bool spawnParticles)
            {
                DescriptionText = descriptionText;
                EarnedMoney = earnedMoney;
                EarnedGlory = earnedGlory;
                EarningsText = earningsText;
                SubmitAction = submitAction;
                SpawnParticles = spawnParticles;
            }

            public string DescriptionText { get; private set; }
            public double EarnedMoney { get; private set; }
            public double EarnedGlory { get; private set; }
            public string EarningsText { get; private set; }
            public Action SubmitAction { get; private set; }
            public bool SpawnParticles { get; private set; }
        }

        protected ConstructionData _constructionData;
        
        private CurrencyFormattingService _currencyFormattingService;
        private UIParticleAnimationsDataRepository _uIParticleAnimationsDataRepository;
        private UIParticleAnimationDataCreationService _particleAnimationDataCreator;
        private UIActionsRepository _uIActionsRepository;
        private MessagingService _messager;
        
        [SerializeField] private ConstructionOption _constructionID = default;
        [SerializeField] private TextMeshProUGUI _moneyAmountText;
        [SerializeField] private TextMeshProUGUI _gloryAmountText;
        [SerializeField] private TextMeshProUGUI _descriptionText;
        [SerializeField] private TextMeshProUGUI _earningsText;
        [SerializeField] private AnimatedButton _submitButton;
        [SerializeField] private AnimatedButton _closeButton;
        [SerializeField] private UIParticleAnimationTemplate _popupMoneyAnimationTemplate;
        [SerializeField] private UIParticleAnimationTemplate _popupGloryAnimationTemplate;
        /// <summary>
        /// Digit counts handed to the currency formatter, limited to 3–10 in the inspector. Money
        /// and glory can use different counts.
        /// </summary>
        [SerializeField, Range(3, 10)] private int _displayDigitsMoney = 3;
        [SerializeField, Range(3, 10)] private int _displayDigitsGlory = 3;

        [Inject]
        private void Construct(
            ConstructionData data, 
            CurrencyFormattingService currencyFormattingService,
            UIParticleAnimationsDataRepository uIParticleAnimationsDataRepository,
            UIParticleAnimationDataCreationService particleAnimationDataCreator,
            UIActionsRepository uIActionsRepository,
            MessagingService messager)
        {
            _constructionData = data;
            _currencyFormattingService = currencyFormattingService;
            _uIParticleAnimationsDataRepository = uIParticleAnimationsDataRepository;
            _particleAnimationDataCreator = particleAnimationDataCreator;
            _uIActionsRepository = uIActionsRepository;
            _messager = messager;
        }

        protected override void Start()
        {
            base.Start();
            setEarnedText();
            _descriptionText.text = _constructionData.DescriptionText;
            _earningsText.text = _constructionData.EarningsText;
            _submitButton.OnClick += onSubmit;
            _closeButton.OnClick += onSubmit;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _submitButton.OnClick -= onSubmit;
            _closeButton.OnClick -= onSubmit;
        }

        private void setEarnedText()
        {
            // Only the formatted string of each result is displayed.
            CurrencyFormattingService.FormattingResult formatedMoney = _currencyFormattingService.FormatCurrency(_constructionData.EarnedMoney, _displayDigitsMoney);
            _moneyAmountText.text = formatedMoney.FormattedNumberString;

            CurrencyFormattingService.FormattingResult formatedGlory = _currencyFormattingService.FormatCurrency(_constructionData.EarnedGlory, _displayDigitsGlory);
            _gloryAmountText.text = formatedGlory.FormattedNumberString;
        }

        protected override Action getBackAction()
        {
            return onSubmit;
        }

        public override string GetIdentifier()
        {
            return _constructionID.ToString();
        }

        private void onSubmit()
        {
            // The out animation starts before the caller's action runs. If SubmitAction throws,
            // the effects and the broadcast after it are skipped.
            StartOutAnimation();
            _constructionData.SubmitAction();
            createUIEffect(_popupMoneyAnimationTemplate, _constructionData.EarnedMoney, UIActionKey.TownMoneyAmountIconAnimation);
            // Glory particles go to the worker amount icon and money particles to the money icon.
            createUIEffect(_popupGloryAnimationTemplate, _constructionData.EarnedGlory, UIActionKey.TownWorkerAmountIconAnimation);
            // The message key is the enum member's name, so listeners subscribe by that string.
            _messager.Broadcast(GeneralEvents.PopupCollectButtonTaped.ToString());
        }

        private void createUIEffect(UIParticleAnimationTemplate template, double amount, UIActionKey target)
        {
            // With particles off, nothing is created or queued.
            if(!_constructionData.SpawnParticles) return;

            // The amount is narrowed from double to float. The target is resolved from the UI
            // actions repository by key, and the resulting data is queued for playback.
            var animationData = _particleAnimationDataCreator.Create
            (
                template, 
                (float)amount, 
                UIParticleType.WorldParticle,
                _uIActionsRepository.GetAction(target)
            );

            _uIParticleAnimationsDataRepository.AnimationsData.PushAnimationData(animationData);
        }
    }
}
