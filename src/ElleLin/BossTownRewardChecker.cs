/*
 * Keeps each boss town's RewardsToClaim count up to date. At Start it walks every town of every
 * region, skips towns whose template has no boss type, and computes the count for the rest. It
 * then recomputes the count when the town's level changes, through a town observer, or when the
 * boss town raises a RewardClaimed change. Two dictionaries keep the observer closure for each
 * town, so OnDestroy can remove the same delegates. They also map each boss town back to its town
 * for the PropertyChanged handler, which only receives the sender.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownRewardChecker : MonoBehaviour
    {

        private TownTemplateRepository _townTemplates;
        private KingdomData _kingdomData;
        private BossTownDataRepository _bossTownDataRepository;
        private Teldator.Config.ConfigService _configService;

        /// <summary>
        /// removeObserver needs the same delegate instance that was added, so each closure is kept
        /// here under its town.
        /// </summary>
        private Dictionary<TownData, System.Action> _callbacks = new Dictionary<TownData,System.Action>();
        /// <summary>
        /// The PropertyChanged handler gets only the sender, so this map supplies the matching
        /// town.
        /// </summary>
        private Dictionary<BossTownData, TownData> _bossTownToTown = new Dictionary<BossTownData,TownData>();

        [Inject]
        private void Construct(TownTemplateRepository townTemplates, KingdomDataRepository kingdomDataRepository, BossTownDataRepository bossTownDataRepository, Teldator.Config.ConfigService configService)
        {
            _townTemplates = townTemplates;
            _kingdomData = kingdomDataRepository.Data;
            _bossTownDataRepository = bossTownDataRepository;
            _configService = configService;
        }


        protected virtual void Start()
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
            var template = _townTemplates.GetTemplateOfLocation(town.LocationID);
            if(template.BossTownType == BossTownType.None)
            {
                return;
            }

            var bossTown = _bossTownDataRepository.Data.GetBossTownData(template.BossTownType);
            // The count is computed once up front, so it is correct before any level or claim
            // event arrives.
            checkRewards(bossTown, town);

            System.Action action = ()=>checkRewards(bossTown, town);
            town.addObserver(TownData.ObservableOptions.TownLevel, action);

            bossTown.PropertyChanged += onBossTownDataChange;
            // Add throws if a second town maps to the same BossTownData, so each boss town type
            // can belong to one town only.
            _bossTownToTown.Add(bossTown, town);
            _callbacks.Add(town ,action);
        }

        protected virtual void OnDestroy()
        {
            foreach(var town in _callbacks.Keys)
            {
                town.removeObserver(TownData.ObservableOptions.TownLevel, _callbacks[town]);
            }

            foreach(var bossTown in _bossTownToTown.Keys)
            {
                bossTown.PropertyChanged -= onBossTownDataChange;
            }
        }

        private void onBossTownDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != BossTownData.ObservableOptions.RewardClaimed)
            {
                return;
            }

            // The sender is the BossTownData that raised the event, and it is cast to find its
            // town.
            checkRewards((BossTownData)obj, _bossTownToTown[(BossTownData)obj]);
        }

        private void checkRewards(BossTownData bossTownData, TownData town)
        {
            int amountToClaim = 0;
            var rewardConfigs = _configService.BossTownRewards(bossTownData.BossTownType);
            foreach (var lvl in rewardConfigs.Keys)
            {
                // Example: with reward levels 5, 10 and 15, town level 12 and level 5 already
                // claimed, only 10 counts, so the count is 1.
                if (lvl <= town.Level && !bossTownData.RewardClaimedOfLevel.Contains(lvl))
                {
                    amountToClaim++;
                }
            }
            // The count is overwritten each time rather than adjusted, so repeated calls are
            // harmless.
            bossTownData.RewardsToClaim = amountToClaim;
        }

    }
}
