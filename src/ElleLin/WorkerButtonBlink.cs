/*
 * Blinks while the selected producer has no workers spent, meaning WorkersSpent is zero or below.
 * It re-attaches its WorkersSpent observer whenever the selection changes.
 */
using UnityEngine;

namespace ElleLin {
    public class WorkerButtonBlink : ProducerDetailsBehaviour {
        [SerializeField]
        private Blinker _blinker;
        protected override void onSelectedProducerChange(ProducerData former) {
            // The former producer's observer is removed first, so only the current producer
            // triggers checkBlink.
            if (former != null) clean(former);
            if (Producer == null) return;

            Producer.addObserver(ProducerData.ObservableOptions.WorkersSpent, checkBlink);
            checkBlink();
        }

        private void clean(ProducerData producer) {
            producer.removeObserver(ProducerData.ObservableOptions.WorkersSpent, checkBlink);
        }

        private void checkBlink() 
        => _blinker.Blink(Producer.WorkersSpent <= 0);
    }
}
