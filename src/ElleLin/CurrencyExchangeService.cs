using System;
using Teldator.Config;

namespace ElleLin
{
    /// <summary>
    /// Prices a shortfall in diamonds with the rates of the config's currency section: the amount
    /// missing times its diamond rate, never below 0 and never above the maximum diamond cost.
    /// Callers round the result up.
    /// </summary>
    public class CurrencyExchangeService
    {
        private ConfigService _configService;

        public CurrencyExchangeService(ConfigService configService)
        {
            _configService = configService;
        }

        public double CalculateDiamondConstsForBuildingMaterial(double missingMaterial)
        {
            return toDiamonds(missingMaterial, _configService.CurrencyDiamondsToBuildingMaterial);
        }

        /// <summary>
        /// Prices the assembly time the blueprint has left.
        /// </summary>
        public double CalculateDiamondCostsForBlueprint(BluePrint blueprint)
        {
            return toDiamonds(blueprint.RemainingAssembleDuration.TotalSeconds, _configService.CurrencyDiamondsToBuildSecond);
        }

        public double CalculateDiamondCostsForTimeWarpTime(double seconds)
        {
            return toDiamonds(seconds, _configService.CurrencyDiamondsToTimeWarpSeconds);
        }

        /// <summary>
        /// Prices the build time the town has left.
        /// </summary>
        public double CalculateDiamondCostsForTownBuildTime(TownData town)
        {
            TimeSpan remaining = town.TownBuildData.TimeTownBuildingIsFinished - TimeSyncService.Instance.Now;
            return toDiamonds(remaining.TotalSeconds, _configService.CurrencyDiamondsToBuildSecond);
        }

        /// <summary>
        /// Prices the workers the town lacks for the producer's next worker level.
        /// </summary>
        public double GetDiamondCostsForNextWorkerUpgrade(ProducerData producer)
        {
            double requiredWorkers = _configService.ProducerWorkerCost(producer, producer.WorkerLevel);
            double missingWorkers = requiredWorkers - producer.DataParent.GetCurrency(SoftCurrency.Worker);
            return toDiamonds(missingWorkers, _configService.CurrencyDiamondsToWorker);
        }

        private double toDiamonds(double amount, double rate)
        {
            if (amount <= 0)
            {
                return 0;
            }
            return Math.Min(amount * rate, _configService.CurrencyMaximumDiamondCost);
        }
    }
}
