/*
 * Prices and performs output and worker level upgrades for a producer. Output costs come from
 * config at the current level, floored to whole numbers. CheckOutputLevelUpgradeCosts caches the
 * next cost and whether the town's money covers it. Upgrades sum the costs of consecutive levels,
 * take the currency through SoftCurrencyService, add it to the producer's spent totals, set the
 * new level and broadcast a level-change event.
 */
using System;
using Teldator.Config;
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    public class ProducerUpgradeService
    {
        private SoftCurrencyService _currencyService;
        private MessagingService _messager;
        private ConfigService configService;
        private ProducerLevelService _producerLevelService;

        public ProducerUpgradeService(
            SoftCurrencyService currencyService,
            MessagingService messager,
            ConfigService configService,
            ProducerLevelService producerLevelService
        )
        {
            _currencyService = currencyService;
            _messager = messager;
            this.configService = configService;
            _producerLevelService = producerLevelService;
        }

        public void CheckOutputLevelUpgradeCosts(ProducerData data)
        {
            data.CurrentProducerCosts = Math.Floor(
                configService.ProducerMoneyCost(data, data.OutputLevel));
            double costs = data.CurrentProducerCosts;
            bool priorUpgradePossible = data.OutputLevelUpgradePossible;
            // The upgrade counts as affordable when the floored cost is at most the town's money.
            // The event is broadcast only when this flag flips, not on every check.
            data.OutputLevelUpgradePossible = costs <= data.DataParent.GetCurrency(SoftCurrency.Money);
            if (data.OutputLevelUpgradePossible != priorUpgradePossible)
            {
                _messager.Broadcast(ProducerEvents.ProducerOutputLevelUpgradePossibleChange.ToString(), data);
            }
        }

        public bool UpgradeOutputLevelOfProducer(ProducerData data)
        {
            return MultipleOutputUpgradesForProducer(data, 1);
        }

        public bool MultipleOutputUpgradesForProducer(ProducerData data, int upgradeCount)
        {
            double requiredMoney = 0;
            int outputLevel = data.OutputLevel;
            
            // Costs are summed level by level from the current one. At level 3 with two upgrades,
            // cost(3) + cost(4) is charged and the producer ends at level 5. An upgradeCount of 0
            // or less sums nothing and leaves the level unchanged.
            for (int i = 0; i < upgradeCount; i++)
            {
                requiredMoney += Math.Floor(configService.ProducerMoneyCost(data, outputLevel));
                outputLevel++;
            }

            // The balance is checked before the request, and RequestCurrency can still refuse. On
            // either failure nothing is recorded as spent and the level is unchanged.
            if (data.DataParent.GetCurrency(SoftCurrency.Money) < requiredMoney)
            {
                return false;
            }

            if (!_currencyService.RequestCurrency(data.DataParent, SoftCurrency.Money, requiredMoney))
            {
                return false;
            }

            // MoneySpent is increased because ProducerLevelService rebuilds the output level from
            // it when producer data is initialised.
            data.AddMoneySpent(requiredMoney);

            _producerLevelService.SetProducerOutputLevel(data, outputLevel);
            _messager.Broadcast(ProducerEvents.ProducerOutputLevelChange.ToString(), data);

            return true;
        }

        public bool UpgradeWorkerLevelOfProducer(ProducerData data)
        {
            return MultipleWorkerUpgradesForProducer(data, 1);
        }

        public bool MultipleWorkerUpgradesForProducer(ProducerData data, int upgradeCount)
        {
            double requiredWorker = 0;

            int workerLevel = data.WorkerLevel;
            for (int i = 0; i < upgradeCount; i++)
            {
                // Worker costs are summed without flooring, unlike output costs.
                requiredWorker += configService.ProducerWorkerCost(data, workerLevel);
                workerLevel++;
            }
            
            if (data.DataParent.GetCurrency(SoftCurrency.Worker) < requiredWorker)
            {
                return false;
            }

            if (!_currencyService.RequestCurrency(data.DataParent, SoftCurrency.Worker, requiredWorker))
            {
                return false;
            }

            // WorkersSpent likewise feeds the worker-level replay in ProducerLevelService.
            data.AddWorkersSpent(requiredWorker);
            data.WorkerLevel = workerLevel;

            _messager.Broadcast(ProducerEvents.ProducerWorkerLevelChange.ToString(), data);

            return true;
        }
    }
}
