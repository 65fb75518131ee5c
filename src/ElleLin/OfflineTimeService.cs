/*
 * Accumulates a town's offline Money and Glory earnings in its OfflineTimeEarnings, then pays them
 * out through the soft currency service. AddEarnings computes the amount for a time span with the
 * production bonus service and can scale it by a configured offline factor, while AddOfflineTime
 * merges amounts already computed. GrantEarnings or GrantEarningsWithAdBonus pays the stored
 * totals and then clears them, so earnings have to be added before a grant. Factors and the popup
 * threshold are read from the config service each time they are used.
 */
using System;
using ElleLin;
using Teldator.Config;

namespace ElleLin
{
    public class OfflineTimeService
    {
        /// <summary>
        /// Invoked with the town after AddEarnings or a non-empty AddOfflineTime; the grant methods
        /// do not invoke it themselves.
        /// </summary>
        public Action<TownData> OnOfflineTimeChange;


        private ConfigService configService;
        private SoftCurrencyService softCurrencyService;
        private ProductionBonusService productionBonusService;

        public OfflineTimeService (ConfigService configService, SoftCurrencyService softCurrencyService,
            ProductionBonusService productionBonusService)
        {
            this.configService = configService;
            this.softCurrencyService = softCurrencyService;
            this.productionBonusService = productionBonusService;
        }

        /// <summary>
        /// Splits the offline span into seconds inside and outside the production bonus window;
        /// bonus seconds earn at the bonus value. The town's rate already carries the service's
        /// current value, so only the rest is applied. Example: 100 s offline, bonus 2 ending 30 s
        /// after fromDate, 2 per second now without bonus gives 2*70 + 2*30*2 = 260.
        /// </summary>
        private double calculateCurrency(SoftCurrency currency, TownData townData, DateTime fromDate, DateTime toDate)
        {
            var timeTotalSeconds = (toDate - fromDate).TotalSeconds;
            var bonusSeconds = (this.productionBonusService.BonusExpirationDate - fromDate).TotalSeconds;
            // A bonus that expired before fromDate gives negative bonusSeconds, clamped to zero; a
            // bonus lasting past toDate is capped at the whole span.
            var fullBonusSeconds = Math.Min(timeTotalSeconds, Math.Max(0, bonusSeconds));
            var noBonusSeconds = timeTotalSeconds - fullBonusSeconds;
            var productionPerSecond = townData.GetCurrencyProductionPerSecond(currency);
            var offlineEarnings = productionPerSecond * noBonusSeconds +
                                  productionPerSecond * fullBonusSeconds * productionBonusService.ValueIfBonusActive / productionBonusService.BonusValue;
            return offlineEarnings;
        }

        public void AddEarnings(TownData town, DateTime fromDate, DateTime toDate, bool useOfflineTimeFacor = true)
        {
            var earnedCurrency = calculateCurrency(SoftCurrency.Money, town, fromDate, toDate);
            // With the flag left on, the offline factor scales the whole span once.
            town.OfflineTimeEarnings.Money += useOfflineTimeFacor ? earnedCurrency * OfflineFactor : earnedCurrency;
            var earnedGlory = calculateCurrency(SoftCurrency.Glory, town, fromDate, toDate);
            town.OfflineTimeEarnings.Glory += useOfflineTimeFacor ? earnedGlory * OfflineFactor : earnedGlory;
            // Seconds are added unscaled, whichever way the flag is set.
            town.OfflineTimeEarnings.Seconds += (toDate - fromDate).TotalSeconds;

            OnOfflineTimeChange?.Invoke(town);
        }

        public void AddOfflineTime(TownData td, OfflineTimeData otd)
        {
            // Empty data returns early, so listeners are not notified.
            if(otd.IsEmpty) return;
            td.OfflineTimeEarnings.Money += otd.Money;
            td.OfflineTimeEarnings.Glory += otd.Glory;
            td.OfflineTimeEarnings.Seconds += otd.Seconds;
            OnOfflineTimeChange?.Invoke(td);
        }

        public double OfflineFactor =>configService.ProductionOfflineTimeProduction;

        public double AdFactor => configService.ProductionAdBonus;
        public double OfflineDuration => configService.ProductionMinimumOfflineDuration;

        public void GrantEarnings(TownData town)
        {
            softCurrencyService.AddCurrency(town, SoftCurrency.Money, town.OfflineTimeEarnings.Money);
            softCurrencyService.AddCurrency(town, SoftCurrency.Glory, town.OfflineTimeEarnings.Glory);
            // Runs only after both payments, because they read the accumulated totals.
            town.OfflineTimeEarnings.Clear();
        }

        public void GrantEarningsWithAdBonus(TownData town)
        {
            // Adding AdFactor minus one times the stored totals makes the total AdFactor times the
            // original: with AdFactor 3, 100 money gains 200 and 300 is granted.
            var bonusFactor = AdFactor -1;
            AddOfflineTime(town, new OfflineTimeData(
                town.OfflineTimeEarnings.Money * bonusFactor,
                town.OfflineTimeEarnings.Glory * bonusFactor, 
                town.OfflineTimeEarnings.Seconds));
            // Listeners have already seen the boosted totals before they are paid and cleared
            // here.
            GrantEarnings(town);
        }

        public bool ShouldShowPopup(OfflineTimeData otd)
        {
            // The comparison is strictly greater than the configured minimum, so a span exactly at
            // it shows no popup.
            return otd.Seconds > this.OfflineDuration && !otd.IsEmpty;
        }
    }
}
