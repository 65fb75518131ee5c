/*
 * Formula set for one producer type, each an Expression of x that JSON or the inspector can
 * replace. TownConfig keeps one of these per producer key. Several formulas default to plain x,
 * which returns its input unchanged unless an override applies.
 */
namespace Teldator.Config
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class ProducerConfig
    {
        [JsonProperty]
        [SerializeField]
        private Expression inputA = new Expression("x");

        [JsonProperty]
        [SerializeField]
        private Expression inputB = new Expression("x");

        [JsonProperty]
        [SerializeField]
        private Expression gloryOutput = new Expression("x^2*0.25+5");

        [JsonProperty]
        [SerializeField]
        private Expression moneyOutput = new Expression("x^2*0.5+10");

        [JsonProperty]
        [SerializeField]
        private Expression moneyCost = new Expression("x^2*2 + 30");

        [JsonProperty]
        [SerializeField]
        private Expression workerCost = new Expression("x");

        [JsonProperty]
        [SerializeField]
        private Expression labourNeeded = new Expression("x*10+200");

        [JsonProperty]
        [SerializeField]
        private Expression labourProduced = new Expression("x*10");

        [JsonProperty]
        [SerializeField]
        private Expression resourceOutput = new Expression("x");

        [JsonProperty]
        [SerializeField]
        private Expression resourceOutputPerWorker = new Expression("x");

        public Expression InputA
        {
            get { return this.inputA; }
        }

        public Expression InputB
        {
            get { return this.inputB; }
        }

        public Expression GloryOutput
        {
            get { return this.gloryOutput; }
        }

        public Expression MoneyOutput
        {
            get { return this.moneyOutput; }
        }

        public Expression MoneyCost
        {
            get { return this.moneyCost; }
        }

        public Expression WorkerCost
        {
            get { return this.workerCost; }
        }

        public Expression LabourNeeded
        {
            get { return this.labourNeeded; }
        }

        public Expression LabourProduced
        {
            get { return this.labourProduced; }
        }

        public Expression ResourceOutput
        {
            get { return this.resourceOutput; }
        }

        public Expression ResourceOutputPerWorker
        {
            get { return this.resourceOutputPerWorker; }
        }
    }
}
