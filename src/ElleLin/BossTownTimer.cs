/*
 * Shows a countdown for one boss town in a TextMeshPro label. OnEnable resolves the BossTownData
 * for the serialized type (throwing if it is None), starts the display and subscribes to
 * PropertyChanged. OnDisable stops the coroutines and unsubscribes. While the boss town is active,
 * a coroutine rewrites the time left until TimeOfReset, measured against TimeSyncService, every
 * _timerUpdateFrequency seconds. While it is inactive, the label shows TimeForNextSessionInSeconds
 * once. A change to TimeOfReset, Active or TimeForNextSessionInSeconds restarts the display.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownTimer : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        protected BossTownType _bossTownType;

        [SerializeField]
        private float _timerUpdateFrequency = 0.1f;

        private BossTownDataRepository _bossTownDataRepository;
        private TimeFormattingService _timeFormattingService;

        private BossTownData _bossTownData;

        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository, TimeFormattingService timeFormattingService)
        {
            _bossTownDataRepository = bossTownDataRepository;
            _timeFormattingService = timeFormattingService;
        }

        protected virtual void OnEnable()
        {
            initData();
        }

        protected virtual void OnDisable()
        {
            StopAllCoroutines();
            _bossTownData.PropertyChanged -= onBossTownChange;
        }

        protected virtual void Reset()
        {
            // Unity calls Reset in the editor, so the label is filled from the same GameObject.
            _text = GetComponent<TextMeshProUGUI>();
        }

        private void initData()
        {
            if (_bossTownType == BossTownType.None)
            {
                throw new Exception("No boss island type set to timer!");
            }
            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(_bossTownType);
            initTimerUpdate();
            _bossTownData.PropertyChanged += onBossTownChange;
        }

        private void onBossTownChange(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only these three properties change what the label shows, so other changes are
            // ignored.
            if (args.PropertyName != BossTownData.ObservableOptions.TimeOfReset && args.PropertyName != BossTownData.ObservableOptions.Active && args.PropertyName != BossTownData.ObservableOptions.TimeForNextSessionInSeconds)
            {
                return;
            }
            initTimerUpdate();
        }


        private void initTimerUpdate()
        {
            if (_bossTownData.Active)
            {
                StartCoroutine(updateTimer());
            }
            else
            {
                // This value is written once and does not count down; it changes only when one of
                // the watched properties changes.
                _text.text = _timeFormattingService.FormatTime(TimeSpan.FromSeconds(_bossTownData.TimeForNextSessionInSeconds), true);
            }
        }

        private IEnumerator updateTimer()
        {
            var timeLeft = _bossTownData.TimeOfReset - TimeSyncService.Instance.Now;

            // Example: with TimeOfReset 90 s away and a frequency of 0.1 s, the label updates
            // about 900 times. The loop then ends and the label keeps the last positive value.
            while (timeLeft.TotalSeconds > 0)
            {
                _text.text = _timeFormattingService.FormatTime(timeLeft, true);
                yield return new WaitForSeconds(_timerUpdateFrequency);
                timeLeft = _bossTownData.TimeOfReset - TimeSyncService.Instance.Now;
            }
        }
    }
}
