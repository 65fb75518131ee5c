/*
 * Reward entry for one level threshold of a boss town. Construct stores the service and the
 * construction data and copies the level into LevelToReach, which is also the sorting position, so
 * entries sort by level. A claim calls BossTownService.ClaimBossTownReward with the level from the
 * construction data. The claimed state is read back from the boss town data for LevelToReach. The
 * nested ConstructionData adds a RewardConfig to the base data.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownDefaultRewardEntry : BossTownRewardEntry
    {

        protected BossTownService _bossTownService;

        protected ConstructionData _constructionData;
        /// <summary>
        /// The base class reads the construction data through this override, so it sees this
        /// subclass's instance.
        /// </summary>
        protected override BossTownRewardEntry.ConstructionData BossTownRewardConstructionData
        {
            get
            {
                return _constructionData;
            }
        }

        public Teldator.Config.RewardConfig RewardConfig
        {
            get
            {
                return _constructionData.RewardConfig;
            }
        }

        public override int SortingPosition
        {
            get
            {
                return LevelToReach;
            }
        }

        [Inject]
        private void Construct(BossTownService bossTownService, ConstructionData constructionData)
        {
            _bossTownService = bossTownService;
            _constructionData = constructionData;
            LevelToReach = constructionData.LevelToReach;
        }

        protected override void doClaim()
        {
            // The claim uses the level fixed at construction, whereas checkClaimed uses
            // LevelToReach, which subclasses may move.
            _bossTownService.ClaimBossTownReward(_constructionData.BossTownData, _constructionData.LevelToReach);
        }

        protected override void checkClaimed()
        {
            // The check uses LevelToReach, so after an infinite entry advances its level, the new
            // level is the one tested.
            Claimed = BossTownRewardConstructionData.BossTownData.IsRewardOfLevelClaimed(LevelToReach);
        }
        

        public class ConstructionData : BossTownRewardEntry.ConstructionData
        {
            public ConstructionData(Teldator.Config.RewardConfig rewardConfig, BossTownData bossTownData, int levelToReach) : base(bossTownData, levelToReach)
            {
                RewardConfig = rewardConfig;
            }
            public  Teldator.Config.RewardConfig RewardConfig { get; private set; }
        }
    }
}
