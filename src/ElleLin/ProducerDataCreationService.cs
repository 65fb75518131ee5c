/*
 * Builds a producer for a town and wires it into the recalculation graph. The factory creates and
 * registers the data. InitData then adds an observable option for each input product, attaches
 * observers, rebuilds levels from stored spending, computes input requests, maps the output
 * product to the producer in its town and evaluates upgrade affordability. The observers link
 * changes to a producer's levels, tap factor, efficiency and per-tick values, and to its town's
 * trade bonus and money, to the matching recalculations. InitProduction is a separate step that
 * computes product output, efficiency and currency output.
 */
using CalraNex;

namespace ElleLin
{
    public class ProducerDataCreationService
    {
        private ProducerDataFactory _factory;
        private ProducerOutputCalculationService _outputCalculationService;
        private ProductionEfficiencyService _productionEfficiencyService;
        private ProducerTemplateRepository _producerTemplateHandler;
        private ProducerInputCalculationService _inputCalculationService;
        private ProducerUpgradeService _producerUpgradeService;
        private ProductionBonusService _productionBonusService;
        private ProducerLevelService _producerLevelService;
        private TownService _townService;

        public ProducerDataCreationService(
            ProducerDataFactory factory,
            ProducerOutputCalculationService outputCalculationService,
            ProductionEfficiencyService productionEfficiencyService,
            ProducerTemplateRepository producerTemplateHandler,
            ProducerInputCalculationService inputCalculationService,
            ProducerLevelService producerLevelService,
            ProducerUpgradeService producerUpgradeService,
            ProductionBonusService productionBonusService,
            TownService townService
        )
        {
            _factory = factory;

            _outputCalculationService = outputCalculationService;
            _productionEfficiencyService = productionEfficiencyService;

            _producerTemplateHandler = producerTemplateHandler;

            _inputCalculationService = inputCalculationService;
            _producerLevelService = producerLevelService;
            _producerUpgradeService = producerUpgradeService;
            _productionBonusService = productionBonusService;
            _townService = townService;
        }

        /// <summary>
        /// InitData is public and assigns DataParent itself, so it can also be run on a
        /// ProducerData that was not built by this method.
        /// </summary>
        public ProducerData Create(TownData parent, ProducerType producerType)
        {
            ProducerData producer = _factory.Create(parent, producerType);

            InitData(parent, producer);

            return producer;
        }

        public void InitData(TownData parent, ProducerData data)
        {
            data.DataParent = parent;
            ProducerTemplate producerTemplate = _producerTemplateHandler.GetTemplateOfLocation((ProducerType)data.ProducerTypeID);
            // One observable option is added per input product, keyed by the input-request option
            // combined with the product type. ProductionChainCreationService observes the
            // consuming producer under this same key to redistribute the supplier's output.
            foreach (ProductType inputProductType in producerTemplate.InputProducts)
            {
                data.AddObservableOption(ProducerData.ObservableOptions.InputRequestAmount + inputProductType);
            }
            // Observers are attached before levels are rebuilt, so the handlers are already
            // registered when InitProducerLevels sets the output and worker levels.
            addObserversTo(data);
            
            // Replays MoneySpent and WorkersSpent into levels and refunds any leftover to the
            // town.
            _producerLevelService.InitProducerLevels(data);

            _inputCalculationService.CalculateProductInput(data);
            data.DataParent.SetProductToProducer(producerTemplate.OutputProduct, data);
            // Upgrade affordability is evaluated only after the output level is set, because the
            // cost is looked up at that level.
            _producerUpgradeService.CheckOutputLevelUpgradeCosts(data);
        }

        /// <summary>
        /// Efficiency is computed before currency output because CalculateCurrencyOutput multiplies
        /// by TotalProductionEfficiency.
        /// </summary>
        public void InitProduction(ProducerData data)
        {
            _outputCalculationService.CalculateConsistentProductOutputForProducer(data);
            _productionEfficiencyService.CalculateProducerEfficiency(data);
            _outputCalculationService.CalculateCurrencyOutput(data);
        }


