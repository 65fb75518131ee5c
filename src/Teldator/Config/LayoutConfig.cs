/*
 * Per-town formulas, each an Expression evaluated with x substituted. JSON data or the inspector
 * can replace any of them.
 */
namespace Teldator.Config
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class LayoutConfig
    {
        [JsonProperty]
        [SerializeField]
        private Expression gloryToLevel = new Expression("x^2*10+100");

        [JsonProperty]
        [SerializeField]
        private Expression workersGained = new Expression("x*0.5+1");

        [JsonProperty]
        [SerializeField]
        private Expression moneyGained = new Expression("x^2*100+100");

        [JsonProperty]
        [SerializeField]
        private Expression diamondsGained = new Expression("3");

        [JsonProperty]
        [SerializeField]
        private Expression diamondsRequiredForBonus = new Expression("x*0.25+1");

        [JsonProperty]
        [SerializeField]
        private Expression moneyGainedFromBonus = new Expression("x^2*100+100");

        [JsonProperty]
        [SerializeField]
        private Expression workersGainedFromBonus = new Expression("x*0.5+1");

        public Expression GloryToLevel
        {
            get { return this.gloryToLevel; }
        }

        public Expression WorkersGained
        {
            get { return this.workersGained; }
        }

        public Expression MoneyGained
        {
            get { return this.moneyGained; }
        }

        public Expression DiamondsGained
        {
            get { return this.diamondsGained; }
        }

        public Expression DiamondsRequiredForBonus
        {
            get { return this.diamondsRequiredForBonus; }
        }

        public Expression MoneyGainedFromBonus
        {
            get { return this.moneyGainedFromBonus; }
        }

        public Expression WorkersGainedFromBonus
        {
            get { return this.workersGainedFromBonus; }
        }
    }
}
