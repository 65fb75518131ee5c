/*
 * Exposes game configuration values through one getter per setting, reading them from a Config
 * object that the ConfigRepository on the same GameObject loads on first access and this component
 * then keeps. Most producer and town settings come in two overloads. One takes region, town and
 * producer names as strings and indexes Config.Kingdom directly. The other takes ProducerData or
 * TownData and derives those keys from the object's parent chain. Level-dependent values come from
 * calling Evaluate on the configured entry, and some results are rounded down with Math.Floor.
 * Lookups go through dictionaries, so an unknown key throws unless a method checks for it first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElleLin;


namespace Teldator.Config
{
    /// <summary>
    /// Unity adds a ConfigRepository when this component is added, which gives the Repository
    /// getter a component to find.
    /// </summary>
    [RequireComponent(typeof(ConfigRepository))]
    public class ConfigService : MonoBehaviour
    {
        /// <summary>
        /// Filled by the Repository getter on first use. A null result from GetComponent is looked
        /// up again on the next access.
        /// </summary>
        private ConfigRepository repository;
        /// <summary>
        /// Stays null until the Config getter first runs. This class never assigns it anywhere
        /// else, so once a Config is stored it is not reloaded.
        /// </summary>
        private Config config;
        public ConfigRepository Repository
        {
            get
            {
                if (repository == null)
                {
                    repository = GetComponent<ConfigRepository>();
                }

                return repository;
            }
        }
        public Config Config
        {
            get
            {
                // If Load returns null, this check keeps failing and every later read of Config
                // calls Load again. Any exception Load throws surfaces in whichever getter touched
                // Config first.
                if (config == null)
                {
                    config = Repository.Load();
                }

                return config;
            }
        }


        /// <summary>
        /// Resolves the producer's entry in Config.Kingdom using the same three string keys the
        /// string overloads take. Those keys have to match the dictionary's keys exactly, or the
        /// lookup throws KeyNotFoundException.
        /// </summary>
        private ProducerConfig producerConfig(ProducerData producer)
        {
            // The region key comes from the producer's grandparent and the town key from its
            // parent. For example, a producer whose town has LocationID "T1" in a region with
            // RegionID 2 resolves to Kingdom["2"]["T1"][producer type name].
            string region = producer.DataParent.DataParent.RegionID.ToString();
            string town = producer.DataParent.LocationID;
            // The numeric type id is cast to ProducerType, and the enum's ToString gives the
            // member name. A value that matches no member turns into its digits instead, which
            // then fails the lookup unless such a key exists.
            string producerName = ((ProducerType)producer.ProducerTypeID).ToString();

            return Config.Kingdom[region][town][producerName];
        }
        /// <summary>
        /// Upgrade configs are keyed by ProducerType alone, so every producer of one type shares
        /// them whatever its region or town.
        /// </summary>
        private ProducerUpgradeConfig getProducerUpgradeConfig(ProducerData producer)
        {
            return Config.ProducerUpgradeConfigs.Configs[(ProducerType)producer.ProducerTypeID];
        }
        /// <summary>
        /// Derives the region key from the town's parent RegionID and the town key from its own
        /// LocationID, matching the first two keys that producerConfig uses.
        /// </summary>
        private TownConfig townConfig(TownData town)
        {
            string region = town.DataParent.RegionID.ToString();
            string townName = town.LocationID;

            return Config.Kingdom[region][townName];
        }

        /// <summary>
        /// Each producer getter below is a pair: the string overload needs the caller to pass
        /// Kingdom's exact keys, while the ProducerData overload derives them through
        /// producerConfig. Both evaluate the same entry at the given level, which is passed through
        /// unchanged, so fractional levels reach Evaluate as they are.
        /// </summary>
        public double ProducerInputA (string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].InputA.Evaluate(level);
        }
        public double ProducerInputA(ProducerData producer, double level)
        {
            return producerConfig(producer).InputA.Evaluate(level);
        }
        public double ProducerInputB(string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].InputB.Evaluate(level);
        }
        public double ProducerInputB(ProducerData producer, double level)
        {
            return producerConfig(producer).InputB.Evaluate(level);
        }
        public double ProducerGloryOutput (string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].GloryOutput.Evaluate(level);
        }
        public double ProducerGloryOutput(ProducerData producer, double level)
        {
            return producerConfig(producer).GloryOutput.Evaluate(level);
        }
        public double ProducerMoneyOutput (string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].MoneyOutput.Evaluate(level);
        }
        public double ProducerMoneyOutput(ProducerData producer, double level)
        {
            return producerConfig(producer).MoneyOutput.Evaluate(level);
        }
        /// <summary>
        /// Costs are rounded down, so an evaluated cost of 12.8 is returned as 12. The input,
        /// output and labour getters around these return the unrounded value.
        /// </summary>
        public double ProducerMoneyCost (string regionName, string townName, string producerName, double level)
        {
            return Math.Floor(Config.Kingdom[regionName][townName][producerName].MoneyCost.Evaluate(level));
        }
        public double ProducerMoneyCost(ProducerData producer, double level)
        {
            return Math.Floor(producerConfig(producer).MoneyCost.Evaluate(level));
        }
        /// <summary>
        /// Worker cost is rounded down just like money cost. An evaluated 4.99 becomes 4.
        /// </summary>
        public double ProducerWorkerCost (string regionName, string townName, string producerName, double level)
        {
            return Math.Floor(Config.Kingdom[regionName][townName][producerName].WorkerCost.Evaluate(level));
        }
        public double ProducerWorkerCost(ProducerData producer, double level)
        {
            return Math.Floor(producerConfig(producer).WorkerCost.Evaluate(level));
        }
        public double ProducerLabourNeeded (string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].LabourNeeded.Evaluate(level);
        }
        public double ProducerLabourNeeded(ProducerData producer, double level)
        {
            return producerConfig(producer).LabourNeeded.Evaluate(level);
        }
        public double ProducerLabourProduced (string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].LabourProduced.Evaluate(level);
        }
        public double ProducerLabourProduced(ProducerData producer, double level)
        {
            return producerConfig(producer).LabourProduced.Evaluate(level);
        }
        public double ProducerOutput(string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].ResourceOutput.Evaluate(level);
        }
        public double ProducerOutput(ProducerData producer, double level)
        {
            return producerConfig(producer).ResourceOutput.Evaluate(level);
        }
        /// <summary>
        /// Both overloads read ResourceOutputPerWorker, evaluated at the given level.
        /// </summary>
        public double ProducerResourceOutputWorkerCount(string regionName, string townName, string producerName, double level)
        {
            return Config.Kingdom[regionName][townName][producerName].ResourceOutputPerWorker.Evaluate(level);
        }
        public double ProducerResourceOutputWorkerCount(ProducerData producer, double level)
        {
            return producerConfig(producer).ResourceOutputPerWorker.Evaluate(level);
        }

        /// <summary>
        /// Template values are plain numbers read directly, not evaluated at a level. Only
        /// BuildCost among them is rounded down.
        /// </summary>
        public double TownTemplateBuildCost(string regionName, string townName)
        {
            return Math.Floor(Config.Kingdom[regionName][townName].Template.BuildCost);
        }        
        public double TownTemplateBuildCost(TownData town)
        {
            return Math.Floor(townConfig(town).Template.BuildCost);
        }
        /// <summary>
        /// Build time is returned unrounded, as stored in the town template.
        /// </summary>
        public double TownTemplateBuildTime (string regionName, string townName)
        {
            return Config.Kingdom[regionName][townName].Template.BuildTime;
        }
        public double TownTemplateBuildTime(TownData town)
        {
            return townConfig(town).Template.BuildTime;
        }
        public double TownTemplateStartMoney (string regionName, string townName)
        {
            return Config.Kingdom[regionName][townName].Template.StartMoney;
        }
        public double TownTemplateStartMoney(TownData town)
        {
            return townConfig(town).Template.StartMoney;
        }
        public double TownTemplateStartWorker (string regionName, string townName)
        {
            return Config.Kingdom[regionName][townName].Template.StartWorker;
        }
        public double TownTemplateStartWorker(TownData town)
        {
            return townConfig(town).Template.StartWorker;
        }
        /// <summary>
        /// The unlock level is stored as a number in the template and returned as a double without
        /// rounding.
        /// </summary>
        public double TownTemplateTownHallUnlockLevel (string regionName, string townName)
        {
            return Config.Kingdom[regionName][townName].Template.TownHallUnlockLevel;
        }
        public double TownTemplateTownHallUnlockLevel (TownData town)
        {
            return townConfig(town).Template.TownHallUnlockLevel;
        }
        public bool TownTemplateBuildOnStart (string regionName, string townName)
        {
            return Config.Kingdom[regionName][townName].Template.BuildOnStart;
        }
        public bool TownTemplateBuildOnStart (TownData town)
        {
            return townConfig(town).Template.BuildOnStart;
        }
        public bool TownTemplateBuildingLocked(string regionName, string townName)
        {
            return Config.Kingdom[regionName][townName].Template.BuildingUnlocked;
        }
        public bool TownTemplateBuildingLocked(TownData town)
        {
            return townConfig(town).Template.BuildingUnlocked;
        }

        /// <summary>
        /// The glory needed for a level is rounded down after evaluation, so 149.6 becomes 149.
        /// </summary>
        public double TownLayoutGloryToLevel (string regionName, string townName, double level)
        {
            return Math.Floor(Config.Kingdom[regionName][townName].Layout.GloryToLevel.Evaluate(level));
        }
        public double TownLayoutGloryToLevel(TownData town, double level)
        {
            return Math.Floor(townConfig(town).Layout.GloryToLevel.Evaluate(level));
        }
        public double TownLayoutWorkersGained (string regionName, string townName, double level)
        {
            return Config.Kingdom[regionName][townName].Layout.WorkersGained.Evaluate(level);
        }
        public double TownLayoutWorkersGained(TownData town, double level)
        {
            return townConfig(town).Layout.WorkersGained.Evaluate(level);
        }
        public double TownLayoutMoneyGained (string regionName, string townName, double level)
        {
            return Config.Kingdom[regionName][townName].Layout.MoneyGained.Evaluate(level);
        }
        public double TownLayoutMoneyGained(TownData town, double level)
        {
            return townConfig(town).Layout.MoneyGained.Evaluate(level);
        }
        public double TownLayoutDiamondsGained (string regionName, string townName, double level)
        {
            return Config.Kingdom[regionName][townName].Layout.DiamondsGained.Evaluate(level);
        }
        public double TownLayoutDiamondsGained(TownData town, double level)
        {
            return townConfig(town).Layout.DiamondsGained.Evaluate(level);
        }
        /// <summary>
        /// Each level's diamond requirement is rounded down after evaluation.
        /// </summary>
        public double TownLayoutDiamondsRequired (string regionName, string townName, double level)
        {
            return Math.Floor(Config.Kingdom[regionName][townName].Layout.DiamondsRequiredForBonus.Evaluate(level));
        }
        public double TownLayoutDiamondsRequired(TownData town, double level)
        {
            return Math.Floor(townConfig(town).Layout.DiamondsRequiredForBonus.Evaluate(level));
        }

        /// <summary>
        /// Sums the per-level requirements for the levels after fromLevel up to and including
        /// toLevel, with both bounds truncated to int. For example, fromLevel 2.7 and toLevel 5 add
        /// the requirements of levels 3, 4 and 5. A toLevel at or below fromLevel gives 0.
        /// </summary>
        public double TownLayoutDiamondsRequired(TownData town, double fromLevel, double toLevel)
        {
            double diamondsRequired = 0;

            for (int i = (int)fromLevel + 1; i <= (int)toLevel; i++)
            {
                // Each term is already rounded down by the single-level overload before it is
                // added, so the sum is a sum of whole numbers.
                diamondsRequired += TownLayoutDiamondsRequired(town, i);
            }

            return Math.Floor(diamondsRequired);
        }

        public double TownLayoutMoneyGainedFromBonus (string regionName, string townName, double level)
        {
            return Config.Kingdom[regionName][townName].Layout.MoneyGainedFromBonus.Evaluate(level);
        }
        public double TownLayoutMoneyGainedFromBonus(TownData town, double level)
        {
            return townConfig(town).Layout.MoneyGainedFromBonus.Evaluate(level);
        }
        /// <summary>
        /// Uses the same level range as the diamond sum, but adds unrounded per-level values and
        /// returns the total without rounding.
        /// </summary>
        public double TownLayoutMoneyGainedFromBonus(TownData town, double fromLevel, double toLevel)
        {
            double moneyGained = 0;
            for (int i = (int)fromLevel + 1; i <= (int)toLevel; i++)
            {
                moneyGained += TownLayoutMoneyGainedFromBonus(town, i);
            }
            return moneyGained;
        }
        public double TownLayoutWorkersGainedFromBonus (string regionName, string townName, double level)
        {
            return Config.Kingdom[regionName][townName].Layout.WorkersGainedFromBonus.Evaluate(level);
        }
        public double TownLayoutWorkersGainedFromBonus(TownData town, double level)
        {
            return townConfig(town).Layout.WorkersGainedFromBonus.Evaluate(level);
        }

        /// <summary>
        /// Same range rule: levels from the truncated fromLevel plus one through the truncated
        /// toLevel, with an empty range giving 0 and the values added unrounded.
        /// </summary>
        public double TownLayoutWorkersGainedFromBonus(TownData town, double fromLevel, double toLevel)
        {
            double workersGained = 0;
            for (int i = (int)fromLevel + 1; i <= (int)toLevel; i++)
            {
                workersGained += TownLayoutWorkersGainedFromBonus(town, i);
            }
            return workersGained;
        }

        /// <summary>
        /// Tap curves are evaluated at any value the caller passes, not only at a town or producer
        /// level.
        /// </summary>
        public double GetTapIncreaseCurveValue (double value)
        {
            return Config.Taps.IncreaseCurve.Evaluate(value);
        }
        public double GetTapDecreaseCurveValue (double value)
        {
            return Config.Taps.DecreaseCurve.Evaluate(value);
        }

        /// <summary>
        /// Looks the entry up by the producer's type only, through getProducerUpgradeConfig. It
        /// returns the same array as the ProducerType overload below for that type.
        /// </summary>
        public int[] ProducerVisualUpgradeLevel (ProducerData producer)
        {
            return getProducerUpgradeConfig(producer).VisualUpgradeLevel;
        }
        public int[] ProducerVisualUpgradeLevel (ProducerType producerType)
        {
            return Config.ProducerUpgradeConfigs.Configs[producerType].VisualUpgradeLevel;
        }


        /// <summary>
        /// Tap scalars are read straight from Config.Taps on every access, with no caching here
        /// beyond the Config object itself.
        /// </summary>
        public double TapBaseIncrease
        {
            get { return Config.Taps.BaseIncrease; }
        }
        public double TapBaseReduction
        {
            get { return Config.Taps.BaseReduction; }
        }
        public double TapMaxReduction
        {
            get { return Config.Taps.MaxReduction; }
        }
        public double TapCooldownReduction
        {
            get { return Config.Taps.CooldownReduction; }
        }
        public double TapSecondsAfterCooldownStart
        {
            get { return Config.Taps.SecondsAfterCooldownStart; }
        }
        /// <summary>
        /// Evaluated at the given level and returned unrounded.
        /// </summary>
        public double TapMaxOutputLevelAddition (double level)
        {
            return Config.Taps.MaxOutputLevelAddition.Evaluate(level);
        }
        public double TapMaxWorkerLevelAddition (double level)
        {
            return Config.Taps.MaxWorkerLevelAddition.Evaluate(level);
        }

        /// <summary>
        /// Currency values are returned as stored in Config.Currency, with no rounding.
        /// </summary>
        public double CurrencyDiamondsToWorker
        {
            get { return Config.Currency.DiamondsToWorker; }
        }
        public double CurrencyDiamondsToBuildSecond
        {
            get { return Config.Currency.DiamondsToBuildSecond; }
        }
        public double CurrencyDiamondsToTimeWarpSeconds
        {
            get { return Config.Currency.DiamondsToTimewarpSeconds; }
        }
        public double CurrencyMaximumDiamondCost
        {
            get { return Config.Currency.MaximumDiamondCost; }
        }
        public double CurrencyDiamondsToBuildingMaterial
        {
            get { return Config.Currency.DiamondsToBuildingMaterial; }
        }

        /// <summary>
        /// Ad settings pair each numeric limit with a flag. Both values are returned as stored, and
        /// this class does not combine them.
        /// </summary>
        public double AdsSecondsBetweenAds
        {
            get { return Config.Ads.SecondsBetweenAds; }
        }
        public bool AdsUseSecondsBetweenAds
        {
            get { return Config.Ads.UseSecondsBetweenAds; }
        }
        public double AdsPoolSize
        {
            get { return Config.Ads.PoolSize; }
        }
        public bool AdsUsePoolSize
        {
            get { return Config.Ads.UsePoolSize; }
        }
        public bool AdsResetPoolOnStart
        {
            get { return Config.Ads.ResetPoolOnStart; }
        }

        /// <summary>
        /// Global town values are shared by all towns rather than read per region and town.
        /// </summary>
        public double TownBuildingCurrencyForLevel
        {
            get { return Config.GlobalTownConfig.BuildingCurrencyForLevel; }
        }

        public double TownLevelToTradingPower
        {
            get { return Config.GlobalTownConfig.LevelToTradingPower; }
        }

        /// <summary>
        /// Town and region time-warp durations are separate settings read from PowerUps.TimeWarps.
        /// </summary>
        public double PowerUpTimeWarpTownDuration
        {
            get { return Config.PowerUps.TimeWarps.TownTimewarpDuration; }
        }
        public double PowerUpTimeWarpRegionDuration
        {
            get { return Config.PowerUps.TimeWarps.RegionTimewarpDuration; }
        }

        /// <summary>
        /// Production values are returned as stored in Config.Production, without rounding or
        /// evaluation.
        /// </summary>
        public double ProductionMinimalEfficiency
        {
            get { return Config.Production.MinimalEfficiency; }
        }
        public double ProductionOfflineTimeProduction
        {
            get { return Config.Production.OfflineTimeProduction; }
        }
        public double ProductionMinimumOfflineDuration
        {
            get { return Config.Production.MinimumOfflineDuration; }
        }
        public double ProductionAdBonus
        {
            get { return Config.Production.AdBonus; }
        }
        public double ProductionBonusUsePerDay
        {
            get { return Config.Production.BonusUsePerDay; }
        }
        public double ProductionBonusTime
        {
            get { return Config.Production.BonusTime; }
        }
        public double ProductionBonusValue
        {
            get { return Config.Production.BonusValue; }
        }
        public double ProductionDefaultValue
        {
            get { return Config.Production.DefaultValue; }
        }
        /// <summary>
        /// These two diamond costs are ints in the config and are returned as ints.
        /// </summary>
        public int ProductionDiamondCostsForAdBonus
        {
            get { return Config.Production.DiamondCostsForAdBonus; }
        }
        public int ProductionDiamondCostsOfflineEarningsBoost
        {
            get { return Config.Production.DiamondCostsOfflineEarningsBoost; }
        }

        /// <summary>
        /// Returned as the configured Vector2 unchanged. This class does not interpret its
        /// components.
        /// </summary>
        public UnityEngine.Vector2 EventsFirstStart
        {
            get { return Config.Events.FirstStart; }
        }
        public UnityEngine.Vector2 EventsNextStart
        {
            get { return Config.Events.NextStart; }
        }
        public double EventsDiamondChance
        {
            get { return Config.Events.DiamondChance; }
        }
        /// <summary>
        /// Gives callers the expression object itself, while EventDiamondChanceReduction below
        /// evaluates it for them.
        /// </summary>
        public Expression EventsDiamondChanceReductionExpression
        {
            get { return Config.Events.DiamondChanceReduction; }
        }
        public double EventsDuration
        {
            get { return Config.Events.Duration; }
        }
        public double EventsLevelBonus
        {
            get { return Config.Events.LevelBonus; }
        }
        public double EventsWorkerBonus
        {
            get { return Config.Events.WorkerBonus; }
        }
        public double EventsBonusDuration
        {
            get { return Config.Events.BonusDuration; }
        }
        public int EventsDiamondsCostsForAdditionalDuration
        {
            get { return Config.Events.DiamondCostsForAdditionalDuration; }
        }
        /// <summary>
        /// The diamond count is passed to Evaluate, and the result is returned unrounded.
        /// </summary>
        public double EventDiamondChanceReduction(int numberOfDiamonds)
        {
            return Config.Events.DiamondChanceReduction.Evaluate(numberOfDiamonds);
        }

        public double EventfulDaysBonusTime
        {
            get { return Config.PowerUps.EventfulDays.BonusTime; }
        }
        /// <summary>
        /// Both EventfulDays values are Vector2s returned as configured.
        /// </summary>
        public Vector2 EventfulDaysBonusValue
        {
            get { return Config.PowerUps.EventfulDays.BonusValue; }
        }
        public Vector2 EventfulDaysDefaultValue
        {
            get { return Config.PowerUps.EventfulDays.DefaultValue; }
        }

        public double BossTownCostsToAddTime
        {
            get { return Config.BossTownConfigs.CostsToAddTime; }
        }
        public double BossTownAdditionalTimeInSeconds
        {
            get { return Config.BossTownConfigs.AdditionalTimeInSeconds; }
        }

        /// <summary>
        /// Indexing BossTowns with a type that has no entry throws KeyNotFoundException, and that
        /// holds for every BossTown getter below.
        /// </summary>
        public double BossTownTimer (BossTownType type)
        {
            return Config.BossTownConfigs.BossTowns[type].TimeTillResetInSecond;
        }
        /// <summary>
        /// Checks the level first, so a level without a configured reward returns null instead of
        /// throwing. An unknown type still throws, because BossTowns[type] is indexed before the
        /// check.
        /// </summary>
        public RewardConfig BossTownReward (BossTownType type, int level)
        {
            if (!Config.BossTownConfigs.BossTowns[type].Rewards.ContainsKey(level)) return null;

            return Config.BossTownConfigs.BossTowns[type].Rewards[level];
        }
        /// <summary>
        /// Returns the configured dictionary for the type, keyed by level, for callers that need
        /// every reward rather than one.
        /// </summary>
        public Dictionary<int, RewardConfig> BossTownRewards (BossTownType type)
        {
            return Config.BossTownConfigs.BossTowns[type].Rewards;
        }
        public int BossTownUnlockRegionLevel (BossTownType type)
        {
            return Config.BossTownConfigs.BossTowns[type].LevelToUnlockNextSetting;
        }
        /// <summary>
        /// The minimum level and the level step for the continuous reward are separate config
        /// values, returned as ints without checking them against each other.
        /// </summary>
        public int BossTownInfiniteRewardMinLevel (BossTownType type)
        {
            return Config.BossTownConfigs.BossTowns[type].MinLevelContiniousReward;
        }
        public RewardConfig BossTownInfiniteReward (BossTownType type)
        {
            return Config.BossTownConfigs.BossTowns[type].ContiniousReward;
        }
        public int BossTownInfiniteRewardLevelStep (BossTownType type)
        {
            return Config.BossTownConfigs.BossTowns[type].ContiniousRewardLevelStep;
        }

        /// <summary>
        /// Daily bonus reward lists are returned as the config holds them, one list per card size
        /// and reveal state.
        /// </summary>
        public List<DailyRewardConfig> DailyBonusSmallRevealedRewards
        {
            get { return Config.DailyBonusConfig.SmallRevealedRewards; }
        }
        public List<DailyRewardConfig> DailyBonusSmallHiddenRewards
        {
            get { return Config.DailyBonusConfig.SmallHiddenRewards; }
        }
        public List<DailyRewardConfig> DailyBonusMediumRevealedRewards
        {
            get { return Config.DailyBonusConfig.MediumRevealedRewards; }
        }
        public List<DailyRewardConfig> DailyBonusMediumHiddenRewards
        {
            get { return Config.DailyBonusConfig.MediumHiddenRewards; }
        }
        public List<DailyRewardConfig> DailyBonusLargeRewards
        {
            get { return Config.DailyBonusConfig.LargeRewards; }
        }
        /// <summary>
        /// The card lifetime and the purchase cost are floats in the config and are returned as
        /// floats.
        /// </summary>
        public float DailyBonusCardLifePeriodInSeconds
        {
            get { return Config.DailyBonusConfig.CardLifePeriodInSeconds; }
        }
        public float BuyDailyBonusRewardDiamondCosts
        {
            get { return Config.DailyBonusConfig.BuyDailyBonusRewardDiamondCosts; }
        }

        /// <summary>
        /// Manager use costs are evaluated at the level and, unlike the producer costs, are not
        /// rounded down.
        /// </summary>
        public double ManagerUsesCosts(double level)
        {
            return Config.ManagerConfig.ManagerUseCosts.Evaluate(level);
        }

        public float WorkerManagerBonusFactor
        {
            get { return Config.WorkerManagerConfig.BonusFactor; }
        }

        public float WorkerManagerBonusDuration
        {
            get { return Config.WorkerManagerConfig.BonusDurationInHours; }
        }

        /// <summary>
        /// The minimum and maximum save intervals are separate floats. This class does not check
        /// that one is below the other.
        /// </summary>
        public float MinTimeBetweenSaves
        {
            get { return Config.SilentSaveConfig.MinTimeBetweenSaves; }
        }
        public float MaxTimeBetweenSaves
        {
            get { return Config.SilentSaveConfig.MaxTimeBetweenSaves; }
        }
        public List<string> TutorialIdsAfterWhichToSave
        {
            get { return Config.SilentSaveConfig.TutorialIdsAfterWhichToSave; }
        }

        /// <summary>
        /// An unknown tutorial id returns null instead of throwing, because ContainsKey is checked
        /// before the lookup.
        /// </summary>
        public RewardConfig TutorialsReward (string tutorialID)
        {
            return Config.TutorialsConfig.TutorialRewards.ContainsKey(tutorialID) ? Config.TutorialsConfig.TutorialRewards[tutorialID] : null;
        }

        /// <summary>
        /// There is no key check here, so an unknown package id throws KeyNotFoundException.
        /// </summary>
        public int VIPPointsForPackages(string packageID)
        {
            return Config.VipConfig.VIPPointsForPackages[packageID];
        }
    }
}
