/*
 * Time-warp calculations for towns and regions. Durations come from config, and the gain for a
 * currency is the town's per-second production times the duration, summed over a region's towns.
 * CalculateTime estimates the seconds a town needs to earn a sum of money. It steps through
 * level-ups whose glory thresholds and money amounts come from config.
 */
using System;
using System.Linq;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
	public class TimeWarpService
	{
		// constructor stuff
		ConfigService _configService;
		TownTemplateRepository _townTemplateRepository;

		public TimeWarpService(ConfigService configService, TownTemplateRepository townTemplateRepository)
		{
			_townTemplateRepository = townTemplateRepository;
            _configService = configService;
		}

        public float GetTownTimeWarpDuration()
		{
			return (float)_configService.PowerUpTimeWarpTownDuration;
		}

		public float GetRegionTimeWarpDuration()
		{
			return (float)_configService.PowerUpTimeWarpRegionDuration;
		}

		public double CalculateTownTimeWarpCurrencyGain(SoftCurrency currency, TownData town)
		{
			return CalculateCurrency(currency, town, GetTownTimeWarpDuration(), 1);
		}

		public double CalculateRegionTimeWarpCurrencyGain(SoftCurrency currency, RegionData region)
		{
            return CalculateRegionTimeWarpCurrencyGain(currency, region, GetRegionTimeWarpDuration());
		}

		public double CalculateRegionTimeWarpCurrencyGain(SoftCurrency currency, RegionData region, float duration)
		{
			// Each town uses its own production rate with the same duration and a factor of 1.
			return region.GetTownDatas().Sum<TownData>(t => CalculateCurrency(currency, t, duration, 1));
		}

		public double CalculateCurrency(SoftCurrency currency, TownData town, double time, float factor = 1.0f)
		{
			// A town that does not produce the currency yields 0 without multiplying.
			if(town.GetCurrencyProductionPerSecond(currency) == 0)
			{
				return 0;
			}
                
			double result = town.GetCurrencyProductionPerSecond(currency) * time * factor;

			return result;
		}

		#region Optimization related
		private double timeToLevel(int level, TownData town, double currentGlory)
		{
			string regionID = town.DataParent.RegionID.ToString();
			string townID = town.LocationID;

			double requiredGlory = _configService.TownLayoutGloryToLevel(regionID, townID, level);
			double leftGlory = requiredGlory - currentGlory;

			// The result is rounded up to whole seconds: needing 100 glory with 40 held at 7 per
			// second gives ceil(60 / 7) = 9.
			return Math.Ceiling(leftGlory / town.GloryProductionPerSecond);
		}

		private TownTemplate townTemplate(TownData town)
		{
			return _townTemplateRepository.GetTemplateOfLocation(town.LocationID);
		}

		private TownLayoutTemplate townLayout(TownData town)
		{
			return townTemplate(town).LayoutTemplate;
		}

		private double moneyForLevel(int level, TownData town)
		{
			string regionID = town.DataParent.RegionID.ToString();
			string townID = town.LocationID;

			return _configService.TownLayoutMoneyGained(regionID, townID, level);
		}

		private double moneyForUpgrade(ProducerData producer)
		{
			string regionID = producer.DataParent.DataParent.RegionID.ToString();
			string townID = producer.DataParent.LocationID;
			string producerType = ((ProducerType)producer.ProducerTypeID).ToString();

			// The cost is read at the producer's current output level and rounded up.
			return Math.Ceiling(_configService.ProducerMoneyCost(regionID, townID, producerType, producer.OutputLevel));
		}

		private double moneyRequired(ProducerData producer)
		{
			// Goes negative when the town already holds more money than the upgrade costs.
			return moneyForUpgrade(producer) - producer.DataParent.GetCurrency(SoftCurrency.Money);
		}
		#endregion

        // Usefull outside methods
        public bool CanTimeWarp(TownData town)
        {
            // Only the money rate is checked; glory production does not matter here.
            return town.MoneyProductionPerSecond > 0;     
        }

		public double CalculateTime(TownData town, double money)
		{
			// Zero money needs no time, and a town with no money income returns positive infinity
			// instead of looping.
			if (money == 0)
				return 0;

			double moneyRate = town.MoneyProductionPerSecond;
			if (moneyRate == 0)
				return double.PositiveInfinity;

			double gloryRate = town.GloryProductionPerSecond;
			gloryRate = Math.Floor(gloryRate);
            
			int level = town.Level;
			double time = 0;

			double gloryBefore = town.GetCurrency(SoftCurrency.Glory);
			
            // Each pass jumps to whichever comes first, the next level-up or the target. At 10
            // money per second, 100 needed and a level-up in 4 seconds: 4 seconds pass, 40 is
            // earned, and the remaining 60 is then reduced by the next level's configured money.
            while (money > 0)
			{
				double timeForLevelUp = timeToLevel(level, town, gloryBefore);
				double timeForMoney = Math.Ceiling(money / moneyRate);

				double timeUntilUpgrade = Math.Min(timeForLevelUp, timeForMoney);
				
                time += timeUntilUpgrade;
				money -= CalculateCurrency(SoftCurrency.Money, town, timeUntilUpgrade);

				// On a tie the money target is reached and the loop ends without a level-up.
				if (timeForLevelUp < timeForMoney)
				{
					level += 1;
					double moneyForNextLevel = moneyForLevel(level, town);
					money -= moneyForNextLevel;
					// Glory after a level-up is counted from zero at the new level.
					gloryBefore = 0;
				}
			}
            
			return time;
		}

		public double CalculateTime(TownData town, ProducerData producer)
		{
			return CalculateTime(town, moneyRequired(producer));
		}


	}
}
