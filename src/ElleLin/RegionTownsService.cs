/*
 * Computes kingdom-wide town statistics by walking every region's towns, and runs the town
 * construction flow. Building checks that the region's parent holds enough build currency, deducts
 * the configured cost, stamps start and finish times from the synced clock, and starts a coroutine
 * that polls for the finish time and broadcasts once the timer ends. FinishBuildingTown then marks
 * the town built at level 0. Paying with diamonds skips the wait by setting the ready flag itself.
 * Locking rules combine the config with the previous region's boss town.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Teldator.Config;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class RegionTownsService
    {
        private TownTemplateRepository _townTemplateRepository;
        private AsyncProcessor _processor;
        private MessagingService _messager;
        private ConfigService _configService;
        private KingdomData _kingdom;
        private BossTownDataRepository _bossTownDatasRepository;
        private RegionTemplateRepository _regionTemplateRepository;

        public RegionTownsService(AsyncProcessor processor, MessagingService messager, TownTemplateRepository townTempalteRepository, ConfigService configService, KingdomDataRepository kingdomDataRepository, BossTownDataRepository bossTownDatasRepository, RegionTemplateRepository regionTemplateRepository)
        {
            _townTemplateRepository = townTempalteRepository;
            _processor = processor;
            _messager = messager;
            _configService = configService;
            _kingdom = kingdomDataRepository.Data;
            _bossTownDatasRepository = bossTownDatasRepository;
            _regionTemplateRepository = regionTemplateRepository;
        }

        public double TotalMoneyEarned
        {
            get
            {
                // Sums the money earned by every town in every region, built or not.
                return _kingdom.GetRegionDatas().Sum((RegionData rd) =>
                {
                    return rd.GetTownDatas().Sum((TownData td) =>
                    {
                        return td.TotalEarnedCurrencies[SoftCurrency.Money];
                    });
                });
            }
        }

        public double TotalWorkersSpent
        {
            get
            {
                return _kingdom.GetRegionDatas().Sum((RegionData rd) =>
                {
                    return rd.GetTownDatas().Sum((TownData td) =>
                    {
                        return td.TotalSpentCurrencies[SoftCurrency.Worker];
                    });
                });
            }
        }

        public double MostMoneyEarnedInTown
        {
            get
            {
                // Starts at 0, so with no towns, or with no town above 0, the result is 0; towns
                // earning 120, 450 and 300 give 450.
                double mostEarned = 0;

                foreach (var region in _kingdom.GetRegionDatas())
                {
                    foreach (var town in region.GetTownDatas())
                    {
                        double moneyEarned = town.TotalEarnedCurrencies[SoftCurrency.Money];

                        if (moneyEarned > mostEarned)
                        {
                            mostEarned = moneyEarned;
                        }
                    }
                }

                return mostEarned;
            }
        }

        public double MostWorkersSpentInTown
        {
            get
            {
                // Starts at 0 like the money case, so the result is never below 0.
                double mostSpent = 0;

                foreach (var region in _kingdom.GetRegionDatas())
                {
                    foreach (var town in region.GetTownDatas())
                    {
                        double workersSpent = town.TotalSpentCurrencies[SoftCurrency.Worker];

                        if (workersSpent > mostSpent)
                        {
                            mostSpent = workersSpent;
                        }
                    }
                }

                return mostSpent;
            }
        }

        public double CurrentMaxLevelOfTowns
        {
            get
            {
                int maxLevel = 0;
                foreach (var region in _kingdom.GetRegionDatas())
                {
                    // Sorting by level and reversing puts the highest level first; each region
                    // must have at least one town, and unbuilt towns' levels count too.
                    int tempMax = region.GetTownDatas().OrderBy(t => { return t.Level; }).Reverse().First().Level;
                    if (tempMax > maxLevel)
                    {
                        maxLevel = tempMax;
                    }
                }

                // The largest level over all regions, returned as a double although it is counted
                // as an int.
                return maxLevel;
            }
        }

        public int CurrentNumberOfBuiltTowns
        {
            get
            {
                int number = 0;

                foreach (var region in _kingdom.GetRegionDatas())
                {
                    // Counts only towns with Built set, so towns still under construction are
                    // excluded.
                    number += region.GetTownDatas().Count((TownData town) => { return town.TownBuildData.Built; });
                }

                return number;
            }
        }

        public void CalculateCurrentNumberOfTowns(RegionData data)
        {
            var num = 0;
            foreach (var town in data.GetTownDatas())
            {
                if (town.TownBuildData.Built)
                {
                    num++;
                }
            }

            // Stores the region's count of built towns; a town being constructed does not raise it
            // until Built is set.
            data.CurrentNumberOfTowns = num;
        }

        public void CheckTownBuildingPossible(TownData data)
        {
            // Compares the region parent's build currency with the configured cost for this region
            // and location, and caches the answer that StartBuildingTown checks, so it must be
            // called first; 500 held against a cost of 400 gives true.
            data.TownBuildData.EnoughCurrencyToBuild = data.DataParent.ParentData.TownBuildCurrencyAmount >= _configService.TownTemplateBuildCost(data.DataParent.RegionID.ToString(), data.LocationID);
        }

        public void StartBuildingTown(TownData data)
        {
            if (!data.TownBuildData.EnoughCurrencyToBuild) { return; }
            // With 500 held and a cost of 400, 100 is left.
            data.DataParent.ParentData.TownBuildCurrencyAmount -= _configService.TownTemplateBuildCost(data.DataParent.RegionID.ToString(), data.LocationID);
            data.TownBuildData.TimeBuildingStarted = TimeSyncService.Instance.Now;
            // The finish time is the start plus the configured build seconds: a start at 12:00:00
            // with 1800 seconds finishes at 12:30:00.
            data.TownBuildData.TimeTownBuildingIsFinished = data.TownBuildData.TimeBuildingStarted.AddSeconds(_configService.TownTemplateBuildTime(data.DataParent.RegionID.ToString(), data.LocationID));
            data.TownBuildData.BuildingStarted = true;
            CalculateCurrentNumberOfTowns(data.DataParent);
            StartCheckBuildingFinished(data);
            _messager.Broadcast(TownEvents.TownStartedBuilding.ToString(), data);
        }

        public void StartCheckBuildingFinished(TownData data)
        {
            // Polling starts only for a construction that has begun and is not yet ready.
            if (!data.TownBuildData.BuildingStarted || data.TownBuildData.ReadyToFinishBuild) { return; }
            _processor.StartCoroutine(CheckTownFinishedBuilding(data));
        }

        IEnumerator CheckTownFinishedBuilding(TownData data)
        {
            // Checks about three times a second. The finished event fires once, after the loop
            // ends because the timer ran out, and Built is left for FinishBuildingTown to set.
            bool finishedByTimer = false;
            while (!data.TownBuildData.ReadyToFinishBuild)
            {
                var timeLeftInSeconds = data.TownBuildData.TimeTownBuildingIsFinished - TimeSyncService.Instance.Now;
                // The flag is rewritten on each pass, so the loop ends on the first check at or
                // after the finish time.
                finishedByTimer = data.TownBuildData.ReadyToFinishBuild = (timeLeftInSeconds.TotalSeconds <= 0);
                yield return new WaitForSeconds(.33f);
            }
            // If another caller set ReadyToFinishBuild during the wait, the last pass computed
            // false, so the finished event is not broadcast a second time.
            if (finishedByTimer)
            {
                _messager.Broadcast(TownEvents.TownFinishedBuilding.ToString(), data);
            }
        }

        public void FinishBuildingTown(TownData data)
        {
            // Runs only once per town: it needs the ready flag and does nothing after Built is
            // set.
            if (!data.TownBuildData.ReadyToFinishBuild || data.TownBuildData.Built) { return; }
            data.Level = 0;
            data.TownBuildData.Built = true;
            _messager.Broadcast(TownEvents.TownLevelChanged.ToString(), data);
        }
        
        public void FinishBuildingTownWithDiamonds(TownData data)
        {
            if (data.TownBuildData.Built) { return; }
            // When the timer already ran out, its coroutine has broadcast the finished event, so
            // only the finishing step remains.
            if (data.TownBuildData.ReadyToFinishBuild)
            {
                FinishBuildingTown(data);
                return;
            }

            // Setting the flag makes the polling coroutine exit without broadcasting, so this
            // broadcast is the only finished event.
            data.TownBuildData.ReadyToFinishBuild = true;
            _messager.Broadcast(TownEvents.TownFinishedBuilding.ToString(), data);
            FinishBuildingTown(data);
        }

        public bool HasTownBuildingSpaceBuiltNeighbors(TownData townData)
        {
            // True if any output road from this location in the trade network ends at a built
            // town; a location with no roads gives false.
            List<TradeRoadData> outputs = townData.DataParent.ParentData.TradeNetwork.GetOutputRoads(townData.LocationID);
            foreach (TradeRoadData road in outputs)
            {
                if (road.EndTown.TownBuildData.Built)
                {
                    return true;
                }
            }
            return false;
        }

        public List<string> CreateListOfUnbuiltBuildingSpaceNeighbors(TownData townData)
        {
            List<string> unbuiltNames = new List<string>();
            // Collects the name localisation keys of the unbuilt towns at the ends of this
            // location's output roads; the list is empty when there are none.
            List<TradeRoadData> outputs = townData.DataParent.ParentData.TradeNetwork.GetOutputRoads(townData.LocationID);
            foreach (TradeRoadData road in outputs)
            {
                if (!road.EndTown.TownBuildData.Built)
                {
                    TownTemplate endTemplate = _townTemplateRepository.GetTemplateOfLocation(road.EndTown.LocationID);
                    unbuiltNames.Add(endTemplate.NameLocalisationKey);
                }
            }
            return unbuiltNames;
        }

        public bool TownBuildingLocked(TownData townData)
        {
            bool locked = _configService.TownTemplateBuildingLocked(townData);

            RegionTemplate currentTemplate = _regionTemplateRepository.GetTemplateOfType(townData.DataParent.RegionID);
            // Regions with no previous-region boss town follow the config alone.
            if (currentTemplate.BossTownOfPreviousRegion == BossTownType.NONE)
            {
                return locked;
            }

            BossTownData previousRegionBossData = _bossTownDatasRepository.Data.GetBossTownData(currentTemplate.BossTownOfPreviousRegion);

            // Otherwise the town is also locked until the previous region's boss town has
            // NextSettingUnlocked.
            return locked || !previousRegionBossData.NextSettingUnlocked;
        }

        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Default of 1800 seconds, which is 30 minutes.
            /// </summary>
            public float BuildTimeReducedByAdInSeconds = 1800;
        }

    }
}
