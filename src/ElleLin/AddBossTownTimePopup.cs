/*
 * Popup view model that lets the player pay diamonds for extra time on a boss town. Its Factory, a
 * Zenject placeholder factory, passes in a ConstructionData carrying the BossTownData, and Zenject
 * injects it into Construct. Start sets the price from config, subscribes to successful purchases
 * and shows the advisor sprite from the boss town's template. A successful buy asks
 * BossTownService to add the configured number of seconds and then plays the out animation. The
 * back action plays the same out animation without any purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class AddBossTownTimePopup : DoozyUIPopupViewModel
    {
        private ConstructionData _constructionData;
        private Teldator.Config.ConfigService _configService;
        private BossTownService _bossTownService;
        private BossTownTemplates _bossTownTemplates;
        [SerializeField]
        private DiamondCostsButton _costsButton;        
        [SerializeField]
        private Image _advisorImage;

        /// <summary>
        /// Other components read this property; for example, the description localizer uses it to
        /// pick its template.
        /// </summary>
        public BossTownData BossTownData
        {
            get
            {
                return _constructionData.BossTownData;
            }
        }

        [Inject]
        private void Construct(ConstructionData data, Teldator.Config.ConfigService configService, BossTownService bossTownService, BossTownTemplates bossTownTemplates)
        {
            _constructionData = data;
            _configService = configService;
            _bossTownService = bossTownService;
            _bossTownTemplates = bossTownTemplates;
        }

        protected override void Start()
        {
            // The base Start runs first, then the costs and the purchase subscription are set up.
            base.Start();
            initCosts();
            _costsButton.OnBuySucessful += onBuy;
            _advisorImage.sprite = _bossTownTemplates.GetTemplateOf(_constructionData.BossTownData.BossTownType).AdditionalBossTownTimeAdvisor;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _costsButton.OnBuySucessful -= onBuy;
        }

        private void onBuy()
        {
            _bossTownService.AddBossTownTime(_constructionData.BossTownData, _configService.BossTownAdditionalTimeInSeconds);
            StartOutAnimation();
        }

        protected override Action getBackAction()
        {
            return StartOutAnimation;
        }

        private void initCosts()
        {
            // The configured price is rounded down, so a value of 12.7 shows and charges 12.
            _costsButton.Costs = Math.Floor(_configService.BossTownCostsToAddTime);
        }

        /// <summary>
        /// Calling Create with a ConstructionData builds the popup and injects that data into
        /// Construct.
        /// </summary>
        public class Factory : PlaceholderFactory<ConstructionData, AddBossTownTimePopup>
        {
        }

        /// <summary>
        /// Holds the boss town for one popup, and its setter is private, so the data is fixed once
        /// the popup is created.
        /// </summary>
        public class ConstructionData
        {
            public ConstructionData(BossTownData bossTownData)
            {
                BossTownData = bossTownData;
            }

            public BossTownData BossTownData { get; private set; }

        }
    }

    
}
