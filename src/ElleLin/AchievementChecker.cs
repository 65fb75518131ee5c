/*
 * Keeps game achievements in step with live game statistics. On start, and again whenever online
 * achievements finish loading, it checks every tracked statistic; after that it rechecks single
 * statistics when messaging events, kingdom observers or boss town property changes report them.
 * Each check reads the stored progress from the achievement service and reports the current value
 * locally only when it is higher. It then tries to push that value to up to three online tiers as
 * a percentage. Injection must run before Start, since Start uses the injected services, and
 * OnDestroy removes the listeners Start added.
 */
using System;
using System.ComponentModel;
using CalraNex;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace ElleLin
{
    // this class checks online and when the game is reaching a certain level
    // and submits the reached values to the achievements
	public class AchievementChecker : MonoBehaviour
	{
        [SerializeField]
        private OnlineAchievements onlineAchievements;
		// initialized via injection
        private IAchievementService _achievementService;
		private KingdomData _kingdomData;
        private RegionTownsService _townsService;
        private ProducerLevelService _producerLevelService;
        private MessagingService _messager;
        private BossTownDataRepository _bossTownDataRepository;
        private Teldator.Config.ConfigService configService;
        // need this here to only check achievements if user is signed in (for online achievements)
        private SocialUser _socialUser;
        
		[Inject]
        private void Construct(
            IAchievementService achievementService, 
            KingdomDataRepository repository,
            RegionTownsService townsService, 
            ProducerLevelService producerLevelService,
            MessagingService messager,
            BossTownDataRepository bossTownDataRepository,
            Teldator.Config.ConfigService configService,
            SocialUser socialUser)
		{
            _achievementService = achievementService;
            // Keeps the data object the repository holds at injection time, so later checks and
            // observer registrations all use this same instance.
            _kingdomData = repository.Data;
            _townsService = townsService;
            _producerLevelService = producerLevelService;
            _messager = messager;
            _bossTownDataRepository = bossTownDataRepository;
            this.configService = configService;
            _socialUser = socialUser;
		}
        
        private void Start()
        {
            // Subscribing before the first check means a load that finishes later triggers a
            // second full pass, giving values checked before online achievements were ready
            // another chance to reach them.
            onlineAchievements.OnLoaded += onAchievementsLoaded;
            initAchievements();
            initObservers();
        }

        private void OnDestroy()
        {
            onlineAchievements.OnLoaded -= onAchievementsLoaded;
            removeObservers();
        }

        private void onAchievementsLoaded(AchievementService achievementService, IAchievement[] achievements)
        {
            initAchievements();
        }

        private void initAchievements()
        {
            // Runs every statistic check once without waiting for an event, so progress that
            // already exists at startup is reported too.
            checkProgressBuildBuildings();
            checkProgressTapButtonTaps();
            checkProgressBuildTowns();
            checkProgressTownLevel();
            checkProgressProducerOutputLevel();
            checkProgressActionEvents();
            checkProgressWorkersSpent();
            checkProgressEarnedMoney();
            checkProgressKingdomLevel();
            // Each boss town in the repository gets its own check; boss types without a case in
            // checkBossTownAchievements report nothing.
            foreach (var bossTownData in _bossTownDataRepository.Data.Data)
                checkBossTownAchievements(bossTownData);
        }

        private void initObservers()
        {
            // ProducerOutputLevelChange drives two checks: buildings built here, and producer
            // output level at the later registration. Both handlers run for the same event.
            _messager.AddListener<ProducerData>(ProducerEvents.ProducerOutputLevelChange.ToString(), checkProgressBuildBuildings);
            _messager.AddListener<ProducerData>(ProducerEvents.ProducerTapped.ToString(), checkProgressTapButtonTaps);
            _messager.AddListener<TownData>(TownEvents.TownFinishedBuilding.ToString(), checkProgressBuildTowns);
            _messager.AddListener<TownData>(TownEvents.TownLevelChanged.ToString(), checkProgressTownLevel);
            _messager.AddListener<ProducerData>(ProducerEvents.ProducerOutputLevelChange.ToString(), checkProgressProducerOutputLevel);
            // Kingdom values use the data object's own observer mechanism rather than the
            // messaging service, with parameterless handlers.
            _kingdomData.addObserver(KingdomData.ObservableOptions.ActionEventsPlayed, checkProgressActionEvents);
            _messager.AddListener<TownData>(TownEvents.CurrencySpent.ToString(), checkProgressWorkersSpent);
            _messager.AddListener<TownData>(TownEvents.CurrencyEarned.ToString(), checkProgressEarnedMoney);
            _kingdomData.addObserver(KingdomData.ObservableOptions.Level, checkProgressKingdomLevel);
            // Only boss towns present in the repository at this point are subscribed;
            // removeObservers walks the same collection to unsubscribe them.
            foreach (var bossTownData in _bossTownDataRepository.Data.Data)
                bossTownData.PropertyChanged += onBossTownDataChange;
        }

        private void removeObservers()
        {
            // Each removal mirrors a registration in initObservers with the same key and handler,
            // so the listener does not outlive this component.
            _messager.RemoveListener<ProducerData>(ProducerEvents.ProducerOutputLevelChange.ToString(), checkProgressBuildBuildings);
            _messager.RemoveListener<ProducerData>(ProducerEvents.ProducerTapped.ToString(), checkProgressTapButtonTaps);
            _messager.RemoveListener<TownData>(TownEvents.TownFinishedBuilding.ToString(), checkProgressBuildTowns);
            _messager.RemoveListener<TownData>(TownEvents.TownLevelChanged.ToString(), checkProgressTownLevel);
            _messager.RemoveListener<ProducerData>(ProducerEvents.ProducerOutputLevelChange.ToString(), checkProgressProducerOutputLevel);
            _kingdomData.removeObserver(KingdomData.ObservableOptions.ActionEventsPlayed, checkProgressActionEvents);
            _messager.RemoveListener<TownData>(TownEvents.CurrencySpent.ToString(), checkProgressWorkersSpent);
            _messager.RemoveListener<TownData>(TownEvents.CurrencyEarned.ToString(), checkProgressEarnedMoney);
            _kingdomData.removeObserver(KingdomData.ObservableOptions.Level, checkProgressKingdomLevel);
            foreach (var bossTownData in _bossTownDataRepository.Data.Data)
                bossTownData.PropertyChanged -= onBossTownDataChange;
        }

        /// <summary>
        /// Shared path of every check. getCurrentValue is evaluated only after the stored progress
        /// is known to be non-negative.
        /// </summary>
        private void checkAchievementProgress(string id, Func<double> getCurrentValue)
        {
            var reportedProgress = _achievementService.ProgressOf(id);
            // A negative stored progress ends the check, with neither a local nor an online
            // report.
            if(reportedProgress < 0)
                return;
            var realProgress = getCurrentValue();
            // Local progress only moves up. For example, stored 12 and current 10 reports nothing,
            // while stored 12 and current 15 reports 15 with an empty completion callback.
            if (shouldReportProgress(reportedProgress, realProgress))
                _achievementService.Report(id, realProgress, b => { });
            // Online reporting runs even when the local report was skipped, so online tiers that
            // lag behind the stored value can still catch up.
            reportOnline(id, realProgress);
        }

        private void reportOnline(string id, double newProgress)
        {
            Debug.LogError($"ACHIEVEMENTS - Try Reporting Online Progress ({newProgress}) for Achievement with iD {id} | Social User signed: {_socialUser.SignedIn} | onlineAchievements.Initialized {onlineAchievements.Initialized}");
            // dont override online achievements when logged out
            if (!_socialUser.SignedIn || !onlineAchievements.Initialized )
            {
                return;
            }
            // Each offline id has three tier entries named id_1 to id_3, each with its own config
            // Max and its own online id.
            for (int i = 1; i <= 3; i++)
            {
                string offlineID = $"{id}_{i}";
                string onlineID = onlineAchievements.GetOnlineID(offlineID);

                var config = configService.Config.Achievements[offlineID];
                float floatOldProgress = (float) onlineAchievements.GetAchievementProgress(onlineID);
                // A negative online progress skips only that tier; the remaining tiers are still
                // handled.
                if(floatOldProgress < 0)
                    continue;
                // Progress becomes a percentage of the tier's Max, capped at 100. With Max 50, a
                // value of 30 gives 0.6 and then 60, while a value of 80 gives 1.6, clamped to 1,
                // and then 100.
                float floatNewProgress = (float) (newProgress / config.Max);
                floatNewProgress = Mathf.Clamp01(floatNewProgress) * 100f;
                Debug.LogError($"ACHIEVEMENTS - Start Reporting online achievement {offlineID}/{onlineID} | floatOldProgress {floatOldProgress} | floatNewProgress {floatNewProgress} | config.Max {config.Max}");
                // Both percentages are truncated to whole numbers before comparing, so an old 40.7
                // counts as 40. A new value must beat it by at least one whole point, and a tier
                // already at 100 is not submitted again.
                int intOldProgress = (int) floatOldProgress;
                int intNewProgress = (int) floatNewProgress;
                if(intNewProgress <= intOldProgress)
                    continue;
                // Submit receives both the old and the new whole percentages, for example 40 and
                // 60 in the case above.
                onlineAchievements.Submit(onlineID, intOldProgress, intNewProgress);
            }
        }
        
        /// <summary>
        /// The comparison is strictly greater, so an equal value is not reported again.
        /// </summary>
        private bool shouldReportProgress(double reportedProgress, double realProgress)
        {
            return realProgress > reportedProgress;
        }
        

        private void checkProgressBuildBuildings()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_BUILD_BUILDINGS, () => _producerLevelService.ProducersBuilt);
        }
        /// <summary>
        /// The overloads taking ProducerData or TownData only adapt the handler to the messaging
        /// signature; they ignore the argument and recheck the global total.
        /// </summary>
        private void checkProgressBuildBuildings(ProducerData producer)
        {
            checkProgressBuildBuildings();
        }

        
        private void checkProgressTapButtonTaps()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_TAPS_ON_TAP_BUTTON, () => _kingdomData.TapButtonTapped);
        }
        private void checkProgressTapButtonTaps(ProducerData producer)
        {
            checkProgressTapButtonTaps();
        }

        
        private void checkProgressBuildTowns()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_BUILD_TOWNS, () => _townsService.CurrentNumberOfBuiltTowns);
        }

        private void checkProgressBuildTowns(TownData town)
        {
            checkProgressBuildTowns();
        }

        
        private void checkProgressTownLevel()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_LEVEL_OF_TOWN, () => _townsService.CurrentMaxLevelOfTowns);
        }
       
        /// <summary>
        /// Unlike the parameterless version, this uses the changed town's own level rather than the
        /// maximum over all towns. A level below the stored one is dropped by the increase-only
        /// comparisons, both locally and online.
        /// </summary>
        private void checkProgressTownLevel(TownData town)
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_LEVEL_OF_TOWN, () => town.Level);
        }

        
        private void checkProgressProducerOutputLevel()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_PRODUCER_OUTPUT_LEVEL, () => _producerLevelService.CurrentMaxProducerOutputLevel);
        }
        /// <summary>
        /// Uses the changed producer's own output level; as with town level, a value below the
        /// stored one reports nothing.
        /// </summary>
        private void checkProgressProducerOutputLevel(ProducerData producer)
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_PRODUCER_OUTPUT_LEVEL, () => producer.OutputLevel);
        }

        
        private void checkProgressActionEvents()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_ACTION_EVENTS, () => _kingdomData.ActionEventsPlayed);
        }

        
        private void checkProgressWorkersSpent()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_WORKERS_SPENT, () => _townsService.TotalWorkersSpent);
        }
        private void checkProgressWorkersSpent(TownData town)
        {
            checkProgressWorkersSpent();
        }

        
        private void checkProgressEarnedMoney()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_EARNED_MONEY, () => _townsService.TotalMoneyEarned);
        }
        private void checkProgressEarnedMoney(TownData town)
        {
            checkProgressEarnedMoney();
        }

        
        private void checkProgressKingdomLevel()
        {
            checkAchievementProgress(Achievements.ACHIEVEMENT_KINGDOM_LEVEL, () => _kingdomData.Level);
        }


        /// <summary>
        /// Boss town changes arrive through PropertyChanged. Only changes to HighestLevelReached
        /// trigger a check, and the sender is cast to BossTownData.
        /// </summary>
        private void onBossTownDataChange(object obj, PropertyChangedEventArgs args)
        {
            if(args.PropertyName != BossTownData.ObservableOptions.HighestLevelReached)
                return;
            var bossTownData = (BossTownData)obj;
            checkBossTownAchievements(bossTownData);
        }
        
        private void checkBossTownAchievements(BossTownData data)
        {
            // Only the two listed boss types map to an achievement id; any other type falls
            // through without a check.
            switch (data.BossTownType)
            {
                case BossTownType.GrasSettingBoss:
                    checkProgressBossTownLevel(Achievements.ACHIEVEMENT_GRAS_BOSS_LEVEL, data);
                    break;
                case BossTownType.TropicsSettingBoss:
                    checkProgressBossTownLevel(Achievements.ACHIEVEMENT_TROPICS_BOSS_LEVEL, data);
                    break;
            }
        }
        
        // ReSharper disable once IdentifierTypo
        private void checkProgressBossTownLevel(string iD, BossTownData data)
        {
            // The lambda reads HighestLevelReached when the check runs, not when the lambda is
            // built.
            checkAchievementProgress(iD, () => data.HighestLevelReached);
        }
    }
}
