/*
 * Tops up a producer's worker currency so the next worker level can be bought, then performs that
 * upgrade, and passes time-warp requests for a producer's town to the time-warp process. The
 * worker path reads the cost from config and leaves the purchase itself to ProducerUpgradeService,
 * which spends the currency.
 */
using Teldator.Config;

namespace ElleLin
{
    public class BuyProducerUpgradeService
    {
        private SoftCurrencyService _softCurrencyService;
        private ProducerUpgradeService _producerUpgradeService;
        private TimeWarpService _timeWarpService;
        private TimeWarpProcessService _timeWarpProcessService;
        private ConfigService configService;

        public BuyProducerUpgradeService(
            SoftCurrencyService softCurrencyService, 
            ProducerUpgradeService upgradeService,
            TimeWarpService timeWarpService,
            TimeWarpProcessService timeWarpProcessService,
            ConfigService configService)
        {
            _softCurrencyService = softCurrencyService;
            _producerUpgradeService = upgradeService;
            _timeWarpService = timeWarpService;
            _timeWarpProcessService = timeWarpProcessService;
            this.configService = configService;
        }

        public bool BuyWorkerUpgradeWithDiamonds(ProducerData producerData)
        {
            // Cost of the next worker level, looked up at the producer's current WorkerLevel.
            double requiredMoney = configService.ProducerWorkerCost(producerData, producerData.WorkerLevel);
            double moneyToPay = requiredMoney - producerData.DataParent.GetCurrency(SoftCurrency.Worker);
            // Only the shortfall is added. With a cost of 120 and 50 held, 70 is added; with 200
            // held the difference is -80 and is clamped to 0.
            if (moneyToPay < 0)
                moneyToPay = 0;
            _softCurrencyService.AddCurrency(producerData.DataParent, SoftCurrency.Worker, moneyToPay);
            
            // The top-up brings the town's worker balance up to at least the cost, so the balance
            // check inside the upgrade can pass.
            _producerUpgradeService.UpgradeWorkerLevelOfProducer(producerData);
            return true;
        }

        public void TimeWarpTillUpgradePossible(ProducerData producerData)
        {
            double calculatedTime = _timeWarpService.CalculateTime(producerData.DataParent, producerData);
            TimeWarpTillUpgradePossible(producerData, calculatedTime);
        }

        public void TimeWarpTillUpgradePossible(ProducerData producerData, double time)
        {
            // Zero or negative times skip the warp entirely; otherwise the time is narrowed to
            // float.
            if (time <= 0)
                return;
            
            _timeWarpProcessService.DoShopNotificationTimeWarp(producerData.DataParent, (float)time);
        }
    }
}
