/*
 * Applies rewards to game state. Each reward type maps to a kingdom field, a currency or inventory
 * service, boss town time, a blueprint grant or premium time. Claiming a RewardConfig applies the
 * entries in the dictionary's order and then raises OnRewardClaimed once, even when every value
 * was skipped. An unknown type throws, which leaves earlier entries applied and the event
 * unraised.
 */
using System;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class RewardService
    {
        public event EventHandler<EventArgs> OnRewardClaimed;

        /// <summary>
        /// The kingdom data reference is read once at injection, so a later replacement of the
        /// repository's Data is not seen here.
        /// </summary>
        private KingdomData _kingdom;
        private HardCurrencyService _hardCurrencyService;
        private InventoryService _inventoryService;
        private BossTownService _bossTownService;
        private BluePrintDropService _blueprintDropService;
        private BluePrintService _blueprintService;
        private PremiumTimeService _premiumTimeService;

        [Inject]
        private void Construct(KingdomDataRepository kingdomDataRepository, HardCurrencyService hardCurrencyService,
            InventoryService inventoryService, BossTownService bossTownService, BluePrintDropService blueprintDropService,
            BluePrintService blueprintService, PremiumTimeService premiumTimeService)
        {
            _kingdom = kingdomDataRepository.Data;
            _hardCurrencyService = hardCurrencyService;
            _inventoryService = inventoryService;
            _bossTownService = bossTownService;
            _blueprintDropService = blueprintDropService;
            _blueprintService = blueprintService;
            _premiumTimeService = premiumTimeService;
        }

        
        
        public void ClaimReward(RewardConfig rewardConfig)
        {
            foreach (var entry in rewardConfig.Rewards)
            {
                ClaimReward(entry.Key,entry.Value);
            }

            RaiseOnRewardClaimedEvent(new EventArgs());
        }

        private void RaiseOnRewardClaimedEvent(EventArgs e)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null invocation.
            EventHandler<EventArgs> handler = OnRewardClaimed;
            if (handler == null) return;
            handler(this, e);
        }

        public void ClaimReward(RewardType reward, double value)
        {
            // Zero and negative values are ignored for every reward type.
            if (value <= 0)
                return;
            
            // Rounds up, so 2.1 becomes 3; the inventory cases then cast that to int.
            double roundedValue = Math.Ceiling(value);

            switch (reward)
            {
                case RewardType.BuildingMaterial:
                    _kingdom.TownBuildCurrencyAmount += roundedValue;
                    break;
                case RewardType.Diamonds:
                    _hardCurrencyService.AddHardCurrency(roundedValue);
                    break;
                case RewardType.EventfulDays:
                    _inventoryService.GetDataOf(InventoryItemType.EventfulDays).Amount += (int)roundedValue;
                    break;
                case RewardType.RegionTimeWarp:
                    _inventoryService.GetDataOf(InventoryItemType.RegionTimeWarp).Amount += (int)roundedValue;
                    break;
                case RewardType.TownTimeWarp:
                    _inventoryService.GetDataOf(InventoryItemType.TownTimeWarp).Amount += (int)roundedValue;
                    break;
                case RewardType.RetrainWorkers:
                    _inventoryService.GetDataOf(InventoryItemType.RetrainWorkers).Amount += (int) roundedValue;
                    break;
                case RewardType.AdditionalBossTownHours:
                    // Uses the unrounded value times 3600, so 1.5 becomes 5400.
                    _bossTownService.AddBossTownTimeToCurrentTown(3600 * value);
                    break;
                case RewardType.ProducerCardFragment:
                    // Grants one weighted random part per call, whatever the value; a null pick
                    // only logs an error.
                    var blueprintPart = _blueprintDropService.RandomNewWeighted;
                    if (blueprintPart == null)
                    {
                        Debug.LogError("No more blueprints");
                    }
                    else
                    {
                        _blueprintService.Grant(blueprintPart);
                    }

                    break;
                case RewardType.PremiumTime:
                    // Passes the unrounded value, narrowed to float.
                    _premiumTimeService.GrantBonus((float) value);
                    break;
                default:
                    throw new ArgumentException($"Reward of type {reward.ToString()} is not considered."); 
            }
        }
    }
}
