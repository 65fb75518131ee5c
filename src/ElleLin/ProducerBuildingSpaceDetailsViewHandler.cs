/*
 * Runs the details panel for a producer slot at output level 0 or below, showing the build cost
 * and handling the build button. Selection and data loading come from ProducerDetailsViewHandler.
 * This class accepts only such unbuilt selections and deactivates once the output level is
 * positive. A build click either lists the unbuilt precursor producers in a popup, performs the
 * first output upgrade, or reports that there is not enough money.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TMPro;

namespace ElleLin
{
    public class ProducerBuildingSpaceDetailsViewHandler : ProducerDetailsViewHandler
    {
        private ProducerTemplateRepository _producerTemplateRepository;

        private PopupCreationService _popupCreationService;
        private PopupHandler _popupHandler;

        private ProductionChainPathService _pathService;

        private ShopNotificationService _shopNotificationService;

        /// <summary>
        /// Digit count passed to FormatCurrency for the build cost.
        /// </summary>
        [SerializeField] [Range(3, 10)] private int _displayDigitsMoneyCost = 3;

        [SerializeField] protected AnimatedButton _buildButton;

        private PopupViewModel _currentBuiltPrecursorsPopup;

        [Inject]
        public void Construct(CurrencyFormattingService currencyFormattingService,
            PopupCreationService popupCreationService,
            PopupHandler popupHandler,
            ProductionChainPathService pathService,
            ProducerTemplateRepository producerTemplateRepository, ShopNotificationService shopNotificationService)
        {
            _currencyFormattingService = currencyFormattingService;
            _popupCreationService = popupCreationService;
            _popupHandler = popupHandler;
            _pathService = pathService;
            _producerTemplateRepository = producerTemplateRepository;
            _shopNotificationService = shopNotificationService;
        }

        /// <summary>
        /// The build button handler is attached here per loaded producer and detached in
        /// removeDataObserver, so it is subscribed only while data is loaded.
        /// </summary>
        protected override void addDataObserver()
        {
            if (ProducerData == null)
            {
                return;
            }

            base.addDataObserver();

            // checkPanelShow runs again whenever the output level changes, for example when a
            // build raises it from 0 to 1.
            ProducerData.addObserver(ProducerData.ObservableOptions.OutputLevel, checkPanelShow);
            _buildButton.OnClick += handleBuiltButtonClick;
        }

        /// <summary>
        /// At level 0, CurrentProducerCosts is the price of building, so the shared cost text shows
        /// the build price.
        /// </summary>
        protected override void initProducerDataDependencies()
        {
            var adaptiveCosts =
                _currencyFormattingService.FormatCurrency(ProducerData.CurrentProducerCosts, _displayDigitsMoneyCost);
            _moneyUpgradeCostText.text = adaptiveCosts.FormattedNumberString;
        }

        protected override void removeDataObserver()
        {
            if (ProducerData == null)
            {
                return;
            }

            base.removeDataObserver();

            ProducerData.removeObserver(ProducerData.ObservableOptions.OutputLevel, checkPanelShow);
            _buildButton.OnClick -= handleBuiltButtonClick;
        }

        /// <summary>
        /// Mirrors the built panel: if the loaded producer already has output, this panel hides
        /// again after base activation.
        /// </summary>
        protected override void activatePanel()
        {
            base.activatePanel();

            if (_isDisplayed && _currentProducerViewModel.ProducerData.OutputLevel > 0)
            {
                deactivatePanel();
            }
        }

        /// <summary>
        /// Only an unbuilt selection, with output level 0 or below, counts as a target for this
        /// panel.
        /// </summary>
        protected override bool isTargetObjectSelected()
        {
            var selectedObject = getSelectedObjectViewModel<ProducerViewModel>();

            if (selectedObject != null && selectedObject.ProducerData.OutputLevel <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Precursors are checked before money, so a player who cannot yet build sees which
        /// producers come first rather than a money notice. Affordability is checked through
        /// OutputLevelUpgradePossible before the upgrade call, so its result is not used.
        /// </summary>
        private void handleBuiltButtonClick()
        {
            if (ProducerData.PrecursorProducersAreBuilt == false)
            {
                createBuiltPrecursorPopup();
            }
            else
            {
                if (ProducerData.OutputLevelUpgradePossible)
                {
                    _upgradeService.UpgradeOutputLevelOfProducer(ProducerData);
                }
                else
                {
                    _shopNotificationService.HandleNotEnoughMoneyForBuildingProducer(ProducerData, _buildButton);
                }
            }
        }

        /// <summary>
        /// Collects localisation keys, not localised text, for precursors at exactly output level
        /// 0. For example, if one precursor is at level 2 and another at 0, only the second one's
        /// key is listed. The popup is kept in _currentBuiltPrecursorsPopup.
        /// </summary>
        private void createBuiltPrecursorPopup()
        {
            var precursorNames = new List<string>();

            foreach (var precursor in _pathService.GetProducerPrecursorsInProductionChain(ProducerData))
            {
                if (precursor.OutputLevel == 0)
                {
                    precursorNames.Add(
                        _producerTemplateRepository.GetTemplateOfLocation(precursor.ProducerTypeID)
                            .NameLocalisationKey);
                }
            }

            _currentBuiltPrecursorsPopup = _popupCreationService.CreateBuildProducerFirstPopup(precursorNames);
            _popupHandler.RequestDisplayPopup(_currentBuiltPrecursorsPopup);
        }
    }
}
