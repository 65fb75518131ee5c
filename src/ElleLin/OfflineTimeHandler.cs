/*
 * Computes offline earnings for every built town in all regions, from the saved last-save date to
 * the synced current time. It runs on enable and again on each resume from a pause.
 */
using UnityEngine;
using Zenject;
using CalraNex;
using System.Linq;

namespace ElleLin
{
    /// <summary>
    /// Calculates offline earnings.
    /// Add to sceen from MasterScene.
    /// </summary>
    public class OfflineTimeHandler : MonoBehaviour
    {
        OfflineTimeService offlineTimeService;
        KingdomDataRepository dataRepository;

        [Inject]
        public void Construct(KingdomDataRepository dataRepository, OfflineTimeService offlineTimeService) {
            this.dataRepository = dataRepository;
            this.offlineTimeService = offlineTimeService;
        }

        void OnEnable() {
            calculateOfflineResources();
        }

        /// <summary>
        /// Remembers whether the last callback reported a pause, so that only a real
        /// pause-then-resume triggers a recalculation.
        /// </summary>
        bool paused;

        void OnApplicationPause(bool pause)
        {
            // Only a resume after a pause: the start's OnApplicationPause(false) follows OnEnable.
            if(!pause && paused)
            {
                calculateOfflineResources();
            }
            paused = pause;
        }

        void calculateOfflineResources() {
            var fromDate = dataRepository.Data.DateSinceLastSave;
            var toDate = TimeSyncService.Instance.Now;

            dataRepository.Data.GetRegionDatas().ToList().ForEach(rd => {
                // Towns that are not built are skipped and earn nothing for the offline span.
                rd.GetTownDatas().Where(td => td.TownBuildData.Built).ToList().ForEach(td => { 
                        offlineTimeService.AddEarnings(td, fromDate, toDate, true);
                });
            });
        }
    }
}
