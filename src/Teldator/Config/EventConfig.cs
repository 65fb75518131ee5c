/*
 * Holds event timing and reward settings. Fields are opt-in JSON properties that Unity also
 * serializes, so they can come from JSON data or the inspector; the initializers hold whenever the
 * data leaves a field out. Values are exposed read-only.
 */
namespace Teldator.Config
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class EventConfig
    {
        [JsonProperty]
        [SerializeField]
        private Vector2 firstStart = new Vector2(2f * 60, 2f * 60);

        [JsonProperty]
        [SerializeField]
        private Vector2 nextStart = new Vector2(3 * 60, 6 * 60);

        [JsonProperty]
        [SerializeField]
        private float diamondChance = 0.03f;

        /// <summary>
        /// Evaluated through Expression.Evaluate with x substituted, e.g. x = 2 gives 0.97^2 =
        /// 0.9409 and x = 0 gives 1; an override stored for (int)x takes precedence over the
        /// formula.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Expression diamondChanceReduction = new Expression("0.97^x");

        [JsonProperty]
        [SerializeField]
        private float duration = 15;

        [JsonProperty]
        [SerializeField]
        private float levelBonus = 3;

        [JsonProperty]
        [SerializeField]
        private float workerBonus = 3;

        [JsonProperty]
        [SerializeField]
        private float bonusDuration = 2;

        [JsonProperty]
        [SerializeField]
        private int diamondCostsForAdditionalDuration = 5;

        public Vector2 FirstStart
        {
            get { return this.firstStart; }
        }

        public Vector2 NextStart
        {
            get { return this.nextStart; }
        }

        public float DiamondChance
        {
            get { return this.diamondChance; }
        }

        public Expression DiamondChanceReduction
        {
            get { return this.diamondChanceReduction; }
        }

        public float Duration
        {
            get { return this.duration; }
        }

        public float LevelBonus
        {
            get { return this.levelBonus; }
        }

        public float WorkerBonus
        {
            get { return this.workerBonus; }
        }

        public float BonusDuration
        {
            get { return this.bonusDuration; }
        }

        public int DiamondCostsForAdditionalDuration
        {
            get { return this.diamondCostsForAdditionalDuration; }
        }
    }
}
