/*
 * Base for producer detail panels. When activated for a different selected view model, it drops
 * the observers on the previous ProducerData and loads the new view model, data and template. It
 * then localises the name, registers observers, sets the cost colour and lets the subclass fill
 * its fields through initProducerDataDependencies. Both shown subclasses extend addDataObserver
 * and removeDataObserver in pairs and call the base versions. The name line also shows an optional
 * star when the output level reaches a configured threshold and the producer type has an active
 * blueprint.
 */
using UnityEngine;
using DoozyUI;
using Teldator.Config;
using TMPro;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public abstract class ProducerDetailsViewHandler : TownSelectedObjectDetailsViewModel
    {
        protected ProducerTemplateRepository _templateHandler;
        protected ProducerUpgradeService _upgradeService;
        protected BuyProducerUpgradeService _buyUpgradeService;
        protected CurrencyFormattingService _currencyFormattingService;
        protected LocalisationService _localisationService;

        [SerializeField] protected TextMeshProUGUI _moneyUpgradeCostText;
        [SerializeField] protected Color _notEnoughColor = Color.red;
        [SerializeField] protected Color _enoughColor = Color.white;

        /// <summary>
        /// Optional, since localizeName checks it for null before toggling it.
        /// </summary>
        [SerializeField] private Image starImage;
        private ProducerData _producerData;
        /// <summary>
        /// Setting the same reference does nothing. The cast to object forces a reference
        /// comparison even if ProducerData defines its own equality operator. On change, the new
        /// value is stored before OnProducerChange receives the old value, which may be null.
        /// </summary>
        public ProducerData ProducerData
        {
            get
            {
                return _producerData;
            }
            set
            {
                if ((object) _producerData == value)
                {
                    return;
                }

                var oldValue = _producerData;
                _producerData = value;

                if (OnProducerChange != null)
                {
                    OnProducerChange(oldValue);
                }
            }
        }
        public event System.Action<ProducerData> OnProducerChange;
        /// <summary>
        /// Null whenever no producer view model is selected, which localizeName and
        /// checkWorkerLevelUpgradeCost guard against.
        /// </summary>
        protected ProducerTemplate _template;

        protected ProducerViewModel _currentProducerViewModel;

        protected ConfigService configService;
        ProducerBluePrintService producerBluePrintService;

        [Inject]
        public void Construct(ProducerTemplateRepository templateHandler, ProducerUpgradeService upgradeService,
            BuyProducerUpgradeService buyUpgradeService, CurrencyFormattingService currencyFormattingService, LocalisationService localisationService, ConfigService configService, ProducerBluePrintService producerBluePrintService)
        {
            _templateHandler = templateHandler;
            _upgradeService = upgradeService;
            _buyUpgradeService = buyUpgradeService;
            _currencyFormattingService = currencyFormattingService;
            _localisationService = localisationService;
            this.configService = configService;
            this.producerBluePrintService = producerBluePrintService;
        }

        /// <summary>
        /// Does nothing when no data was found, so an empty selection loads nothing. Otherwise the
        /// observers are in place before the first cost colour and subclass fill run.
        /// </summary>
        private void initProducerData()
        {
            if (ProducerData == null)
            {
                return;
            }

            initLocalisation();
            addDataObserver();
            checkMoneyUpgradeCosts();
            initProducerDataDependencies();
        }

        /// <summary>
        /// If the language is not loaded yet, naming is deferred. onLocalizerReady unregisters
        /// itself, so the deferred call runs once.
        /// </summary>
        private void initLocalisation()
        {
            if (_localisationService.IsReady)
            {
                localizeName();
            }
            else
            {
                _localisationService.AddOnLangageLoadedAction(onLocalizerReady);
            }
        }

        private void onLocalizerReady()
        {
            _localisationService.RemoveOnLanguageLoadedAction(onLocalizerReady);
            localizeName();
        }

        /// <summary>
        /// The threshold is entry [2] of the configured visual upgrade levels. For example, if that
        /// entry is 10, level 10 with an active blueprint shows the star and level 9 does not. This
        /// runs on every OutputLevel change, so the star follows levelling.
        /// </summary>
        private void localizeName()
        {
            if (_template != null)
            {
                int min = configService.ProducerVisualUpgradeLevel(ProducerData)[2];
                bool isStar = ProducerData.OutputLevel >= min && producerBluePrintService.HasActiveBluePrint((ProducerType)ProducerData.ProducerTypeID);
                _displayNameText.text = _localisationService.Localize(_template.NameLocalisationKey);
                if(starImage!=null)
                    starImage.gameObject.SetActive(isStar);
            }
        }

        protected virtual void addDataObserver()
        {
            ProducerData.addObserver(ProducerData.ObservableOptions.OutputLevelUpgradePossible,
                checkMoneyUpgradeCosts);
            ProducerData.addObserver(ProducerData.ObservableOptions.OutputLevel, localizeName);
        }

        /// <summary>
        /// removeDataObserver is virtual, so the overrides in subclasses also unsubscribe here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            removeDataObserver();
        }

        /// <summary>
        /// The guard is on the view model rather than the data. Observers are removed before
        /// ProducerData is cleared, because removeDataObserver skips itself when the data is null.
        /// </summary>
        protected void resetProducerData()
        {
            if (_currentProducerViewModel == null)
            {
                return;
            }

            removeDataObserver();

            _currentProducerViewModel = null;
            ProducerData = null;
            _template = null;
        }

        protected virtual void removeDataObserver()
        {
            if (ProducerData == null)
            {
                return;
            }

            ProducerData.removeObserver(ProducerData.ObservableOptions.OutputLevelUpgradePossible,
                checkMoneyUpgradeCosts);
            ProducerData.removeObserver(ProducerData.ObservableOptions.OutputLevel, localizeName);
        }

        /// <summary>
        /// Compares view model references, so reselecting the same producer skips the reload. Base
        /// activation runs after loading, so the panel opens with the new data.
        /// </summary>
        protected override void activatePanel()
        {
            if (_currentProducerViewModel != getSelectedObjectViewModel<ProducerViewModel>())
            {
                resetProducerData();
                getSelectionDependantData();
                initProducerData();
            }

            base.activatePanel();
        }

        /// <summary>
        /// Requires ProducerData to be set.
        /// </summary>
        private void checkMoneyUpgradeCosts()
        {
            _moneyUpgradeCostText.color = ProducerData.OutputLevelUpgradePossible ? _enoughColor : _notEnoughColor;
        }

        protected abstract void initProducerDataDependencies();

        /// <summary>
        /// Data and template are both looked up by the view model's ProducerType. All three are
        /// null when no producer is selected.
        /// </summary>
        protected void getSelectionDependantData()
        {
            _currentProducerViewModel = getSelectedObjectViewModel<ProducerViewModel>();
            ProducerData = _currentProducerViewModel == null
                ? null
                : _townData.GetProducerDataOfLocation(_currentProducerViewModel.ProducerType);
            _template = _currentProducerViewModel == null
                ? null
                : _templateHandler.GetTemplateOfLocation(_currentProducerViewModel.ProducerType);
        }
    }
}
