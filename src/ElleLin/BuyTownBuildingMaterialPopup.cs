/*
 * Offers to buy a town's missing building material with diamonds and then start building the town.
 * Start computes the shortfall and its diamond price. A successful purchase adds that shortfall to
 * the parent's material stock, starts the build and closes the popup. OnDestroy unsubscribes the
 * purchase handler.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BuyTownBuildingMaterialPopup : DoozyUIPopupViewModel
    {
        public class ConstructionData
        {
            public ConstructionData(TownData townData)
            {
                this.TownData = townData;
            }
            
            public TownData TownData { get; private set; }
        }
        
        public class Factory : PlaceholderFactory<ConstructionData, BuyTownBuildingMaterialPopup> {}

        [SerializeField] private DiamondCostsButton _costsButton;

        public event Action OnMissingBuildingMaterialChange;

        private double _missingBuildingMatieral;
        private ConstructionData _constructionData;
        private CurrencyExchangeService _exchangeService;
        private RegionTownsService _regionTownService;
        private Teldator.Config.ConfigService _configService;

        public double MissingBuildingMatieral
        {
            get => _missingBuildingMatieral;
            // Raises OnMissingBuildingMaterialChange only when the value actually changes.
            // initCosts writes the backing field directly, so the initial value raises no event.
            set
            {
                if(_missingBuildingMatieral == value) return;
				_missingBuildingMatieral = value;
				if(OnMissingBuildingMaterialChange != null) 
					OnMissingBuildingMaterialChange();
            }
        }

        public TownData TownData => _constructionData.TownData;

        [Inject]
        private void Construct(ConstructionData data, 
            CurrencyExchangeService exchangeService,
            RegionTownsService regionTownService,
            Teldator.Config.ConfigService configService)
        {
            _constructionData = data;
            _exchangeService = exchangeService;
            _regionTownService = regionTownService;
            _configService = configService;
        }

        protected override void Start()
        {
            base.Start();
            initCosts();
            _costsButton.OnBuySucessful += onBuy;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _costsButton.OnBuySucessful -= onBuy;
        }

        private void onBuy()
        {
            // Adds exactly the shortfall computed in initCosts, which is not recomputed at
            // purchase time, so the stock reaches the cost that was read in Start.
            _constructionData.TownData.DataParent.ParentData.TownBuildCurrencyAmount += _missingBuildingMatieral;
            _regionTownService.StartBuildingTown(_constructionData.TownData);
            StartOutAnimation();
        }

        protected override Action getBackAction()
        {
            return StartOutAnimation;
        }

        private void initCosts()
        {
            // The shortfall is the configured build cost for this region and town minus the
            // material already held. A cost of 500 with 320 held gives 180.
            _missingBuildingMatieral = _configService.TownTemplateBuildCost(_constructionData.TownData.DataParent.RegionID.ToString(), _constructionData.TownData.LocationID) - _constructionData.TownData.DataParent.ParentData.TownBuildCurrencyAmount;
			// The diamond price is rounded up, so 12.2 becomes 13.
			_costsButton.Costs = Math.Ceiling(_exchangeService.CalculateDiamondConstsForBuildingMaterial(_missingBuildingMatieral));
        }
    }
}
