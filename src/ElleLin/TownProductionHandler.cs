/*
 * Adds earnings for built towns other than the current one on a fixed interval while this
 * component runs. Frame time accumulates until it reaches _addTownCurrencyDelay. Each managed town
 * then receives earnings through OfflineTimeService for a window ending now and spanning the
 * accumulated time, and the accumulator resets.
 */
using System;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace ElleLin
{
    public class TownProductionHandler : MonoBehaviour
    {
        private KingdomData _kingdomData;
        private TownService _townService;
        private OfflineTimeService _offlineTimeService;

        private float _timeDelta;
        [SerializeField] private float _addTownCurrencyDelay = 1f;
        private List<TownData> _townsToManage = new List<TownData>();

        public TownProductionHandler()
        {
            
        }

        [Inject]
        private void Construct(KingdomDataRepository kingdomDataRepositiory, TownService townService, OfflineTimeService offlineTimeService)
        {
            _kingdomData = kingdomDataRepositiory.Data;
            _townService = townService;
            _offlineTimeService = offlineTimeService;
        }

        protected virtual void Start()
        {
            // The town list is rebuilt whenever a town is loaded, as well as once at start.
            _kingdomData.LoadedScenesData.addObserver(LoadedScenesData.ObservableOptions.TownLoaded, fillTownsList);

            fillTownsList();
            _townService.CalculateProductionPerSecond();
        }

        private void fillTownsList()
        {
            _townsToManage.Clear();
            _townsToManage = _townService.GetBuiltTownsExceptCurrent();
        }

        protected virtual void Update()
        {
            onTimeDelta();
            // With the default delay of 1 second and frames of 0.4 s, earnings are added on the
            // third frame for a 1.2 s window, so no time is lost between payouts.
            if (_timeDelta >= _addTownCurrencyDelay)
            {
                addTownCurrency();
            }
        }

        private void onTimeDelta()
        {
            _timeDelta += Time.deltaTime;
        }

        private void addTownCurrency()
        {
            var endTime = TimeSyncService.Instance.Now;
            foreach (TownData regionData in _townsToManage)
            {
                _offlineTimeService.AddEarnings(regionData, endTime -TimeSpan.FromSeconds(_timeDelta), endTime, false);
            }
            
            _timeDelta = 0;
        }

        protected virtual void OnDestroy()
        {
            // Removes the observer added in Start.
            _kingdomData.LoadedScenesData.removeObserver(LoadedScenesData.ObservableOptions.TownLoaded, fillTownsList);
        }
    }
}
