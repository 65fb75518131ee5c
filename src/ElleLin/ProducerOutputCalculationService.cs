/*
 * Computes a producer's per-tick money, glory and product output and its labour per second, and
 * stores them on the ProducerData. Each is a base value plus a separate max-tap value. The max-tap
 * value is the gain between the current level and a level raised by config and active-event
 * additions, scaled by the producer's TapFactor. The consistent product output methods are also
 * called on their own during producer initialisation.
 */
using Teldator.Config;

namespace ElleLin
{
    public class ProducerOutputCalculationService
    {
        private ActionEventsService _actionEventsService;
        private ProductionBonusService _productionBonusService;
        private ConfigService _configService;
        private ProducerBluePrintService producerBluePrintService;

        public ProducerOutputCalculationService(
            ActionEventsService actionEventsService,
            ProductionBonusService productionBonusService,
            ConfigService configService,
            ProducerBluePrintService producerBluePrintService
        )
        {
            _actionEventsService = actionEventsService;
            _productionBonusService = productionBonusService;
            _configService = configService;
            this.producerBluePrintService = producerBluePrintService;
        }

        public void CalculateCurrencyOutput(ProducerData data)
        {
            // At level 0 the method returns without writing, so the stored outputs keep their
            // previous values.
            if (data.OutputLevel == 0)
                return;

            bool isEventActive = _actionEventsService.IsEventActive;
            float tapFactor = data.TapFactor;
            
            // Both additions are looked up from the output level and truncated to int; an active
            // event adds its level and worker bonuses on top.
            int levelAddition = 
                (int) _configService.TapMaxOutputLevelAddition(data.OutputLevel);
            int workerAddition =
                (int) _configService.TapMaxWorkerLevelAddition(data.OutputLevel);

            if (isEventActive)
            {
                levelAddition += _actionEventsService.Event.LevelBonus;
                workerAddition += _actionEventsService.Event.WorkerBonus;
            }
            
            // Money Basic Info
            double basicProductionEfficiency = (1f + data.DataParent.TradeBonusFromOtherTowns) * data.TotalProductionEfficiency;

            // basicProductionEfficiency combines the town's trade bonus with the producer's
            // efficiency: a trade bonus of 0.2 and an efficiency of 0.5 give 1.2 × 0.5 = 0.6.
            double basicMoney = _configService.ProducerMoneyOutput(data, data.OutputLevel);
            double bestMoney = _configService.ProducerMoneyOutput(data, data.OutputLevel + levelAddition);

            // Money values
            double moneyPerTick = basicMoney * basicProductionEfficiency;
            // Max-tap money is only the extra over the current level. Basic 100, best 160, tap
            // factor 0.5 and efficiency 0.6 give 60 per tick, plus 0.5 × 60 × 0.6 = 18 when
            // tapping.
            double moneyPerTickMaxTap = tapFactor * (bestMoney - basicMoney) * basicProductionEfficiency;
            
            // The event's flat money bonus is added after the efficiency factor. It is therefore
            // scaled by the tap factor and later by the bonus value, but not by efficiency.
            if (isEventActive)
                moneyPerTickMaxTap += tapFactor * _actionEventsService.BestProducerMoneyBonus;

            //-----------------------------------------------------
            
            // Labour Basic Info
            double basicWorkerLevelConstantLabourPerSecond = 
                _configService.ProducerLabourProduced(data, data.WorkerLevel) *
                data.DataParent.WorkerManagerData.BonusFactor;
            // Labour uses the worker level rather than the output level, and the town's
            // worker-manager bonus factor instead of production efficiency.
            double bestWorkerLevelConstantLabourPerSecond =
                _configService.ProducerLabourProduced(data, data.WorkerLevel + workerAddition) *
                data.DataParent.WorkerManagerData.BonusFactor;

            // Labour Values
            double labourPerSecond = basicWorkerLevelConstantLabourPerSecond;
            double maxTapLabourPerSecond = tapFactor * (bestWorkerLevelConstantLabourPerSecond - basicWorkerLevelConstantLabourPerSecond);
            
            // The production bonus is applied to labour here; money and glory get it when they are
            // stored.
            labourPerSecond *= _productionBonusService.BonusValue;
            maxTapLabourPerSecond *= _productionBonusService.BonusValue;

            //-----------------------------------------------------
            
            // Glory Basic Info
            double basicGlory = _configService.ProducerGloryOutput(data, data.OutputLevel);
            double bestGlory = _configService.ProducerGloryOutput(data, data.OutputLevel + levelAddition);
            
            // Glory Values
            double gloryPerTick = basicGlory * basicProductionEfficiency;
            double gloryPerTickMaxTap = tapFactor * (bestGlory - basicGlory) * basicProductionEfficiency;
            
            if (isEventActive)
                gloryPerTickMaxTap += tapFactor * _actionEventsService.BestProducerGloryBonus;
            
            //-----------------------------------------------------
            
            // Product Basic Info
            double basicProductValue =
                CalculateConsistentProductOutputForProducer(data);
            // Product output uses TotalProductionEfficiency without the trade bonus, and gets
            // neither the production bonus nor the blueprint boost.
            double bestProductValue = 
                CalculateConsistentProductOutputForOutputLevel(data, data.OutputLevel + levelAddition);

            // Product Values
            double productOutputPerTick = basicProductValue;
            double productOutputPerTickMaxTap = tapFactor * (bestProductValue - basicProductValue);

            // The blueprint boost multiplies glory only.
            float globalProducerValueMultiply = producerBluePrintService.ProducerBoost(data);

            data.SetMoneyPerTick(moneyPerTick * _productionBonusService.BonusValue, moneyPerTickMaxTap * _productionBonusService.BonusValue);
            data.SetLabourPerSecond(labourPerSecond, maxTapLabourPerSecond);
            data.SetGloryPerTick(gloryPerTick * _productionBonusService.BonusValue * globalProducerValueMultiply,
                gloryPerTickMaxTap * _productionBonusService.BonusValue * globalProducerValueMultiply);
            data.SetProductOutput(productOutputPerTick, productOutputPerTickMaxTap);
        }

        public double CalculateConsistentProductOutputForProducer(ProducerData data)
        {
            // The worker term is driven by WorkersSpent, the currency spent on workers, not by
            // WorkerLevel.
            return CalculateConsistentProductOutput(data, data.OutputLevel, data.WorkersSpent, data.TotalProductionEfficiency);
        }

        public double CalculateConsistentProductOutputForOutputLevel(ProducerData data, int outputLevel)
        {
            return CalculateConsistentProductOutput(data, outputLevel, data.WorkersSpent, data.TotalProductionEfficiency);
        }

        public double CalculateConsistentProductOutput(
            ProducerData data,
            int outputLevel,
            double workerCount,
            double productionEfficiency)
        {
            // Output is the level-based amount times efficiency, plus a worker-count amount that
            // efficiency does not scale. At level 0 it is 0 even if workers have been spent.
            if (outputLevel == 0)
                return 0;
            return _configService.ProducerOutput(data, outputLevel) *
                   productionEfficiency +
                   _configService.ProducerResourceOutputWorkerCount(data, workerCount);
        }
    }

}
