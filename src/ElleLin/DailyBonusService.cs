/*
 * Creates daily bonus cards and claims their rewards. A new card gets one reward per entry in the
 * card template's type list, each drawn by weighted random choice from the config list for that
 * type, and the indices of hidden types are recorded. Bought and monthly cards differ only in
 * their flag, and both expire after the configured life period, or after 300 seconds with cheats
 * on. Claim grants the next unclaimed reward and locks the card until the next day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class DailyBonusService
	{
		private ConfigService _configService;
		private DailyBonusCardTemplate _dailyBonusCardTempalte;
		private RewardService _rewardService;
		private CheatService _cheatService;
		private System.Random _random;

		[Inject]
		private void Construct(ConfigService configService, DailyBonusCardTemplate dailyBonusCardTempalte, RewardService rewardService,
			CheatService cheatService)
		{
			_configService = configService;
			_dailyBonusCardTempalte = dailyBonusCardTempalte;
			_rewardService = rewardService;
			_cheatService = cheatService;
			_random = new System.Random();
		}

		public void AddBoughtDailyBonusCardDatas(DailyBonusData data, int amount)
		{
			List<DailyBonusCardData> cardDatas = new List<DailyBonusCardData>();
			for(int i = 0; i < amount; i++)
			{
				cardDatas.Add(CreateBoughtDailyBonusCardData());
			}
			// All new cards are handed over in one call; an amount of zero or less passes an empty
			// list.
			data.AddBoughtBonusCards(cardDatas);
		}

		public DailyBonusCardData CreateBoughtDailyBonusCardData()
		{
            double lifePeriodInSeconds = _cheatService.CheatsEnabled ? 300 : _configService.DailyBonusCardLifePeriodInSeconds;
			var expiresOn = TimeSyncService.Instance.Now + TimeSpan.FromSeconds(lifePeriodInSeconds);
			return createDailyBonusCardData(expiresOn, false);
		}

		public DailyBonusCardData CreateMonthlyDailyBonusCardData()
		{
			double lifePeriodInSeconds = _cheatService.CheatsEnabled ? 300 : _configService.DailyBonusCardLifePeriodInSeconds;
			var expiresOn = TimeSyncService.Instance.Now + TimeSpan.FromSeconds(lifePeriodInSeconds);
			return createDailyBonusCardData(expiresOn, true);
		}

		public void Remove(DailyBonusCardData cardData, DailyBonusData dailyBonusData)
		{
			// Cards not in the bought list are ignored.
			if (!dailyBonusData.BoughtDailyBonusCards.Contains(cardData))
			{
				return;
			}
			dailyBonusData.RemoveBoughtBonusCards(new List<DailyBonusCardData>() { cardData });
		}

		private DailyBonusCardData createDailyBonusCardData(DateTime expiresOn, bool monthlyCard)
		{
			List<RewardConfig> rewards = new List<RewardConfig>();
			List<int> indecesOfHiddenRewards = new List<int>();

			int i = 0;
			foreach (DailyBonusRewardType type in _dailyBonusCardTempalte.DailyBonusRewardTypes)
			{
				rewards.Add(chooseReward(chooseDailyRewardConfigs(type)));
				if(type == DailyBonusRewardType.SmallHidden || type == DailyBonusRewardType.MediumHidden)
				{
					indecesOfHiddenRewards.Add(i);
				}
				i++;
			}

			return new DailyBonusCardData(TimeSyncService.Instance.Now, expiresOn, rewards, monthlyCard, indecesOfHiddenRewards);
		}

		private List<DailyRewardConfig> chooseDailyRewardConfigs(DailyBonusRewardType type)
		{
			switch(type)
			{
				case DailyBonusRewardType.SmallRevealed:
				{
					return _configService.DailyBonusSmallRevealedRewards;
				}
				case DailyBonusRewardType.SmallHidden:
				{
					return _configService.DailyBonusSmallRevealedRewards;
				}
				case DailyBonusRewardType.MediumRevealed:
				{
					return _configService.DailyBonusMediumRevealedRewards;
				}
				case DailyBonusRewardType.MediumHidden:
				{
					return _configService.DailyBonusMediumHiddenRewards;
				}
				case DailyBonusRewardType.LargeRevealed:
				{
					return _configService.DailyBonusLargeRewards;
				}
				default:
				{
					throw new System.ArgumentException(string.Format("The DailyBonusRewardType {0} is not handled by chooseDailyRewardConfigs()", type));
				}
			}
		}

		private RewardConfig chooseReward(List<DailyRewardConfig> dailyRewardConfigs)
		{
			// Weighted pick: draw a number from 0 to the frequency sum inclusive, then return the
			// first config whose running sum reaches it. Example: frequencies 1 and 3 give a sum
			// of 4, so draws 0 or 1 choose the first config and draws 2 to 4 choose the second. An
			// empty list makes First throw.
			int maxRandom = dailyRewardConfigs.Sum(c => c.Frequency);
			int randomNum = _random.Next(0, maxRandom + 1);

			RewardConfig reward = null;
			int current = 0;
			reward = dailyRewardConfigs.First(c =>
			{
				current += c.Frequency;

				if (current >= randomNum)
				{
					return true;
				}
				return false;
			}).Reward;

			return reward;
		}

		public bool Claim(DailyBonusCardData dailyBonusCardData)
		{
			if(dailyBonusCardData.Expired)
			{
				return false;
			}

			// The reward at index RewardsClaimedAmount is the next unclaimed one; for example,
			// with 2 claimed, Rewards[2] is granted and the count becomes 3.
			_rewardService.ClaimReward(dailyBonusCardData.Rewards[dailyBonusCardData.RewardsClaimedAmount]);

			dailyBonusCardData.DailyBonusClaimable = false;
			// Without cheats, the next reward unlocks at the start of the next day counted from
			// Today, not 24 hours after this claim; with cheats, it unlocks after 3 seconds.
			dailyBonusCardData.NextRewardOn = !_cheatService.CheatsEnabled ? TimeSyncService.Instance.Today + TimeSpan.FromDays(1) : TimeSyncService.Instance.Now + TimeSpan.FromSeconds(3);
			dailyBonusCardData.RewardsClaimedAmount++;
			return true;
		}
	}
}
