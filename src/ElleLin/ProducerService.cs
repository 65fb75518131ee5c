/*
 * Turns elapsed time into production ticks for a producer and can reset a producer to zero levels
 * and output. HandleProducerProduction accumulates labour. Each full LabourNeededPerTick pays one
 * tick of money and glory to the producer's DataParent, and several ticks can be paid in a single
 * call. The leftover labour is stored back on the data.
 */
using Teldator.Config;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ProducerService
    {
        private MessagingService _messager;
        private SoftCurrencyService _softCurrencyService;
        private ProducerLevelService _producerLevelService;
        private ProducerUpgradeService _producerUpgradeService;

        [Inject]
        private void Construct(MessagingService messager,
            SoftCurrencyService softCurrencyService,
            ProducerLevelService producerLevelService)
        {
            _messager = messager;
            _softCurrencyService = softCurrencyService;
            _producerLevelService = producerLevelService;
        }

        public void HandleProducerProduction(ProducerData data, float deltaTime)
        {
            var labourNeeded = data.LabourNeededPerTick;
            var currentLabour = data.CurrentLabour;

            currentLabour += data.TotalLabourPerSecond * deltaTime;

            // For example, with 10 labour needed, 3 stored, 5 labour per second and a deltaTime of
            // 5, the total is 28. That gives a factor of 2 and leaves 8 stored.
            var factor = Mathf.FloorToInt((float) currentLabour / (float) labourNeeded);
            if (factor > 0)
            {
                currentLabour -= factor * labourNeeded;
                addCurrencyOnTick(data, factor);
            }

            data.CurrentLabour = currentLabour;
        }

        /// <summary>
        /// The broadcast and OnTickFinished fire once per call, while the currency is multiplied by
        /// the factor. A factor of 3 therefore raises one event and pays three ticks.
        /// </summary>
        private void addCurrencyOnTick(ProducerData data, int factor)
        {
            _messager.Broadcast(ProducerEvents.ProducerTickFinished.ToString(), data);
            data.InvokeOnTickFinished();
            _softCurrencyService.AddCurrency(data.DataParent, SoftCurrency.Money, data.TotalMoneyPerTick * factor);
            _softCurrencyService.AddCurrency(data.DataParent, SoftCurrency.Glory, data.TotalGloryPerTick * factor);
        }

        /// <summary>
        /// The output level is reset through ProducerLevelService rather than set on the data
        /// directly.
        /// </summary>
        public void Reset(ProducerData producer)
        {
            producer.TapFactor = 0f;
            producer.ResetMoneySpent();
            producer.RemoveWorkers();
            producer.CurrentLabour = 0D;
            producer.WorkerLevel = 0;
            _producerLevelService.SetProducerOutputLevel(producer, 0);
            producer.SetMoneyPerTick(0D, 0D);
            producer.SetGloryPerTick(0D, 0D);
            producer.SetLabourPerSecond(0D, 0D);
            producer.SetProductionEfficiency(0, 0);
        }
    }
}
