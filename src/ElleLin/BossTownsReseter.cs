/*
 * Marks active boss towns as ready for reset once their reset time has passed, checking every
 * frame. Start collects the BossTownData of every town whose template has a boss type. Update
 * compares each active boss town's TimeOfReset with TimeSyncService's Now and writes
 * ReadyForReset. The BossTownReseter components watch that property for changes and start the
 * actual reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownsReseter : MonoBehaviour
    {
        private BossTownDataRepository _bossTownDataRepository;
        private KingdomData _kingdomData;
        private TownTemplateRepository _townTemplateRepository;

        private List<BossTownData> _bossTowns = new List<BossTownData>();

        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository, KingdomDataRepository kingdomDataRepository, TownTemplateRepository townTemplateRepository)
        {
            _bossTownDataRepository = bossTownDataRepository;
            _kingdomData = kingdomDataRepository.Data;
            _townTemplateRepository = townTemplateRepository;
        }

        protected virtual void Start()
        {
            init();
        }

        protected virtual void Update()
        {
            foreach (var bossTown in _bossTowns)
            {
                checkReset(bossTown);
            }
        }

        private void init()
        {
            foreach (var region in _kingdomData.GetRegionDatas())
            {
                foreach (var town in region.GetTownDatas())
                {
                    initTown(town);
                }
            }
        }

        private void initTown(TownData town)
        {
            var template = _townTemplateRepository.GetTemplateOfLocation(town.LocationID);
            if (template.BossTownType == BossTownType.None)
            {
                return;
            }

            var bossTown = _bossTownDataRepository.Data.GetBossTownData(template.BossTownType);
            // A boss town shared by two towns is added twice and checked twice each frame.
            _bossTowns.Add(bossTown);
        }

        private void checkReset(BossTownData bossTown)
        {
            // Inactive boss towns are skipped, so their ReadyForReset keeps whatever value it last
            // had.
            if (!bossTown.Active)
            {
                return;
            }

            var timeLeft = bossTown.TimeOfReset - TimeSyncService.Instance.Now;
            // Example: a reset time 5 s in the past gives −5 s, so the flag is true; exactly zero
            // also counts as ready.
            bossTown.ReadyForReset = timeLeft.TotalSeconds <= 0;
        }
    }
}
