/*
 * Town-level operations on the kingdom data. It lists built towns other than the current one, adds
 * offline earnings from per-second rates, and recomputes each town's money and glory rates from
 * its producers. It can also reset a town's currencies, flags, selection and totals to config
 * start values. AddTownCurrency reads the rates that CalculateProductionPerSecond stores.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;

namespace ElleLin
{
	public class TownService
	{
		private KingdomData _kingdom;
		private Teldator.Config.ConfigService _configService;

		public TownService(){}

		[Inject]
		void Construct( KingdomDataRepository kingdomDataRepository,
		               Teldator.Config.ConfigService configService)
		{
			_kingdom = kingdomDataRepository.Data;
			_configService = configService;
		}

		public List<TownData> GetBuiltTownsExceptCurrent()
		{
			List<TownData> result = new List<TownData>();

			foreach (RegionData region in _kingdom.GetRegionDatas()) {
				foreach (TownData town in region.GetTownDatas()) {
					// The current town is excluded by reference comparison with the loaded-scenes
					// entry.
					if (town.TownBuildData.Built && town != _kingdom.LoadedScenesData.CurrentTown)
					{
						result.Add(town);
					}
				}
			}

			return result;
		}

		public void AddTownCurrency(TownData town, float deltaTime)
		{
			// Earnings and seconds accumulate across calls until the offline earnings are cleared,
			// as Reset does.
			town.OfflineTimeEarnings.Money += town.MoneyProductionPerSecond * deltaTime;
			town.OfflineTimeEarnings.Glory += town.GloryProductionPerSecond * deltaTime;
			town.OfflineTimeEarnings.Seconds += deltaTime;
		}

		public void CalculateProductionPerSecond()
		{
			foreach (var region in _kingdom.GetRegionDatas())
			{
				foreach (var town in region.GetTownDatas())
				{
					CalculateProductionPerSecond(town);
				}
			}
		}

		public void CalculateProductionPerSecond(TownData town)
		{
			double totalRateMoney = 0.0f;
			double totalRateGlory = 0.0f;

			foreach (var producer in town.GetProducerDatas())
			{
				// ignore, if output is not yet unlocked
				if (producer.OutputLevel <= 0)
				{
					continue;
				}

				// Ticks per second: 2 labour per second against 4 labour per tick gives 0.5, so 10
				// money per tick adds 5 money per second.
				double scaleFactor = producer.ConstantLabourPerSecond / producer.LabourNeededPerTick;
				totalRateMoney += scaleFactor * producer.ConstantMoneyPerTick;
				totalRateGlory += scaleFactor * producer.ConstantGloryPerTick;
			}

			town.MoneyProductionPerSecond = totalRateMoney;
			town.GloryProductionPerSecond = totalRateGlory;
		}

		public void Reset(TownData town)
		{
			town.SetCurrency(SoftCurrency.Glory, 0);
			town.SetCurrency(SoftCurrency.Money, _configService.TownTemplateStartMoney(town));
			town.SetCurrency(SoftCurrency.Worker, _configService.TownTemplateStartWorker(town));
			town.Level = 0;

			town.DistributeWorkersUnlocked = false;
			town.TownHallUnlocked = false;
			town.MultiBuildUnlocked = false;

			town.GloryProductionPerSecond = 0; 
			town.MoneyProductionPerSecond = 0;

			// A selected producer view model stays selected; any other selection is cleared.
			if (!(town.ObjectSelectionData.SelectedObject is ProducerViewModel))
			{
				town.ObjectSelectionData.SelectedObjectSelectableID = string.Empty;
				town.ObjectSelectionData.SelectedObject = null;
			}

			town.OfflineTimeEarnings.Clear ();

			// The keys are copied to a list so the dictionary can be written during the loop
			// without invalidating its enumerator.
			foreach(SoftCurrency currency in town.TotalEarnedCurrencies.Keys.ToList())
			{
				town.TotalEarnedCurrencies[currency] = 0f;
			}

			foreach(SoftCurrency currency in town.TotalSpentCurrencies.Keys.ToList())
			{
				town.TotalSpentCurrencies[currency] = 0f;
			}

            town.LevelUpBonusData.LevelOfLastBonus = 0;
		}
	}
}
