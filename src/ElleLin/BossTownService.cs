using CalraNex;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Runs the boss towns: follows each boss town's town level, starts a session at its first
    /// level, resets the town when the session ends, hands out the level rewards, unlocks the next
    /// setting and adds bought time.
    /// </summary>
    public class BossTownService
    {
        private BossTownDataRepository _bossTownDataRepository;
        private KingdomData _kingdom;
        private TownTemplateRepository _townTemplateRepository;
        private ConfigService _configService;
        private TownService _townService;
        private ProducerService _producerService;
        private MessagingService _messager;
        private RewardService _rewardService;

        /// <summary>
        /// The boss town whose reward is being claimed; extra hours in that reward go to it.
        /// </summary>
        private BossTownData _bossTownOfClaim;

        public BossTownService() { }

        /// <summary>
        /// Method injection, because RewardService in turn needs this service.
        /// </summary>
        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository, KingdomDataRepository kingdomDataRepository,
            TownTemplateRepository townTemplateRepository, ConfigService configService, TownService townService,
            ProducerService producerService, MessagingService messager, RewardService rewardService)
        {
            _bossTownDataRepository = bossTownDataRepository;
            _kingdom = kingdomDataRepository.Data;
            _townTemplateRepository = townTemplateRepository;
            _configService = configService;
            _townService = townService;
            _producerService = producerService;
            _messager = messager;
            _rewardService = rewardService;

            // Towns levelled before this service existed are caught up here; later changes come
            // with the level message.
            foreach (TownData town in _kingdom.GetTownDatas())
            {
                onTownLevelChanged(town);
            }
            _messager.AddListener<TownData>(TownEvents.TownLevelChanged.ToString(), onTownLevelChanged);
        }

        /// <summary>
        /// Time goes to the running session, or to the next one while none runs.
        /// </summary>
        public void AddBossTownTime(BossTownData data, double seconds)
        {
            if (data.Active)
            {
                data.TimeOfReset = data.TimeOfReset.AddSeconds(seconds);
            }
            else
            {
                data.TimeForNextSessionInSeconds += seconds;
            }
        }

        /// <summary>
        /// Adds the time to the boss town whose reward is being claimed, else to the loaded town if
        /// it is a boss town; otherwise there is no boss town to add it to.
        /// </summary>
        public void AddBossTownTimeToCurrentTown(double seconds)
        {
            BossTownData data = _bossTownOfClaim;
            if (data == null)
            {
                data = getBossTownDataOf(_kingdom.LoadedScenesData.CurrentTown);
            }

            if (data == null)
            {
                DevDebug.LogWarning("No boss town to add {0} seconds to", seconds);
                return;
            }

            AddBossTownTime(data, seconds);
        }

        /// <summary>
        /// Grants the configured reward of a level the boss town has reached, once per session.
        /// </summary>
        public void ClaimBossTownReward(BossTownData data, int level)
        {
            if (data.CurrentBossTownLevel < level || data.IsRewardOfLevelClaimed(level))
            {
                return;
            }

            RewardConfig reward = _configService.BossTownReward(data.BossTownType, level);
            if (reward != null)
            {
                claim(data, reward);
            }
            data.SetRewardOfLevelClaimed(level);
        }

        /// <summary>
        /// Grants the repeating reward and moves its condition one step on, to the level it can be
        /// claimed at next.
        /// </summary>
        public void ClaimInfiniteBossTownReward(BossTownData data, int level)
        {
            if (data.CurrentBossTownLevel < level || data.IsRewardOfLevelClaimed(level))
            {
                return;
            }

            claim(data, _configService.BossTownInfiniteReward(data.BossTownType));
            data.CurrentInfinitRewardLevelCondition = level + _configService.BossTownInfiniteRewardLevelStep(data.BossTownType);
            data.SetRewardOfLevelClaimed(level);
        }

        /// <summary>
        /// Unlocks the next setting for good once the boss town has reached the level.
        /// </summary>
        public void UnlockNextSetting(BossTownData data, int levelToReach)
        {
            if (data.CurrentBossTownLevel < levelToReach)
            {
                return;
            }

            data.NextSettingUnlocked = true;
        }

        /// <summary>
        /// Ends the session of the town's boss town: the town and its producers go back to their
        /// starting state, claimed rewards are forgotten and the boss town waits, inactive, for its
        /// next first level. The unlocked next setting and the highest level stay.
        /// </summary>
        public void ResetBossTown(TownData town)
        {
            BossTownData data = getBossTownDataOf(town);
            if (data == null)
            {
                return;
            }

            foreach (ProducerData producer in town.GetProducerDatas())
            {
                _producerService.Reset(producer);
            }
            _townService.Reset(town);

            data.Active = false;
            data.ReadyForReset = false;
            data.CurrentInfinitRewardLevelCondition = _configService.BossTownInfiniteRewardMinLevel(data.BossTownType);
            data.ClearClaimedRewards();

            _messager.Broadcast(TownEvents.TownLevelChanged.ToString(), town);
        }

        private void claim(BossTownData data, RewardConfig reward)
        {
            _bossTownOfClaim = data;
            _rewardService.ClaimReward(reward);
            _bossTownOfClaim = null;
        }

        /// <summary>
        /// Keeps the boss town's level in step with its town's; the first level of an inactive boss
        /// town starts its session.
        /// </summary>
        private void onTownLevelChanged(TownData town)
        {
            BossTownData data = getBossTownDataOf(town);
            if (data == null)
            {
                return;
            }

            // An unbuilt town has level -1, which counts as 0 here.
            int level = town.Level < 0 ? 0 : town.Level;
            data.CurrentBossTownLevel = level;
            if (level > data.HighestLevelReached)
            {
                data.HighestLevelReached = level;
            }

            if (!data.Active && level > 0)
            {
                startSession(data);
            }
        }

        /// <summary>
        /// The reset time is set before the boss town turns active, so views that redraw on Active
        /// read the new time; the session after this one gets the configured length again.
        /// </summary>
        private void startSession(BossTownData data)
        {
            data.TimeOfReset = TimeSyncService.Instance.Now.AddSeconds(data.TimeForNextSessionInSeconds);
            data.ReadyForReset = false;
            data.Active = true;
            data.TimeForNextSessionInSeconds = _configService.BossTownTimer(data.BossTownType);
        }

        /// <summary>
        /// Null for a missing town or a town that is no boss town.
        /// </summary>
        private BossTownData getBossTownDataOf(TownData town)
        {
            if (town == null)
            {
                return null;
            }

            BossTownType type = _townTemplateRepository.GetTemplateOfLocation(town.LocationID).BossTownType;
            if (type == BossTownType.None)
            {
                return null;
            }

            return _bossTownDataRepository.Data.GetBossTownData(type);
        }
    }
}
