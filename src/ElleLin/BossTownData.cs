using System;
using System.Collections.Generic;
using System.ComponentModel;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Saved state of one boss town: its session timer, the level reached, the rewards claimed and
    /// whether it unlocked the next setting. The fsObject name is the stored version tag.
    /// </summary>
    [fsObject("BossTownData_v1")]
    public class BossTownData : INotifyPropertyChanged
    {
        /// <summary>
        /// Property names sent with PropertyChanged; constants, so subscribers can switch on them.
        /// </summary>
        public class ObservableOptions
        {
            public const string Active = "Active";
            public const string ReadyForReset = "ReadyForReset";
            public const string TimeOfReset = "TimeOfReset";
            public const string TimeForNextSessionInSeconds = "TimeForNextSessionInSeconds";
            public const string CurrentBossTownLevel = "CurrentBossTownLevel";
            public const string HighestLevelReached = "HighestLevelReached";
            public const string RewardClaimed = "RewardClaimed";
            public const string RewardsToClaim = "RewardsToClaim";
            public const string NextSettingUnlocked = "NextSettingUnlocked";
            public const string RegionUnlockAnimationPlayed = "RegionUnlockAnimationPlayed";
        }

        private bool _active;
        private bool _readyForReset;
        private DateTime _timeOfReset;
        private double _timeForNextSessionInSeconds;
        private int _currentBossTownLevel;
        private int _highestLevelReached;
        private int _rewardsToClaim;
        private bool _nextSettingUnlocked;
        private bool _regionUnlockAnimationPlayed;

        public event PropertyChangedEventHandler PropertyChanged;

        // Parameterless constructor for deserialization.
        private BossTownData()
        {
            RewardClaimedOfLevel = new List<int>();
        }

        /// <summary>
        /// A new boss town is inactive; its first session lasts timeForNextSessionInSeconds and its
        /// repeating reward starts at infiniteRewardMinLevel.
        /// </summary>
        public BossTownData(BossTownType bossTownType, double timeForNextSessionInSeconds, int infiniteRewardMinLevel)
        {
            BossTownType = bossTownType;
            RewardClaimedOfLevel = new List<int>();
            _timeForNextSessionInSeconds = timeForNextSessionInSeconds;
            _timeOfReset = TimeSyncService.Instance.Now;
            CurrentInfinitRewardLevelCondition = infiniteRewardMinLevel;
        }

        [SerializeField]
        public BossTownType BossTownType { get; private set; }

        /// <summary>
        /// True while a session runs, that is while the timer counts down to TimeOfReset.
        /// </summary>
        [SerializeField]
        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value) return;
                _active = value;
                notifyPropertyChanged(ObservableOptions.Active);
            }
        }

        [SerializeField]
        public bool ReadyForReset
        {
            get { return _readyForReset; }
            set
            {
                if (_readyForReset == value) return;
                _readyForReset = value;
                notifyPropertyChanged(ObservableOptions.ReadyForReset);
            }
        }

        /// <summary>
        /// Synced time at which the running session ends.
        /// </summary>
        [SerializeField]
        public DateTime TimeOfReset
        {
            get { return _timeOfReset; }
            set
            {
                if (_timeOfReset == value) return;
                _timeOfReset = value;
                notifyPropertyChanged(ObservableOptions.TimeOfReset);
            }
        }

        /// <summary>
        /// Length of the next session; time bought while no session runs is added here.
        /// </summary>
        [SerializeField]
        public double TimeForNextSessionInSeconds
        {
            get { return _timeForNextSessionInSeconds; }
            set
            {
                if (_timeForNextSessionInSeconds == value) return;
                _timeForNextSessionInSeconds = value;
                notifyPropertyChanged(ObservableOptions.TimeForNextSessionInSeconds);
            }
        }

        /// <summary>
        /// The level of the boss town's town, 0 before it is built.
        /// </summary>
        [SerializeField]
        public int CurrentBossTownLevel
        {
            get { return _currentBossTownLevel; }
            set
            {
                if (_currentBossTownLevel == value) return;
                _currentBossTownLevel = value;
                notifyPropertyChanged(ObservableOptions.CurrentBossTownLevel);
            }
        }

        /// <summary>
        /// The highest level reached in any session; resets do not lower it.
        /// </summary>
        [SerializeField]
        public int HighestLevelReached
        {
            get { return _highestLevelReached; }
            set
            {
                if (_highestLevelReached == value) return;
                _highestLevelReached = value;
                notifyPropertyChanged(ObservableOptions.HighestLevelReached);
            }
        }

        /// <summary>
        /// Level the repeating reward can be claimed at next.
        /// </summary>
        [SerializeField]
        public int CurrentInfinitRewardLevelCondition { get; set; }

        [SerializeField]
        public List<int> RewardClaimedOfLevel { get; private set; }

        /// <summary>
        /// Not serialized; worked out again from the town level after loading.
        /// </summary>
        [fsIgnore]
        public int RewardsToClaim
        {
            get { return _rewardsToClaim; }
            set
            {
                if (_rewardsToClaim == value) return;
                _rewardsToClaim = value;
                notifyPropertyChanged(ObservableOptions.RewardsToClaim);
            }
        }

        [SerializeField]
        public bool NextSettingUnlocked
        {
            get { return _nextSettingUnlocked; }
            set
            {
                if (_nextSettingUnlocked == value) return;
                _nextSettingUnlocked = value;
                notifyPropertyChanged(ObservableOptions.NextSettingUnlocked);
            }
        }

        [SerializeField]
        public bool RegionUnlockAnimationPlayed
        {
            get { return _regionUnlockAnimationPlayed; }
            set
            {
                if (_regionUnlockAnimationPlayed == value) return;
                _regionUnlockAnimationPlayed = value;
                notifyPropertyChanged(ObservableOptions.RegionUnlockAnimationPlayed);
            }
        }

        public bool IsRewardOfLevelClaimed(int level)
        {
            return RewardClaimedOfLevel.Contains(level);
        }

        /// <summary>
        /// Marks the reward of the level as claimed and tells the subscribers.
        /// </summary>
        public void SetRewardOfLevelClaimed(int level)
        {
            if (!RewardClaimedOfLevel.Contains(level))
            {
                RewardClaimedOfLevel.Add(level);
            }
            notifyPropertyChanged(ObservableOptions.RewardClaimed);
        }

        /// <summary>
        /// Forgets every claimed reward, so the levels can be claimed again in the next session.
        /// </summary>
        public void ClearClaimedRewards()
        {
            RewardClaimedOfLevel.Clear();
            notifyPropertyChanged(ObservableOptions.RewardClaimed);
        }

        private void notifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