        /// <summary>
        /// An OutputLevel change triggers five handlers: labour needed, currency output, input
        /// requests, efficiency and upgrade cost. A WorkerLevel change triggers three. The
        /// town-level observers and the bonus events are attached to objects shared by other
        /// producers, so each producer initialised adds its own handlers there.
        /// </summary>
        private void addObserversTo(ProducerData data)
        {
            data.addObserver(ProducerData.ObservableOptions.OutputLevel, () =>
            {
                _producerLevelService.CalculateLabourForLevel(data);
            });
            
            data.addObserver(ProducerData.ObservableOptions.OutputLevel, () =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            });

            data.addObserver(ProducerData.ObservableOptions.OutputLevel, () =>
            {
                _inputCalculationService.CalculateProductInput(data);
            });
            data.addObserver(ProducerData.ObservableOptions.OutputLevel, () =>
            {
                _productionEfficiencyService.CalculateProducerEfficiency(data);
            });
            data.addObserver(ProducerData.ObservableOptions.WorkerLevel, () =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            });
            data.addObserver(ProducerData.ObservableOptions.WorkerLevel, () =>
            {
                _inputCalculationService.CalculateProductInput(data);
            });
            
            data.addObserver(ProducerData.ObservableOptions.WorkerLevel, () =>
            {
                _productionEfficiencyService.CalculateProducerEfficiency(data);
            });
            
            data.addObserver(ProducerData.ObservableOptions.TapFactor, () =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            });
            data.addObserver(ProducerData.ObservableOptions.TotalProductionEfficiency, () =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            });

            // A change in the town's trade bonus alters the efficiency factor that currency output
            // uses.
            data.DataParent.addObserver(TownData.ObservableOptions.TradeBonusFromOtherTowns, () =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            });
            
            // Money added to or spent from the town can change whether the current upgrade cost is
            // affordable, so both events re-run the check.
            data.DataParent.addObserver(TownData.ObservableOptions.MoneyAdded, () =>
            {
                _producerUpgradeService.CheckOutputLevelUpgradeCosts(data);
            });
            
            data.DataParent.addObserver(TownData.ObservableOptions.MoneySpent, () =>
            {
                _producerUpgradeService.CheckOutputLevelUpgradeCosts(data);
            });

            data.addObserver(ProducerData.ObservableOptions.OutputLevel, () =>
            {
                _producerUpgradeService.CheckOutputLevelUpgradeCosts(data);
            });
                
            data.addObserver(ProducerData.ObservableOptions.PrecursorProducersAreBuilt, () =>
            {
                _producerUpgradeService.CheckOutputLevelUpgradeCosts(data);
            });
            
            // A change in a producer's per-tick money, glory, labour needed or labour produced
            // re-totals the whole town's production per second.
            data.addObserver(ProducerData.ObservableOptions.ConstantMoneyPerTick, () =>
            {
                _townService.CalculateProductionPerSecond(data.DataParent);
            });
            
            data.addObserver(ProducerData.ObservableOptions.ConstantGloryPerTick, () =>
            {
                _townService.CalculateProductionPerSecond(data.DataParent);
            });

            data.addObserver(ProducerData.ObservableOptions.LabourNeededPerTick, () =>
            {
                _townService.CalculateProductionPerSecond(data.DataParent);
            });
            
            data.addObserver(ProducerData.ObservableOptions.ConstantLabourPerSecond, () =>
            {
                _townService.CalculateProductionPerSecond(data.DataParent);
            });

            // These handlers sit on ProductionBonusService's events, which are not tied to this
            // producer. Each producer initialised here adds its own pair, so a bonus extension or
            // expiry recalculates currency output for each of them.
            _productionBonusService.OnBonusTimeExtended += (service, bonus) =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            };
            _productionBonusService.OnBonusExpired += (service, bonus) =>
            {
                _outputCalculationService.CalculateCurrencyOutput(data);
            };
        }

    }
}
