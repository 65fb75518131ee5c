/*
 * Drives per-frame production for one town. Each Update hands every producer of the town injected
 * by Zenject, with the frame's elapsed time, to ProducerService.HandleProducerProduction.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ProducerProductionHandler : MonoBehaviour
    {
        private TownData _town;
        private ProducerService _producerService;

        public ProducerProductionHandler()
        {
            
        }

        /// <summary>
        /// Zenject calls this injection method, and Update relies on _town being set by it.
        /// </summary>
        [Inject]
        private void Construct(TownData town, ProducerService producerService)
        {
            _town = town;
            _producerService = producerService;
        }

        protected virtual void Update()
        {
            foreach (ProducerData producer in _town.GetProducerDatas())
            {
                _producerService.HandleProducerProduction(producer, Time.deltaTime);
            }
        }
    }
}
