/*
 * Builds the kingdom's trade network from each town template's list of trade partners. Each road
 * runs from a town to one partner and is registered in the network three ways: as a road, as an
 * input of the end town and as an output of the start town. After a road is added, the trade
 * calculator recomputes power and bonus. A road whose towns are not both built starts disabled and
 * listens for their Built changes until both are built. CreateTradeNetwork replaces the whole
 * network before building every town's roads.
 */
using System.ComponentModel;
using CalraNex;
using UnityEngine;

namespace ElleLin
{
    public class TradeRoadCreationService
    {
        private TownTemplateRepository _townTemplates;
        private KingdomData _kingdomData;
        private TradeCalculationService _tradeCalculator;

        public TradeRoadCreationService(TradeCalculationService tradeCalculator, TownTemplateRepository townTemplates, KingdomDataRepository kingdomDataRepository)
        {
            _tradeCalculator = tradeCalculator;
            _townTemplates = townTemplates;
            // The kingdom data object is taken once, at construction, and used for every later
            // network rebuild.
            _kingdomData = kingdomDataRepository.Data;
        }

        public void CreateTradeNetwork()
        {
            // A new network starts empty, so the duplicate-road check in createOutputRoadTo finds
            // no roads from before.
            _kingdomData.TradeNetwork = new TradeNetworkData();
            foreach (TownData townData in _kingdomData.GetTownDatas())
            {
                CreateRoadsOf(townData);
            }

            // AFTER ALL ROADS ARE SETUP THEN THE BONI MUST BE CALCULATED!
            foreach (TownData townData in _kingdomData.GetTownDatas())
            {
                _tradeCalculator.CalculateTradeBonus(townData);
            }
        }

        public void CreateRoad(TownData townData, string endLocation)
        {
            TownTemplate template = _townTemplates.GetTemplateOfLocation(townData.LocationID);
            // End locations that are not listed as partners in the start town's template are
            // ignored without an error.
            if (!template.TradePartners.PartnerIDs.Contains(endLocation))
            {
                return;
            }
            createOutputRoadTo(townData, endLocation);
        }

        public void CreateRoadsOf(TownData townData)
        {
            TownTemplate template = _townTemplates.GetTemplateOfLocation(townData.LocationID);
            foreach (string endLocation in template.TradePartners.PartnerIDs)
            {
                createOutputRoadTo(townData, endLocation);
            }
        }

        /// <summary>
        /// Throws ArgumentException when no town exists for endLocation. The duplicate check runs
        /// first, and the throw comes before anything is registered, so a failed call adds nothing
        /// to the network.
        /// </summary>
        private void createOutputRoadTo(TownData townData, string endLocation)
        {
            // A road that the network already holds is not created a second time.
            if (townData.DataParent.ParentData.TradeNetwork.GetRoad(townData.LocationID, endLocation) != null)
            {
                return;
            }

            TownData endTown = townData.DataParent.ParentData.GetTownDataOfLocation(endLocation);
            if (endTown == null)
            {
                throw new System.ArgumentException("End town was not found.");
            }

            // Create the data
            TradeRoadData tradeRoad = new TradeRoadData(townData, endTown);

            townData.DataParent.ParentData.TradeNetwork.AddRoad(tradeRoad);
            townData.DataParent.ParentData.TradeNetwork.AddInputRoadTo(endLocation, tradeRoad);
            townData.DataParent.ParentData.TradeNetwork.AddOutputRoadTo(townData.LocationID, tradeRoad);

            // When this road's trade bonus notifies its observers, the end town's bonus is
            // recomputed.
            tradeRoad.addObserver(TradeRoadData.ObservableOptions.TradeBonus, () =>
            {
                _tradeCalculator.CalculateTradeBonus(endTown);
            });

            // One TownLevel observer is added to the start town for every road created. For
            // example, a town with three new roads gets three observers, and each one recomputes
            // the same town's power.
            townData.addObserver(TownData.ObservableOptions.TownLevel, () =>
            {
                _tradeCalculator.CalculateTradePower(townData);
            });

            // A road is enabled only when both of its towns are built; this is set before the end
            // town's bonus below is computed.
            tradeRoad.Enabled = tradeRoad.StartTown.TownBuildData.Built && tradeRoad.EndTown.TownBuildData.Built;

            // Road power is computed first, then the start town's power, then the end town's
            // bonus.
            _tradeCalculator.CalculateTradePower(tradeRoad);
            _tradeCalculator.CalculateTradePower(townData);
            _tradeCalculator.CalculateTradeBonus(endTown);

            // Listen to the built event of the end towns
            if (!tradeRoad.Enabled)
            {
                // One handler is shared by both towns. It is stored on the road so
                // checkTradePathEnabled can detach it later.
                PropertyChangedEventHandler action = (obj , args) =>
                {
                    checkTradePathEnabled(tradeRoad, args);
                };
                if (!tradeRoad.StartTown.TownBuildData.Built)
                {
                    tradeRoad.StartTown.TownBuildData.PropertyChanged += action;
                    tradeRoad.CheckEnabledActionStartTown = action;
                }
                if (!tradeRoad.EndTown.TownBuildData.Built)
                {
                    tradeRoad.EndTown.TownBuildData.PropertyChanged += action;
                    tradeRoad.CheckEnabledActionEndTown = action;
                }
            }
        }

        private void checkTradePathEnabled(TradeRoadData data, PropertyChangedEventArgs args)
        {
            // Changes to any other property of the build data leave the road untouched.
            if (args.PropertyName != TownBuildData.ObservableOptions.Built)
            {
                return;
            }

            data.Enabled = data.StartTown.TownBuildData.Built && data.EndTown.TownBuildData.Built;
            // A handler is removed only once its own town is built. For example, if the start town
            // is built and the end town is not, only the end town's handler exists. When the end
            // town becomes built, Enabled turns true and that handler is detached.
            if (data.StartTown.TownBuildData.Built && data.CheckEnabledActionStartTown != null)
            {
                data.StartTown.TownBuildData.PropertyChanged -= data.CheckEnabledActionStartTown;
                data.CheckEnabledActionStartTown = null;
            }
            if(data.EndTown.TownBuildData.Built && data.CheckEnabledActionEndTown != null)
            {
                data.EndTown.TownBuildData.PropertyChanged -= data.CheckEnabledActionEndTown;
                data.CheckEnabledActionEndTown = null;
            }
            // The end town's bonus is recomputed on every Built notification, even when Enabled
            // did not change.
            _tradeCalculator.CalculateTradeBonus(data.EndTown);
        }
    }


}
