/*
 * Plans output-level upgrades paid with money so that a town's producers can feed each other
 * fully, then applies them. MaximizeTownEfficiency starts from the town's end producers and walks
 * backwards through the production chain. It checks whether each producer's precursors can supply
 * its input and plans upgrades on them where money allows. Planned levels live only in
 * SimulationResult, keyed by producer type, and every level is read through
 * getSimulatedProducerLevel so that earlier planned upgrades count. ApplySimulationResults later
 * hands the counts to ProducerUpgradeService, and the two change handlers keep the town hall's
 * unlocked state in step with producer changes.
 */
using System.Collections.Generic;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
    public class MaximizeEfficiencyService
    {
        public static readonly string ManagerUseKey = "MultiBuild";

        private KingdomDataRepository _repository;
        private ProducerTemplateRepository _producerTemplateRepository;
        private ProducerUpgradeService _producerUpgradeService;
        private ProducerOutputCalculationService _producerOutputCalculationService;
        private ProductionChainPathService _pathService;
        private ManagerUseDatasRepository _useDatasRepository;
        private TownHallService _townHallService;
        private ConfigService configService;
        private VIPService _vipService;

        /// <summary>
        /// Zenject calls this method after construction to supply the dependencies.
        /// </summary>
        [Inject]
        public void Construct(ProducerTemplateRepository producerTemplateRepository,
            ProducerUpgradeService producerUpgradeService, ProducerOutputCalculationService producerOutputCalculationService,
            ProductionChainPathService pathService, ManagerUseDatasRepository useDatasRepository,
            TownHallService townHallService, ConfigService configService, VIPService vipService)
        {
            _producerTemplateRepository = producerTemplateRepository;
            _producerUpgradeService = producerUpgradeService;
            _producerOutputCalculationService = producerOutputCalculationService;
            _pathService = pathService;
            _useDatasRepository = useDatasRepository;
            _townHallService = townHallService;
            this.configService = configService;
            _vipService = vipService;
        }

        /// <summary>
        /// Any change in efficiency may affect the town hall's unlock condition, so it is rechecked
        /// for the producer's town.
        /// </summary>
        public void OnProducerEfficiencyChange(ProducerData producerData)
        {
            _townHallService.CheckTownHallUnlocked(producerData.DataParent);
        }

        /// <summary>
        /// Dropping to output level 0 locks the town hall directly, reaching level 1 rechecks it,
        /// and any other level leaves it unchanged.
        /// </summary>
        public void OnProducerOutPutLevelChange(ProducerData producerData)
        {
            if (producerData.OutputLevel == 0)
            {
                producerData.DataParent.TownHallUnlocked = false;
            }
            else if (producerData.OutputLevel == 1)
            {
                _townHallService.CheckTownHallUnlocked(producerData.DataParent);
            }
        }

        /// <summary>
        /// Price of one Maximize use, from the config's manager-cost table.
        /// </summary>
        public int Cost
        {
            get { return configService.Config.PowerUps.ManagerCost[UsageType.Maximize]; }
        }

        /// <summary>
        /// True while the recorded Maximize uses are below the VIP allowance.
        /// </summary>
        public bool UsesLeft
        {
            get { return GetManagerUseData().Uses < _vipService.GetUses(UsageType.Maximize); }
        }


        /// <summary>
        /// Creates the Maximize use record on the first request and returns the stored one after
        /// that.
        /// </summary>
        public ManagerUseData GetManagerUseData()
        {
            if (!_useDatasRepository.Data.TryGetValue(UsageType.Maximize.ToString(), out var useData))
            {
                useData = new ManagerUseData();
                _useDatasRepository.Data.Add(UsageType.Maximize.ToString(), useData);
            }

            return useData;
        }

        /// <summary>
        /// Money spent is only counted in result.costs; availableMoney stays at the town's starting
        /// Money, so each upgrade is checked against the running total.
        /// </summary>
        public SimulationResult MaximizeTownEfficiency(TownData townData)
        {
            var result = new SimulationResult();
            result.availableMoney = townData.GetCurrency(SoftCurrency.Money);
            MaxLevelAndEfficiencyOfPrecursors(_pathService.GetTownEndProducers(townData), ref result);
            return result;
        }


        /// <summary>
        /// The recursion bottoms out at producers with no chain precursors, for which the checks
        /// below pass at once. The passed list is changed in place by RemoveAt.
        /// </summary>
        private void MaxLevelAndEfficiencyOfPrecursors(List<ProducerData> precursorsToProcess,
            ref SimulationResult simulationResult)
        {
            //maximize precursors with no input, 
            for (var i = precursorsToProcess.Count - 1; i >= 0; i--)
            {
                //if it can not match the inputDemand max the precursors of this and remove from precursorsToProcess 
                if (!MaximizePrecursorEfficiencyOfProducer(precursorsToProcess[i], ref simulationResult))
                {
                    MaxLevelAndEfficiencyOfPrecursors(
                        _pathService.GetProducerPrecursorsInProductionChain(precursorsToProcess[i]),
                        ref simulationResult);
                    // Going backwards keeps RemoveAt from shifting the items not yet visited.
                    precursorsToProcess.RemoveAt(i);
                }
            }

            // Nothing is left for the upgrade steps when every producer was handed down to its
            // precursors.
            if (precursorsToProcess.Count <= 0) return;

            bool possibleUpgradeFound;

            /*
            Direct upgrade:
            If upgrading a single precursor improved the efficiency of the producerData
            the precursor will be upgraded to this new level,
            making direct upgrades way cheaper (because of no precursor upgrades)
        */


            do
            {
                // Each round tries to raise every producer one level if its precursors can feed
                // the next level. The check itself may plan precursor upgrades and spend money
                // even when the producer's own upgrade then fails.
                possibleUpgradeFound = false;
                foreach (var precursor in precursorsToProcess)
                {
                    // Another round runs if any precursor was upgraded in this one.
                    if (CheckPrecursorsMayMatchInputAfterUpgrade(precursor, ref simulationResult))
                        possibleUpgradeFound |= simulateProducerUpgrade(precursor, ref simulationResult);
                }
            } while (possibleUpgradeFound);


            /*Indirect upgrade:
        either the direct upgrade was not possible because of missing money 
        or another precursor would been the bottleneck afterwards.
    
        All precursors need further upgrades in ordner to reach the required output 
        (efficiency should be at 100% if possible)
    
        Calling MaxLevelAndEfficiencyOfPrecursors makes the whole process recursive.*/

            foreach (var precursor in precursorsToProcess)
            {
                // Runs after the direct upgrades stop and recurses into each remaining producer's
                // precursors, so deeper levels of the chain are raised too.
                MaxLevelAndEfficiencyOfPrecursors(_pathService.GetProducerPrecursorsInProductionChain(precursor),
                    ref simulationResult);
            }
        }

        /// <summary>
        /// True when the precursors can supply the producer's current planned output level; like
        /// every check here, it may plan precursor upgrades while finding out.
        /// </summary>
        private bool MaximizePrecursorEfficiencyOfProducer(ProducerData producerData,
            ref SimulationResult simulationResult)
        {
            return CheckPrecursorsMayMatchInputForOutputLevel(producerData,
                getSimulatedProducerLevel(producerData, ref simulationResult), ref simulationResult);
        }

        /// <summary>
        /// For each precursor, the required amount comes from the input slot its output product
        /// fills, first or second, at the given level, and the precursor is then asked to reach it.
        /// All precursors are processed even after one fails, so each gets its upgrades attempted,
        /// and a producer with no precursors passes. InputProducts[0] is read for every precursor,
        /// so a producer with precursors needs at least one input product.
        /// </summary>
        private bool CheckPrecursorsMayMatchInputForOutputLevel(ProducerData producerData, int outputLevel, ref SimulationResult simulationResult)
        {
            var producerTemplate = _producerTemplateRepository.GetTemplateOfLocation(producerData.ProducerTypeID);

            var possible = true;
            double requiredOutput = 0;
            foreach (var precursor in _pathService.GetProducerPrecursorsInProductionChain(producerData))
            {
                var template = _producerTemplateRepository.GetTemplateOfLocation(precursor.ProducerTypeID);
                if (producerTemplate.InputProducts[0] == template.OutputProduct)
                    requiredOutput = configService.ProducerInputA(producerData, outputLevel);
                else if (producerTemplate.InputProducts.Count > 1 &&
                         producerTemplate.InputProducts[1] == template.OutputProduct)
                    requiredOutput = configService.ProducerInputB(producerData, outputLevel);

                if (!CheckProducerMayProduceRequiredOutput(precursor, requiredOutput, ref simulationResult))
                    possible = false;
            }


            return possible;
        }

        /// <summary>
        /// First requires the producer's own precursors to feed its current planned level. It then
        /// raises the level one step at a time until consistent output meets the demand, each step
        /// allowed only when the precursors can feed the next level and money suffices. Demand 30,
        /// with output 20 at planned level 3 and 32 at level 4, gives one planned upgrade to level
        /// 4.
        /// </summary>
        private bool CheckProducerMayProduceRequiredOutput(ProducerData producerData, double requiredOutput, ref SimulationResult simulationResult)
        {
            if (!CheckPrecursorsMayMatchInputForOutputLevel(producerData,
                getSimulatedProducerLevel(producerData, ref simulationResult), ref simulationResult))
            {
                return false;
            }

            while (_producerOutputCalculationService.CalculateConsistentProductOutputForOutputLevel(producerData,
                    getSimulatedProducerLevel(producerData, ref simulationResult)) < requiredOutput)
            {
                if (CheckPrecursorsMayMatchInputForOutputLevel(producerData,
                    getSimulatedProducerLevel(producerData, ref simulationResult) + 1, ref simulationResult))
                {
                    if (!simulateProducerUpgrade(producerData, ref simulationResult))
                        return false;
                }
                else return false;
            }


            return true;
        }


        /// <summary>
        /// Tests one level above the planned level; the direct upgrade step uses it.
        /// </summary>
        private bool CheckPrecursorsMayMatchInputAfterUpgrade(ProducerData producerData,
            ref SimulationResult simulationResult)
        {
            return CheckPrecursorsMayMatchInputForOutputLevel(producerData,
                getSimulatedProducerLevel(producerData, ref simulationResult) + 1, ref simulationResult);
        }


        /// <summary>
        /// Every entry holds at least one upgrade, because entries are only created when an upgrade
        /// is affordable, so each producer type in the map is raised by its count.
        /// </summary>
        public void ApplySimulationResults(SimulationResult simulationResult)
        {
            foreach (var entry in simulationResult.locationIDToSimulationResult)
            {
                _producerUpgradeService.MultipleOutputUpgradesForProducer(entry.Value.data, entry.Value.upgradeCount);
            }
        }

        /// <summary>
        /// Gives the planned level when an upgrade was already simulated for this producer type,
        /// and the stored output level otherwise.
        /// </summary>
        private int getSimulatedProducerLevel(ProducerData producerData, ref SimulationResult simulationResult)
        {
            if (simulationResult.locationIDToSimulationResult.ContainsKey((ProducerType) producerData.ProducerTypeID))
                return simulationResult.locationIDToSimulationResult[(ProducerType) producerData.ProducerTypeID]
                    .finalOutputLevel;

            return producerData.OutputLevel;
        }


        /// <summary>
        /// The price is that of the level after the planned one, checked against the money left
        /// after earlier planned costs. With 100 available, 60 already planned and a price of 30,
        /// the total of 90 fits and costs becomes 90; a following price of 20 would need 110 and
        /// fails.
        /// </summary>
        private bool simulateProducerUpgrade(ProducerData producerData, ref SimulationResult simulationResult)
        {
            var referenceLevel = getSimulatedProducerLevel(producerData, ref simulationResult);
            var cost = configService.ProducerMoneyCost(producerData, referenceLevel);
            if (simulationResult.availableMoney >= cost + simulationResult.costs)
            {
                //can afford so raise upgrade level
                if (!simulationResult.locationIDToSimulationResult.ContainsKey((ProducerType) producerData
                    .ProducerTypeID))
                {
                    var simulationProducerData = new SimulationProducerData(producerData);
                    simulationResult.locationIDToSimulationResult.Add((ProducerType) producerData.ProducerTypeID,
                        simulationProducerData);
                }

                simulationResult.locationIDToSimulationResult[(ProducerType) producerData.ProducerTypeID]
                    .upgradeCount++;
                simulationResult.locationIDToSimulationResult[(ProducerType) producerData.ProducerTypeID]
                    .finalOutputLevel = referenceLevel + 1;
                simulationResult.costs += cost;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Budget and plan for one maximize run: costs only grows, and availableMoney is set once
        /// at the start.
        /// </summary>
        public class SimulationResult
        {
            public double costs;
            public double availableMoney;

            public Dictionary<ProducerType, SimulationProducerData> locationIDToSimulationResult =
                new Dictionary<ProducerType, SimulationProducerData>();
        }

        /// <summary>
        /// Planned output upgrades for one producer; upgradeCount always equals finalOutputLevel
        /// minus startOutputLevel.
        /// </summary>
        public class SimulationProducerData
        {
            public ProducerData data;
            public int finalOutputLevel;
            public int startOutputLevel;
            public int upgradeCount;

            public SimulationProducerData(ProducerData producerData)
            {
                data = producerData;
                startOutputLevel = producerData.OutputLevel;
                finalOutputLevel = startOutputLevel;
            }
        }
    }
}
