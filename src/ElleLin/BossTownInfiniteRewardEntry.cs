/*
 * Repeating reward entry that, after each claim, moves LevelToReach to the boss town's current
 * infinite-reward level condition.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class BossTownInfiniteRewardEntry : BossTownDefaultRewardEntry
    {

        protected override void doClaim()
        {
            _bossTownService.ClaimInfiniteBossTownReward(_constructionData.BossTownData, LevelToReach);
            // This is read after the claim call, so the entry takes whatever condition the data
            // holds once the claim is done.
            LevelToReach = _constructionData.BossTownData.CurrentInfinitRewardLevelCondition;
        }
    }
}
