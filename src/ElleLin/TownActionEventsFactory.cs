/*
 * Creates a timed action event for a randomly chosen built producer of a town, with durations,
 * diamond chance and bonuses taken from the config.
 */
using System.Linq;
using Teldator.Config;

namespace ElleLin
{
    public class TownActionEventsFactory
    {
        private ConfigService _configService;

        public TownActionEventsFactory(ConfigService configService)
        {
            _configService = configService;
        }

        public ActionEvent GenerateActionEvent(TownData townData)
        {
            var producerDatas = townData.GetProducerDatas().Where(p => p.OutputLevel > 0).ToArray();

            // Returns null when no producer has an output level above 0, so callers get no event.
            if (producerDatas.Length == 0) return null;

            // The int overload of Random.Range excludes its upper bound, so each built producer is
            // equally likely.
            var producerData = producerDatas[UnityEngine.Random.Range(0, producerDatas.Length)];

            return new ActionEvent(producerData,
                (float) _configService.EventsDuration,
                (float) _configService.EventsDiamondChance,
                _configService.EventsDiamondChanceReductionExpression,
                (float) _configService.EventsBonusDuration,
                (int) _configService.EventsWorkerBonus, (int) _configService.EventsLevelBonus);
        }
    }
}
