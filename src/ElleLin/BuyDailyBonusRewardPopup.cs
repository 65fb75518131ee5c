/*
 * Popup that sells one daily bonus reward for diamonds. Zenject injects the card data, the reward
 * index and the services it needs. Start sets the button's price from config and subscribes to the
 * buy outcomes, and OnDestroy unsubscribes. A successful buy plays a sound, unhides the reward at
 * that index if it was hidden, marks the bonus claimable and animates out. A failed buy animates
 * out and also runs the back action.
 */
using System;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BuyDailyBonusRewardPopup : DoozyUIPopupViewModel
    {

        private ConstructionData _constructionData;
        private ConfigService _configService;
        private SoundService _soundService;
        private BackActionService _backActionService;
        
        [SerializeField]
        private DiamondCostsButton _costsButton;
        [SerializeField]
        private AudioClip _explosionOnClaim;

        public DailyBonusCardData DailyBonusCardData => _constructionData.DailyBonusCardData;
        
        [Inject]
        private void Construct(
            ConstructionData data, 
            ConfigService configService, 
            SoundService soundService, 
            BackActionService backActionService)
        {
            _constructionData = data;
            _configService = configService;
            _soundService = soundService;
            _backActionService = backActionService;
        }

        protected override void Start()
        {
            base.Start();
            initCosts();
            _costsButton.OnBuySucessful += onBuy;
            _costsButton.OnBuyFailed += onBuyFail;
        }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _costsButton.OnBuySucessful -= onBuy;
            _costsButton.OnBuyFailed -= onBuyFail;
        }

        private void onBuy()
        {
            _soundService.PlayInstancedSound(_explosionOnClaim);
            if (DailyBonusCardData.IndecesOfHiddenRewards.Contains(_constructionData.Index))
            {
                DailyBonusCardData.RemoveIndecesOfHiddenRewards(_constructionData.Index);
            }

            // Setting this raises a DailyBonusClaimable change that observers of the card, such as
            // the reward progress bar, react to.
            DailyBonusCardData.DailyBonusClaimable = true;
            StartOutAnimation();
        }

        private void onBuyFail()
        {
            StartOutAnimation();
            _backActionService.PerformBackAction();
        }

        /// <summary>
        /// The system back action only plays the out animation, without the extra PerformBackAction
        /// that a failed buy triggers.
        /// </summary>
        protected override Action getBackAction() => StartOutAnimation;

        private void initCosts()
        {
            // Math.Floor drops any fractional part of the configured cost, so 12.7 becomes 12
            // diamonds.
            _costsButton.Costs = Math.Floor(_configService.BuyDailyBonusRewardDiamondCosts);
        }

        /// <summary>
        /// Pair passed in through injection: the card whose reward is bought, and the index that is
        /// checked against its hidden-reward list.
        /// </summary>
        public class ConstructionData
        {
            public ConstructionData(DailyBonusCardData dailyBonusCardData, int index)
            {
                DailyBonusCardData = dailyBonusCardData;
                Index = index;
            }
            public DailyBonusCardData DailyBonusCardData { get; private set; }
            public int Index { get; private set; }
        }
    }
}
