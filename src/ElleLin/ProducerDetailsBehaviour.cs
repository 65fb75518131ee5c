/*
 * Base for components that react to the producer selected in a ProducerDetailsViewHandler.
 * Subclasses receive onSelectedProducerChange with the previously selected producer and read the
 * current one through Producer.
 */
using UnityEngine;

namespace ElleLin {
    public abstract class ProducerDetailsBehaviour : MonoBehaviour {
        [SerializeField]
        private ProducerDetailsViewHandler _detailsView;
        protected ProducerData Producer => _detailsView.ProducerData;


        private void Start() {
            _detailsView.OnProducerChange += onSelectedProducerChange;
            // A producer already selected at Start is reported with null as the former one, so
            // subclasses attach without cleaning anything up.
            if (_detailsView.ProducerData != null)
                onSelectedProducerChange(null);
        }

        private void OnDestroy() {
            _detailsView.OnProducerChange -= onSelectedProducerChange;
        }

        protected abstract void onSelectedProducerChange(ProducerData former);
    }
}
