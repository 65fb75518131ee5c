/*
 * Groups the daily bonus reward pools into five lists: small and medium are each split into
 * revealed and hidden, plus one large list. It also holds a diamond price for buying a reward and
 * a lifetime for the card. Each list holds DailyRewardConfig entries, each pairing a RewardConfig
 * with a frequency. All lists start empty and the getters return them live, so readers must cope
 * with an empty list when the JSON gives none.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class DailyBonusConfig
    {
        /// <summary>
        /// Json.NET reuses these lists and appends loaded items. Because they start empty, each
        /// ends up holding exactly the JSON contents.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private List<DailyRewardConfig> smallRevealedRewards = new List<DailyRewardConfig>();

        [JsonProperty]
        [SerializeField]
        private List<DailyRewardConfig> smallHiddenRewards = new List<DailyRewardConfig>();

        [JsonProperty]
        [SerializeField]
        private List<DailyRewardConfig> mediumRevealedRewards = new List<DailyRewardConfig>();

        [JsonProperty]
        [SerializeField]
        private List<DailyRewardConfig> mediumHiddenRewards = new List<DailyRewardConfig>();

        [JsonProperty]
        [SerializeField]
        private List<DailyRewardConfig> largeRewards = new List<DailyRewardConfig>();

		[JsonProperty]
		[SerializeField]
		private float buyDailyBonusRewardDiamondCosts = 100;

		/// <summary>
		/// 30 * 24 * 60 * 60 is 2592000, thirty days in seconds.
		/// </summary>
		[JsonProperty]
        [SerializeField]
        private float cardLifePeriodInSeconds = 30f * 24f * 60f * 60f;


        public List<DailyRewardConfig> SmallRevealedRewards
        {
            get
            {
                return smallRevealedRewards;
            }
        }

        public List<DailyRewardConfig> SmallHiddenRewards
        {
            get
            {
                return smallHiddenRewards;
            }
        }

        public List<DailyRewardConfig> MediumRevealedRewards
        {
            get
            {
                return mediumRevealedRewards;
            }
        }

        public List<DailyRewardConfig> MediumHiddenRewards
        {
            get
            {
                return mediumHiddenRewards;
            }
        }

        public List<DailyRewardConfig> LargeRewards
        {
            get
            {
                return this.largeRewards;
            }
        }

        public float CardLifePeriodInSeconds
        {
            get
            {
                return cardLifePeriodInSeconds;
            }
        }

		public float BuyDailyBonusRewardDiamondCosts
		{
			get
			{
				return buyDailyBonusRewardDiamondCosts;
			}
		}
	}
}
