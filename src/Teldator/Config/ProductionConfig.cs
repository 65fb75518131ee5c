/*
 * Flat production tuning numbers: offline production, ad and diamond-bought bonuses, daily bonus
 * uses, and default and bonus values. Every field is an opt-in JSON property that Unity also
 * serializes, and the class exposes them read-only, so only deserialized or inspector data can
 * change them.
 */
namespace Teldator.Config
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class ProductionConfig
    {
        [JsonProperty]
        [SerializeField]
        private float minimalEfficiency = 0;

        [JsonProperty]
        [SerializeField]
        private float offlineTimeProduction = 0.5f;

        [JsonProperty]
        [SerializeField]
        private float minimumOfflineDuration = 60;

        [JsonProperty]
        [SerializeField]
        private float adBonus = 2;

        [JsonProperty]
        [SerializeField]
        private float bonusUsePerDay = 3;

        [JsonProperty]
        [SerializeField]
        private float bonusTime = 14400;

        /// <summary>
        /// Here defaultValue and bonusValue are plain floats (1 and 2), whereas EventfulDaysConfig
        /// uses the same names for Vector2 pairs, so the two types cannot be swapped.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private float defaultValue = 1;

        [JsonProperty]
        [SerializeField]
        private float bonusValue = 2;

        /// <summary>
        /// Both diamond costs are ints, unlike the float fields above, and default to 10.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private int diamondCostsForAdBonus = 10;

        [JsonProperty]
        [SerializeField]
        private int diamondCostsOfflineEarningsBoost = 10;

        public float MinimalEfficiency
        {
            get { return this.minimalEfficiency; }
        }

        public float OfflineTimeProduction
        {
            get { return this.offlineTimeProduction; }
        }

        public float MinimumOfflineDuration
        {
            get { return this.minimumOfflineDuration; }
        }

        public float AdBonus
        {
            get { return this.adBonus; }
        }

        public float BonusUsePerDay
        {
            get { return this.bonusUsePerDay; }
        }

        public float BonusTime
        {
            get { return this.bonusTime; }
        }

        public float DefaultValue
        {
            get { return this.defaultValue; }
        }

        public float BonusValue
        {
            get { return this.bonusValue; }
        }

        public int DiamondCostsForAdBonus
        {
            get { return this.diamondCostsForAdBonus; }
        }

        public int DiamondCostsOfflineEarningsBoost
        {
            get { return this.diamondCostsOfflineEarningsBoost; }
        }
    }
}
