/*
 * Reward entry whose claim unlocks the boss town's next setting through BossTownService. It counts
 * as claimed once the data reports NextSettingUnlocked, and it sorts by its level to reach.
 */
using Zenject;

namespace ElleLin
{
    public class BossTownUnlockRegionRewardEntry : BossTownRewardEntry
    {
        private ConstructionData _constructionData;
        private BossTownService _bossTownService;

        public override int SortingPosition
        {
            get
            {
                return LevelToReach;
            }
        }

        protected override ConstructionData BossTownRewardConstructionData
        {
            get
            {
                return _constructionData;
            }
        }

        [Inject]
        private void Construct(BossTownService bossTownService, ConstructionData constructionData)
        {
            _bossTownService = bossTownService;
            // The construction data must be stored before LevelToReach is assigned, because the
            // setter runs checkClaimed and checkClaimable, which both read it.
            _constructionData = constructionData;
            LevelToReach = constructionData.LevelToReach;
        }

        protected override void doClaim()
        {
            _bossTownService.UnlockNextSetting(_constructionData.BossTownData, LevelToReach);
        }

        protected override void checkClaimed()
        {
            Claimed = BossTownRewardConstructionData.BossTownData.NextSettingUnlocked;
        }
    }
}
