/*
 * Keeps trade numbers in step between towns and roads. A road's TradeBonus is its start town's
 * level times TownLevelToTradingPower, and a town's TradeBonusFromOtherTowns is the sum over its
 * enabled incoming roads. The bonus method reads what the power methods write, so bonuses must be
 * recalculated after powers change.
 */
using System.Collections.Generic;
using UnityEngine;
using CalraNex;
using Teldator.Config;

namespace ElleLin
{
    public class TradeCalculationService
    {
        private ConfigService _configService;
        public TradeCalculationService(ConfigService configService)
        {
            _configService = configService;
        }


        public void CalculateTradeBonus(TownData data)
        {
            // A null list counts as no roads, which gives a bonus of 0.
            List<TradeRoadData> inputRoads = data.DataParent.ParentData.TradeNetwork.GetInputRoads(data.LocationID) ?? new List<TradeRoadData>();
            float totalBonus = 0;
            foreach (TradeRoadData inputRoad in inputRoads)
            {
                if (inputRoad.Enabled)
                {
                    totalBonus += inputRoad.TradeBonus;
                }
            }
            data.TradeBonusFromOtherTowns = totalBonus;
        }

        public void CalculateTradePower(TownData data)
        {
            List<TradeRoadData> outputRoads = data.DataParent.ParentData.TradeNetwork.GetOutputRoads(data.LocationID);
            foreach (TradeRoadData outputRoad in outputRoads)
            {
                // Example: level 3 with a TownLevelToTradingPower of 0.05 sets 0.15 on every
                // outgoing road.
                outputRoad.TradeBonus = data.Level * (float)_configService.TownLevelToTradingPower;
            }
        }

        public void CalculateTradePower(TradeRoadData data)
        {
            data.TradeBonus = data.StartTown.Level * (float)_configService.TownLevelToTradingPower;
        }
    }
}
