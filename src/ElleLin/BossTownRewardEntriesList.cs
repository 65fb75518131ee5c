/*
 * Builds the list of reward entries shown in a boss town's rewards popup. createEntries walks the
 * configured reward levels, places the single unlock-region entry just before the first level at
 * or above the unlock level, and adds a default entry for each level. After that come default
 * entries for infinite rewards already passed, then one live infinite entry, followed by a refresh
 * through updateEntries. Half a second after Start, and after each orientation change, the scroll
 * view moves so the first claimable entry lines up with the view. When the infinite entry is
 * claimed, a default entry for the claimed level is added before the claim and the list refreshes
 * after it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{

    public class BossTownRewardEntriesList : RewardEntriesList
    {

        private PrefabFactory _prefabFactory;
        private Teldator.Config.ConfigService _configService;
        private OrientationStateChecker _orientationStateChecker;

        [SerializeField]
        private BossTownRewardsPopup _popup;

        [SerializeField]
        private BossTownDefaultRewardEntry _defaultRewardEntryPrefab;

        [SerializeField]
        private BossTownUnlockRegionRewardEntry _unlockRegionRewardEntryPrefab;

        [SerializeField]
        private BossTownInfiniteRewardEntry _infiniteRewardEntryPrefab;

        /// <summary>
        /// These flags make sure the unlock-region entry and the infinite entry are each created
        /// only once, however often their creators are called.
        /// </summary>
        private bool _unlockEntryCreated;
        private bool _infiniteRewardEntryCreated;

        private List<RewardEntry> _entries = new List<RewardEntry>();
        public override List<RewardEntry> Entries
        {
            get
            {
                return _entries;
            }
        }

        [SerializeField]
        private ScrollRect _scrollRect;

        [Inject]
        private void Construct(PrefabFactory prefabFactory, Teldator.Config.ConfigService configService, OrientationStateChecker orientationStateChecker)
        {
            _prefabFactory = prefabFactory;
            _configService = configService;
            _orientationStateChecker = orientationStateChecker;
        }

        protected virtual void Start()
        {
            createEntries();
            scroll();
            _orientationStateChecker.OnDeviceOrientationChange += scroll;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _orientationStateChecker.OnDeviceOrientationChange -= scroll;
        }

        private void scroll()
        {
            StartCoroutine(doScrolling());
        }

        private IEnumerator doScrolling()
        {
            yield return new WaitForSeconds(0.5f);
            int index = 0;
            // FirstOrDefault returns null when nothing is claimable, and the Unity object check
            // then treats that as false.
            var atLeastOneClaimable = Entries.FirstOrDefault(e => e.Claimable);
            if (atLeastOneClaimable)
            {
                // Example: for entries [claimed, claimed, claimable, …] the index ends at 2; with
                // no claimable entry it stays 0.
                foreach(var entry in Entries)
                {
                    if (entry.Claimable)
                    {
                        break;
                    }
                    index++;
                }
            }

            // Entries is never empty here, because createEntries always adds the infinite entry.
            Vector2 contentPos =((RectTransform)_scrollRect.transform).InverseTransformPoint(_scrollRect.content.position);
            // Only the entry's y is used, so scrolling is vertical and the content's x is kept.
            var targetPos = new Vector2(0, ((RectTransform)_scrollRect.transform).InverseTransformPoint(Entries[index].transform.position).y);

            // Both points are in the scroll rect's local space; for example, content at (0, 0) and
            // an entry at y −300 gives anchoredPosition (0, 300).
            _scrollRect.content.anchoredPosition = contentPos - targetPos;

        }

        private void createEntries()
        {
            // Entries are added in the order the config's keys are enumerated, and the unlock
            // entry's position depends on that order.
            var rewardConfigs = _configService.BossTownRewards(_popup.BossTownData.BossTownType);
            foreach (var lvl in rewardConfigs.Keys)
            {
                checkCreateUnlockRegionEntry(lvl);
                createDefaultEntry(lvl, rewardConfigs[lvl]);
            }
            // This call has no level filter, so it adds the unlock entry at the end when every
            // reward level was below the unlock level.
            checkCreateUnlockRegionEntry();
            checkCreateInfiniteRewardEntry();
            updateEntries();
        }


        private void createDefaultEntry(int level, Teldator.Config.RewardConfig config)
        {
            BossTownDefaultRewardEntry.ConstructionData constructionData = new BossTownDefaultRewardEntry.ConstructionData(config, _popup.BossTownData, level);
            var entry = _prefabFactory.Create<BossTownDefaultRewardEntry, BossTownDefaultRewardEntry.ConstructionData>(_defaultRewardEntryPrefab, constructionData);
            _entries.Add(entry);
        }

        /// <summary>
        /// The default of −1 means no level filter. Example: with unlock level 10 and keys 5, 10,
        /// 15, the call for 5 returns and the call for 10 inserts the unlock entry before the
        /// level-10 entry.
        /// </summary>
        private void checkCreateUnlockRegionEntry(int currentRewardLevel =  -1)
        {
            if (_unlockEntryCreated)
            {
                return;
            }

            var unlockLevel = _configService.BossTownUnlockRegionLevel(_popup.BossTownData.BossTownType);
            // A negative unlock level from config means this boss town has no unlock-region entry.
            if(unlockLevel < 0 )
            {
                return;
            }

            if(currentRewardLevel >= 0 && currentRewardLevel < unlockLevel){
                return;
            }

            _unlockEntryCreated = true;
            BossTownRewardEntry.ConstructionData constructionData = new BossTownRewardEntry.ConstructionData(_popup.BossTownData, unlockLevel );
            var entry = _prefabFactory.Create<BossTownUnlockRegionRewardEntry, BossTownRewardEntry.ConstructionData>(_unlockRegionRewardEntryPrefab, constructionData);
            _entries.Add(entry);
        }

        private void checkCreateInfiniteRewardEntry()
        {
            if(_infiniteRewardEntryCreated )
            {
                return;
            }

            var infiniteRewardMinLevel = _configService.BossTownInfiniteRewardMinLevel(_popup.BossTownData.BossTownType);
            var infiniteRewardLevelStep = _configService.BossTownInfiniteRewardLevelStep(_popup.BossTownData.BossTownType);
            var infiniteReward = _configService.BossTownInfiniteReward(_popup.BossTownData.BossTownType);
            var currentLevel = _popup.BossTownData.CurrentInfinitRewardLevelCondition;
            // The condition is raised to the minimum, so a boss town below the minimum gets no
            // past entries and a live entry at the minimum.
            if (currentLevel < infiniteRewardMinLevel)
            {
                currentLevel = infiniteRewardMinLevel;
            }

            // Example: with minimum 20, step 5 and condition 35, default entries are made at 20,
            // 25 and 30, and the live entry is made at 35.
            for (int i = infiniteRewardMinLevel; i < currentLevel; i += infiniteRewardLevelStep)
            {
                createDefaultEntry(i, infiniteReward);
            }

            _infiniteRewardEntryCreated = true;

            BossTownDefaultRewardEntry.ConstructionData constructionData = new BossTownDefaultRewardEntry.ConstructionData(infiniteReward, _popup.BossTownData, currentLevel);
            var entry = _prefabFactory.Create<BossTownInfiniteRewardEntry, BossTownDefaultRewardEntry.ConstructionData>(_infiniteRewardEntryPrefab, constructionData);
            // This runs before the claim, so it reads the condition as it stands before the claim
            // and keeps a fixed default entry for the level being claimed.
            entry.OnBeforeClaim += () => createDefaultEntry(entry.BossTownData.CurrentInfinitRewardLevelCondition, entry.RewardConfig);
            // After the claim, updateEntries refreshes the list to include the new default entry
            // and the moved infinite entry.
            entry.OnClaim += updateEntries;
            _entries.Add(entry);
           

        }

    }

}
