/*
 * Tracks a pending TapFactor change for each producer. Each tap adds an increase scaled by a
 * config curve at the current factor. In Update the pending amount is first applied to TapFactor,
 * clamped to 0 through 1, and then a decay is subtracted for the next frame. Producers stop being
 * tracked once their factor reaches 0. The decay follows a second curve and is multiplied by a
 * cooldown factor after enough seconds without a tap.
 */
using System.Collections.Generic;
using Teldator.Config;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ProducerTapHandler : MonoBehaviour
    {
        private MessagingService _messager;
        private ConfigService _configService;
        /// <summary>
        /// Pending TapFactor change per producer. Taps add to it and decay subtracts from it, and
        /// it is reset to zero each time it is applied.
        /// </summary>
        private Dictionary<ProducerData, float> _producerToTapFactorDelta;

        [Inject]
        public void Construct(MessagingService messager, ConfigService configService)
        {
            _messager = messager;
            _configService = configService;
            _producerToTapFactorDelta = new Dictionary<ProducerData, float>();
        }

        /// <summary>
        /// Apply runs before reduce, so the decay computed this frame is applied next frame,
        /// together with any taps that arrive in between.
        /// </summary>
        public void Update()
        {
            applyTapFacor();
            reduceTapFactor();
        }

        public void HandleProducerTapped(ProducerData producer)
        {
            if (_producerToTapFactorDelta.ContainsKey(producer) == false)
            {
                _producerToTapFactorDelta[producer] = 0;
            }

            producer.LastTimeTapped = TimeSyncService.Instance.Now;

            var tapFactor = producer.TapFactor;

            // The curve is read at the applied factor, not including pending taps from this frame.
            var tapIncrease = (float) (_configService.TapBaseIncrease * _configService.GetTapIncreaseCurveValue(tapFactor));
            _producerToTapFactorDelta[producer] += tapIncrease;

            producer.InvokeOnTapped();

            _messager.Broadcast(ProducerEvents.ProducerTapped.ToString(), producer);
            _messager.Broadcast(ProducerEvents.ProducerTapFactorChange.ToString(), producer);
        }

        private void reduceTapFactor()
        {
            if (_producerToTapFactorDelta.Count == 0)
            {
                return;
            }

            // Copying the keys lets the loop assign entries without invalidating the enumeration.
            var producers = new List<ProducerData>(_producerToTapFactorDelta.Keys);

            foreach (var producer in producers)
            {
                // Interpolates between the base and maximum reduction. For example, with a base of
                // 0.01, a maximum of 0.05 and a curve value of 0.5, the reduction is 0.03.
                var newTapReduction =
                    (float) (_configService.TapBaseReduction + (_configService.TapMaxReduction - _configService.TapBaseReduction) * _configService.GetTapDecreaseCurveValue(producer.TapFactor));

                newTapReduction = (TimeSyncService.Instance.Now - producer.LastTimeTapped).TotalSeconds > _configService.TapSecondsAfterCooldownStart
                    ? newTapReduction * (float)_configService.TapCooldownReduction
                    : newTapReduction;

                // Scaled so that one frame at 60 fps, with a deltaTime of 1/60, subtracts exactly
                // newTapReduction.
                _producerToTapFactorDelta[producer] -= Time.deltaTime * (60f * newTapReduction);
            }
        }

        private void applyTapFacor()
        {
            if (_producerToTapFactorDelta.Count == 0)
            {
                return;
            }

            var producersToRemove = new List<ProducerData>();

            var producers = new List<ProducerData>(_producerToTapFactorDelta.Keys);

            foreach (var producer in producers)
            {
                if (_producerToTapFactorDelta[producer] == 0)
                {
                    continue;
                }

                // For example, a factor of 0.95 with 0.1 pending clamps to 1.
                producer.TapFactor = Mathf.Clamp01(producer.TapFactor + _producerToTapFactorDelta[producer]);

                // Clamping makes an exact 0 reachable. Removal waits until after the loop, and a
                // later tap adds the producer back.
                if (producer.TapFactor == 0)
                {
                    producersToRemove.Add(producer);
                }

                _producerToTapFactorDelta[producer] = 0;
            }

            foreach (var producer in producersToRemove)
            {
                _producerToTapFactorDelta.Remove(producer);
            }
        }
    }
}
