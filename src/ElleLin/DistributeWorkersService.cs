/*
 * Plans how a town's spare workers are spent on worker-level upgrades for its producers, then
 * applies the plan. SimulateWorkerDistribution builds a SimulationResult graph of
 * SimulationProducerData nodes linked to their chain precursors and successors. It spends the
 * town's Worker currency on simulated upgrades in three phases, and each simulated upgrade
 * recomputes the efficiency of the built successors. The real ProducerData objects are only read
 * while simulating; ApplySimulationResult later passes each node's upgrade count to
 * ProducerUpgradeService. Cost, UsesLeft and GetManagerUseData track the per-usage allowance for
 * this action.
 */
using System.Collections.Generic;
using System.Linq;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
    public class DistributeWorkersService
    {
        private ProductionChainPathService _productionChainPathService;
        private ProducerTemplateRepository _producerTemplateRepository;
        private ProducerUpgradeService _producerUpgradeService;
        private ProducerOutputCalculationService _producerOutputCalculationService;
        private ManagerUseDatasRepository _useDatasRepository;
        private ConfigService configService;
        private VIPService _vipService;

        /// <summary>
        /// Zenject calls this method after construction to supply the dependencies, so the fields
        /// stay null until injection has run.
        /// </summary>
        [Inject]
        private void Construct(ProductionChainPathService productionChainPathService,
            ProducerTemplateRepository producerTemplateRepository, ProducerUpgradeService producerUpgradeService,
            ProducerOutputCalculationService producerOutputCalculationService,
            ManagerUseDatasRepository useDatasRepository,
            ConfigService configService, VIPService vipService)
        {
            _productionChainPathService = productionChainPathService;
            _producerTemplateRepository = producerTemplateRepository;
            _producerUpgradeService = producerUpgradeService;
            _producerOutputCalculationService = producerOutputCalculationService;
            _useDatasRepository = useDatasRepository;
            this.configService = configService;
            _vipService = vipService;
        }

        /// <summary>
        /// Price of one use of this action, read from the config's manager-cost table under the
        /// Distribute usage type.
        /// </summary>
        public int Cost
        {
            get { return configService.Config.PowerUps.ManagerCost[UsageType.Distribute]; }
        }

        /// <summary>
        /// True while the recorded number of Distribute uses is below the allowance VIPService
        /// grants; 2 uses against an allowance of 3 gives true, and 3 against 3 gives false.
        /// </summary>
        public bool UsesLeft
        {
            get { return GetManagerUseData().Uses < _vipService.GetUses(UsageType.Distribute); }
        }


        /// <summary>
        /// Creates the use record lazily under the Distribute type's enum name, so every call after
        /// the first returns the same stored object and callers can count uses on it.
        /// </summary>
        public ManagerUseData GetManagerUseData()
        {
            if (!_useDatasRepository.Data.TryGetValue(UsageType.Distribute.ToString(), out var useData))
            {
                useData = new ManagerUseData();
                _useDatasRepository.Data.Add(UsageType.Distribute.ToString(), useData);
            }

            return useData;
        }

        /// <summary>
        /// Only producers that got at least one simulated upgrade are touched, and each gets all of
        /// its planned worker levels in one call; the counts are relative to the worker levels
        /// captured when the simulation was built.
        /// </summary>
        public void ApplySimulationResult(SimulationResult result)
        {
            foreach (var producerData in result.simulatedProducers)
            {
                if (producerData.upgradeCount > 0)
                    _producerUpgradeService.MultipleWorkerUpgradesForProducer(producerData.ProducerData,
                        producerData.upgradeCount);
            }
        }

        /// <summary>
        /// Returns a plan without changing the town; the result's availableWorkers and workerCosts
        /// show what is left and what was spent, so 50 workers with 35 spent leaves 15.
        /// </summary>
        public SimulationResult SimulateWorkerDistribution(TownData townData)
        {
            var result = new SimulationResult(townData, _productionChainPathService, _producerTemplateRepository);

            //Handle producers with no workers before others
            var wL0Producers =
                result.simulatedProducers.Where(producer =>
                    producer.ProducerData.OutputLevel > 0 && producer.ProducerData.WorkerLevel == 0);
            foreach (var producer in wL0Producers)
            {
                // A failed upgrade here ends the whole plan at once, so phases two and three run
                // only when every built producer at worker level 0 could be raised to level 1.
                if (!SimulateWorkerUpgradeForProducer(producer)) return result;
            }

            //maximize efficiency
            foreach (var producer in result.simulatedProducers.Where(data =>
                    data.ProducerData.OutputLevel > 0).OrderBy(data =>
                    data.efficiency))
            {
                // OrderBy sorts once, before the first item, by the efficiencies at that moment;
                // later items then had equal or higher efficiency, so the loop stops at the first
                // one already at 1. Efficiencies raised by earlier iterations do not reorder the
                // rest.
                if (producer.efficiency >= 1) break;
                // Spends workers on this producer's precursors, whose upgrades recompute its
                // efficiency because it is their successor.
                tryToMaximizeEfficiency(producer);
            }

            //get money and glory
            var highestMoneyProducer = GetSimulatedProducerWithHighestMoneyOutput(result);
            // Both picks look only at built producers still marked as upgradable, ranked by
            // constant money and glory per tick.
            var highestGloryProducer = GetSimulatedProducerWithHighestGloryOutput(result);

            // The same two producers stay chosen while their upgrades succeed; a failed upgrade
            // marks that producer as no longer upgradable, so the re-pick moves to the next best
            // one. The loop ends as soon as either pick is null, and one producer may be both
            // picks and get two upgrades per round.
            do
            {
                if (highestMoneyProducer != null && !SimulateWorkerUpgradeForProducer(highestMoneyProducer))
                    highestMoneyProducer = GetSimulatedProducerWithHighestMoneyOutput(result);
                if (highestGloryProducer != null && !SimulateWorkerUpgradeForProducer(highestGloryProducer))
                    highestGloryProducer = GetSimulatedProducerWithHighestGloryOutput(result);
            } while (highestMoneyProducer != null && highestGloryProducer != null);

            return result;
        }

        /// <summary>
        /// Returns null when no built producer can still be upgraded; OrderByDescending is a stable
        /// sort, so among equal values the first in list order wins.
        /// </summary>
        private SimulationProducerData GetSimulatedProducerWithHighestMoneyOutput(SimulationResult simulationResult)
        {
            return simulationResult.simulatedProducers
                .Where(simulatedProducer =>
                    simulatedProducer.upgradesPossible && simulatedProducer.ProducerData.OutputLevel > 0)
                .OrderByDescending(simulatedProducer => simulatedProducer.ProducerData.ConstantMoneyPerTick)
                .FirstOrDefault();
        }

        /// <summary>
        /// Same selection as the money pick, but ranked by constant glory per tick.
        /// </summary>
        private SimulationProducerData GetSimulatedProducerWithHighestGloryOutput(SimulationResult simulationResult)
        {
            return simulationResult.simulatedProducers
                .Where(simulatedProducer =>
                    simulatedProducer.upgradesPossible && simulatedProducer.ProducerData.OutputLevel > 0)
                .OrderByDescending(simulatedProducer => simulatedProducer.ProducerData.ConstantGloryPerTick)
                .FirstOrDefault();
        }

        /// <summary>
        /// Upgrades one precursor level per round, always the precursor with the lowest simulated
        /// worker level, until the producer reaches full efficiency or no precursor can be
        /// upgraded. Each successful precursor upgrade recomputes this producer's efficiency
        /// through the successor update, and that is what lets the loop condition change.
        /// </summary>
        private bool tryToMaximizeEfficiency(SimulationProducerData producer)
        {
            bool upgradeHappened;
            do
            {
                upgradeHappened = false;
                // Precursors are sorted again each round, and the break restarts the sort after
                // every upgrade, so the next round may pick a different precursor.
                foreach (var precursor in producer.precursors.OrderBy(data =>
                    data.finalWorkerLevel))
                {
                    if (SimulateWorkerUpgradeForProducer(precursor))
                    {
                        upgradeHappened = true;
                        break;
                    }
                }
            } while (upgradeHappened && producer.efficiency < 1);

            return producer.efficiency >= 1;
        }

        /// <summary>
        /// Once a producer has been marked unaffordable this returns false without checking the
        /// price, because the flag is never reset within one simulation.
        /// </summary>
        private bool SimulateWorkerUpgradeForProducer(SimulationProducerData simulatedProducer)
        {
            if (!simulatedProducer.upgradesPossible) return false;

            var nextLevelCost = configService.ProducerWorkerCost(simulatedProducer.ProducerData,
                simulatedProducer.finalWorkerLevel);

            // With 10 workers left and a next-level cost of 4 the upgrade goes through and leaves
            // 6; with 3 left it fails and the producer is excluded from further picks.
            if (simulatedProducer.SimulationResult.availableWorkers < nextLevelCost)
            {
                simulatedProducer.upgradesPossible = false;
                return false;
            }

            //can afford so raise worker level for simulatedProducer
            simulatedProducer.upgradeCount++;
            simulatedProducer.finalWorkerLevel++;
            simulatedProducer.SimulationResult.availableWorkers -= nextLevelCost;
            simulatedProducer.SimulationResult.workerCosts += nextLevelCost;
            // finalWorkersSpent feeds the output calculation that the successors use when they
            // recompute their efficiency below.
            simulatedProducer.finalWorkersSpent += nextLevelCost;

            ////RecalculateConnectedProducers
            foreach (var successor in simulatedProducer.successors)
            {
                // Only built successors are recomputed; unbuilt ones keep their starting
                // efficiency.
                if (successor.ProducerData.OutputLevel > 0) calculateEfficiencyForSimulatedProducer(successor);
            }

            return true;
        }

        /// <summary>
        /// Efficiency is the share of the required input that the precursors can supply. Required
        /// input adds the demand of the first and second input products at the current output
        /// level, and any further inputs add nothing. Available input adds each precursor's
        /// consistent output, using that precursor's simulated workers spent and efficiency.
        /// </summary>
        private void calculateEfficiencyForSimulatedProducer(SimulationProducerData simulatedProducer)
        {
            double inputRequired = 0;

            for (var i = 0; i < simulatedProducer.Template.InputProducts.Count; i++)
            {
                if (i == 0)
                    inputRequired += configService.ProducerInputA(simulatedProducer.ProducerData,
                        simulatedProducer.ProducerData.OutputLevel);
                else if (i == 1)
                    inputRequired += configService.ProducerInputB(simulatedProducer.ProducerData,
                        simulatedProducer.ProducerData.OutputLevel);
            }

            double inputAvailable = 0;

            //get total available product from precursors with current outputLevel
            foreach (var precursor in simulatedProducer.precursors)
            {
                inputAvailable += _producerOutputCalculationService.CalculateConsistentProductOutput(
                    precursor.ProducerData, precursor.ProducerData.OutputLevel,
                    precursor.finalWorkersSpent, precursor.efficiency);
            }

            // Clamped to 0..1: 40 available against 50 required gives 0.8, and 60 against 50 gives
            // 1.
            simulatedProducer.efficiency = UnityEngine.Mathf.Clamp01((float) (inputAvailable / inputRequired));
        }


        /// <summary>
        /// Holds the whole simulated town: one node per producer, a lookup by producer type and the
        /// worker budget being spent.
        /// </summary>
        public class SimulationResult
        {
            /// <summary>
            /// Total workers assigned by simulated upgrades; it grows by exactly what
            /// availableWorkers loses.
            /// </summary>
            public double workerCosts = 0;
            public double availableWorkers = 0;

            public List<SimulationProducerData> simulatedProducers = new List<SimulationProducerData>();

            public Dictionary<ProducerType, SimulationProducerData> locationIDToSimulatedProducer =
                new Dictionary<ProducerType, SimulationProducerData>();

            /// <summary>
            /// Builds the graph in two passes. The first creates all nodes and the type lookup, so
            /// the second can link every precursor and successor to its node. Adding two producers
            /// of one type throws, and so does a chain neighbour whose type has no node in this
            /// town.
            /// </summary>
            public SimulationResult(TownData townData, ProductionChainPathService service,
                ProducerTemplateRepository producerTemplateRepository)
            {
                foreach (var data in townData.GetProducerDatas())
                {
                    var simulationData = new SimulationProducerData(data);
                    simulatedProducers.Add(simulationData);
                    locationIDToSimulatedProducer.Add((ProducerType) data.ProducerTypeID, simulationData);
                    simulationData.SimulationResult = this;
                    simulationData.Template =
                        producerTemplateRepository.GetTemplateOfLocation(data.ProducerTypeID);
                }

                foreach (var simulatedProducerData in simulatedProducers)
                {
                    foreach (var precursorData in service.GetProducerPrecursorsInProductionChain(
                        simulatedProducerData.ProducerData))
                        simulatedProducerData.precursors.Add(
                            locationIDToSimulatedProducer[(ProducerType) precursorData.ProducerTypeID]);
                    foreach (var successor in service.GetProducerSuccessorsInProductionChain(
                        simulatedProducerData.ProducerData))
                        simulatedProducerData.successors.Add(
                            locationIDToSimulatedProducer[(ProducerType) successor.ProducerTypeID]);
                }


                // The budget is the town's Worker currency at the moment the simulation starts.
                availableWorkers = townData.GetCurrency(SoftCurrency.Worker);
            }
        }


        /// <summary>
        /// One producer's simulated worker state. The start values keep what ProducerData had,
        /// while the final values and upgradeCount record the plan, so upgradeCount always equals
        /// finalWorkerLevel minus startWorkerLevel.
        /// </summary>
        public class SimulationProducerData
        {
            public SimulationResult SimulationResult;
            public ProducerData ProducerData;
            public ProducerTemplate Template;
            public int upgradeCount;
            public int finalWorkerLevel;
            public int startWorkerLevel;
            public double startWorkersSpent;
            public double finalWorkersSpent;
            public float efficiency;
            public List<SimulationProducerData> precursors;
            public List<SimulationProducerData> successors;

            /// <summary>
            /// Cleared once an upgrade cannot be afforded; both top-output picks skip nodes where
            /// it is false.
            /// </summary>
            public bool upgradesPossible = true;

            public SimulationProducerData(ProducerData producerData)
            {
                ProducerData = producerData;
                this.startWorkerLevel = producerData.WorkerLevel;
                this.finalWorkerLevel = startWorkerLevel;

                this.startWorkersSpent = producerData.WorkersSpent;
                this.finalWorkersSpent = startWorkersSpent;

                // Starts from the stored efficiency, which changes only when a precursor is
                // upgraded in the simulation.
                this.efficiency = producerData.ProductionEfficiency;

                precursors = new List<SimulationProducerData>();
                successors = new List<SimulationProducerData>();
            }
        }
    }
}
