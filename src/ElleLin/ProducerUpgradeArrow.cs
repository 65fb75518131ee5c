/*
 * Shows an upgrade arrow on a producer while its output level is above zero and its next output
 * level is affordable. The arrow is re-evaluated whenever the producer's data is loaded or its
 * OutputLevelUpgradePossible or OutputLevel options notify.
 */
using UnityEngine;

namespace ElleLin
{
    public class ProducerUpgradeArrow : MonoBehaviour
    {
        [SerializeField] private ProducerViewModel _producer;
        [SerializeField] private GameObject _arrowObject;

        public ProducerUpgradeArrow()
        {
            
        }

        /// <summary>
        /// The method subscribes before the first attempt, so data loaded later is still picked up,
        /// and data already present is handled at once.
        /// </summary>
        protected virtual void Start()
        {
            _producer.OnProducerDataLoaded += onProducerDataLoaded;
            initProducerData();
        }

        protected virtual void OnDestroy()
        {
            _producer.OnProducerDataLoaded -= onProducerDataLoaded;
            
            // Observers are removed only from the data present at destroy time.
            if (_producer.Data == null) return;
            _producer.Data.removeObserver(ProducerData.ObservableOptions.OutputLevelUpgradePossible, checkDisplayArrow);
            _producer.Data.removeObserver(ProducerData.ObservableOptions.OutputLevel, checkDisplayArrow);
        }

        private void onProducerDataLoaded()
        {
            initProducerData();
        }

        private void initProducerData()
        {
            if (_producer.Data == null) return;
            checkDisplayArrow();
            _producer.Data.addObserver(ProducerData.ObservableOptions.OutputLevelUpgradePossible, checkDisplayArrow);
            _producer.Data.addObserver(ProducerData.ObservableOptions.OutputLevel, checkDisplayArrow);
        }
        
        private void checkDisplayArrow()
        {
            _arrowObject.SetActive(_producer.Data.OutputLevel > 0 && _producer.Data.OutputLevelUpgradePossible);
        }
    }
}
