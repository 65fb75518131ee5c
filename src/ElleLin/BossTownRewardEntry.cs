/*
 * Base for boss-town reward entries that keeps the inherited Claimed and Claimable flags in step
 * with a BossTownData. A subclass supplies the construction data and the claimed check. This class
 * recomputes both flags on Start, whenever LevelToReach is set, and when the boss town's level,
 * reward-claimed or next-setting-unlocked property changes. Claimable is derived from Claimed, so
 * checkClaimed runs first each time.
 */
using System;
using System.ComponentModel;

namespace ElleLin
{
    public abstract class BossTownRewardEntry : RewardEntry
    {
        /// <summary>
        /// fired when level to reach changed
        /// </summary>
        public event Action OnLevelToReachChange;

        public class ConstructionData
        {
            public ConstructionData(BossTownData bossTownData, int levelToReach)
            {
                BossTownData = bossTownData;
                LevelToReach = levelToReach;
            }

            public BossTownData BossTownData { get; private set; }

            public int LevelToReach { get; private set; }
        }

        private int _levelToReach;

        /// <summary>
        /// Setting the value, even to the same number, recomputes both flags before
        /// OnLevelToReachChange fires, so listeners read up-to-date state.
        /// </summary>
        public int LevelToReach
        {
            get
            {
                return _levelToReach;
            }
            set
            {
                _levelToReach = value;

                checkClaimed();
                checkClaimable();

                if (OnLevelToReachChange != null)
                {
                    OnLevelToReachChange();
                }
            }
        }

        public BossTownData BossTownData
        {
            get
            {
                return BossTownRewardConstructionData.BossTownData;
            }
        }

        /// <summary>
        /// Has to Contain the BossTownRewardConstructionData when used
        /// </summary>
        protected abstract ConstructionData BossTownRewardConstructionData { get; }

        /// <summary>
        /// Subscribes first and then computes the initial flags, so they are set even if no
        /// property change ever arrives.
        /// </summary>
        protected virtual void Start()
        {
            BossTownRewardConstructionData.BossTownData.PropertyChanged += onBossTownDataChange;

            checkClaimed();
            checkClaimable();
        }

        protected virtual void OnDestroy()
        {
            BossTownRewardConstructionData.BossTownData.PropertyChanged -= onBossTownDataChange;
        }

        private void onBossTownDataChange(object obj, PropertyChangedEventArgs args)
        {
            // Changes to any other property leave both flags untouched.
            switch (args.PropertyName)
            {
                case BossTownData.ObservableOptions.CurrentBossTownLevel:
                case BossTownData.ObservableOptions.RewardClaimed:
                case BossTownData.ObservableOptions.NextSettingUnlocked:
                    checkClaimed();
                    checkClaimable();
                    break;
            }
        }

        /// <summary>
        /// Example: with CurrentBossTownLevel 7, LevelToReach 5 and Claimed false the result is
        /// true; with level 4, or with Claimed true, it is false.
        /// </summary>
        protected virtual void checkClaimable()
        {
            Claimable = !Claimed && BossTownRewardConstructionData.BossTownData.CurrentBossTownLevel >= LevelToReach;
        }

        protected abstract void checkClaimed();
    }
}
