/*
 * Derives producer levels and kingdom-wide producer statistics from stored data.
 * InitProducerLevels replays the money and workers already spent on a producer into an output
 * level and a worker level, refunds whatever does not cover a full level, and broadcasts the
 * level-change events. SetProducerOutputLevel and CalculateLabourForLevel set single values that
 * other services and observers call. The two properties walk every region and town in the kingdom
 * data.
 */
using System;
using System.Linq;
using Teldator.Config;
using CalraNex;

namespace ElleLin
{
    public class ProducerLevelService
    {
        private KingdomDataRepository _dataRepository;
        private MessagingService _messager;
        private ConfigService configService;

        public ProducerLevelService(KingdomDataRepository dataRepository, MessagingService messager, ConfigService configService)
        {
            _dataRepository = dataRepository;
            _messager = messager;
            this.configService = configService;
        }


        public class SimulationResults
        {
            public int LevelsGained;
            public double WorkersGained;
            public double MoneyGained;
        }

        /// <summary>
        /// Counts producers whose OutputLevel is above zero in every town of every region, with no
        /// check on whether the town is built.
        /// </summary>
        public double ProducersBuilt
        {
            get
            {
                double producersBuilt = 0;
                foreach (RegionData regionData in _dataRepository.Data.GetRegionDatas())
                {
                    foreach (TownData townData in regionData.GetTownDatas())
                    {
                        producersBuilt += townData.GetProducerDatas().Count(producer => producer.OutputLevel > 0);
                    }
                }

                return producersBuilt;
            }
        }

        /// <summary>
        /// Highest producer OutputLevel over towns whose TownBuildData.Built is set; unbuilt towns
        /// are skipped.
        /// </summary>
        public double CurrentMaxProducerOutputLevel
        {
            get
            {
                int levelMax = 0;
                foreach (RegionData regionData in _dataRepository.Data.GetRegionDatas())
                {
                    foreach (TownData townData in regionData.GetTownDatas())
                    {
                        if (!townData.TownBuildData.Built) continue;
                        var outputLevel = townData.GetProducerDatas().OrderBy(p => p.OutputLevel).Reverse().First().OutputLevel;
                        if (outputLevel > levelMax)
                            levelMax = outputLevel;
                    }
                }

                return levelMax;
            }
        }

        public void CheckOutputLevelUp(ProducerData data)
        {
            TownData townData = data.DataParent;
        }
        
        /// <summary>
        /// Each part runs only if something was spent, so a producer with no recorded spending
        /// keeps its current levels.
        /// </summary>
        public void InitProducerLevels(ProducerData data)
        {
            if (data.MoneySpent > 0)
            {
                initProducerOutputLevel(data);
            }
            
            if (data.WorkersSpent > 0)
            {
                initWorkerLevel(data);
            }
        }

        private void initProducerOutputLevel(ProducerData data)
        {
            if (data.MoneySpent == 0)
                return;

            int level = 0;
            double moneySpent = data.MoneySpent;
            double remainingMoney = 0;
            // Buys levels in order starting from level 0, reading each level's cost from config.
            // It stops after the first cost larger than what remains, because subtracting that
            // cost makes the balance negative. Example with costs 10, 20 and 40 and 35 spent:
            // levels 1 and 2 are bought, leaving 5. Since 5 is below 40, the balance drops to -35
            // and the loop ends at level 2 with 5 remaining.
            while (moneySpent >= 0)
            {
                double currentCosts = configService.ProducerMoneyCost(data, level);
                if (moneySpent >= currentCosts)
                {
                    level++;
                }
                // remainingMoney holds the balance before the last subtraction, which is the part
                // that did not buy a level. With exactly 30 spent in the example it ends at 0 and
                // nothing is refunded.
                remainingMoney = moneySpent;
                moneySpent -= currentCosts;
            }
            
            // The leftover goes back into the town's money and is taken off both the town's spent
            // total and the producer's MoneySpent. Stored spending then equals the cost of the
            // levels granted.
            if (remainingMoney > 0)
            {
                data.DataParent.SetCurrency(
                    SoftCurrency.Money,
                    data.DataParent.GetCurrency(SoftCurrency.Money) + remainingMoney);
                data.DataParent.TotalSpentCurrencies[SoftCurrency.Money] -= remainingMoney;
                data.AddMoneySpent(-remainingMoney);
            }

            // A producer reaching this point has spent money, so its output level is set to at
            // least 1.
            SetProducerOutputLevel(data, level > 0 ? level : 1);

            _messager.Broadcast(ProducerEvents.ProducerOutputLevelChange.ToString(), data);
        }

        private void initWorkerLevel(ProducerData data)
        {
            int level = 0;
            double workersSpent = data.WorkersSpent;
            double remainingWorkers = 0;
            // Same replay as for output levels, but using worker costs. The worker level may stay
            // 0 and is assigned straight to WorkerLevel.
            while (workersSpent >= 0)
            {
                double currentCosts = configService.ProducerWorkerCost(data, level);
                if (workersSpent >= currentCosts)
                {
                    level++;
                }
                remainingWorkers = workersSpent;
                workersSpent -= currentCosts;
            }

            if (remainingWorkers > 0)
            {
                data.DataParent.SetCurrency(
                    SoftCurrency.Worker,
                    data.DataParent.GetCurrency(SoftCurrency.Worker) + remainingWorkers);
                
                data.DataParent.TotalSpentCurrencies[SoftCurrency.Worker] -= remainingWorkers;
                data.AddWorkersSpent(-remainingWorkers);
            }
            
            data.WorkerLevel = level;

            _messager.Broadcast(ProducerEvents.ProducerWorkerLevelChange.ToString(), data);
        }

        public void CalculateLabourForLevel(ProducerData data)
        {
            data.LabourNeededPerTick = configService.ProducerLabourNeeded(data, data.OutputLevel);
        }

        public void SetProducerOutputLevel(ProducerData producer, int newLevel)
        {
            producer.OutputLevel = newLevel;
        }
    }
}
