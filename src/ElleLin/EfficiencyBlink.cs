/*
 * Blinks while the selected producer's total production efficiency is at or below a threshold. On
 * each selection change it moves its observer from the previous producer to the new one.
 */
using System;
using UnityEngine;

namespace ElleLin {
    public class EfficiencyBlink : ProducerDetailsBehaviour {
        [SerializeField]
        private Blinker _blinker;

        [Range(0,1), SerializeField]
        private float _blinkIfEfficiencyLessThan = 0.8f;
        protected override void onSelectedProducerChange(ProducerData former) {
            if (former != null) clean(former);
            if (Producer == null) return;

            Producer.addObserver(ProducerData.ObservableOptions.TotalProductionEfficiency, checkBlink);
            checkBlink();
        }

        private void clean(ProducerData producer) {
            producer.removeObserver(ProducerData.ObservableOptions.TotalProductionEfficiency, checkBlink);
        }

        /// <summary>
        /// The comparison is inclusive: with a threshold of 0.8, an efficiency of 0.8 blinks and
        /// 0.81 does not.
        /// </summary>
        private void checkBlink() 
        => _blinker.Blink(Producer.TotalProductionEfficiency <= _blinkIfEfficiencyLessThan);
    }
}
