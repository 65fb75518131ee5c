/*
 * Starting state and build costs for a town template: starting workers and money, whether the
 * building exists at start or is unlocked, build cost and time, and the town hall unlock level.
 * Fields are opt-in JSON properties that Unity also serializes, exposed read-only.
 */
namespace Teldator.Config
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TemplateConfig
    {
        /// <summary>
        /// startWorker, buildOnStart and buildingUnlocked have no initializer, so they are 0 and
        /// false when the data leaves them out.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private int startWorker;

        [JsonProperty]
        [SerializeField]
        private bool buildOnStart;

        [JsonProperty]
        [SerializeField]
        private bool buildingUnlocked;

        [JsonProperty]
        [SerializeField]
        private float buildCost = 10;

        [JsonProperty]
        [SerializeField]
        private float buildTime = 60;

        [JsonProperty]
        [SerializeField]
        private float startMoney = 50;

        [JsonProperty]
        [SerializeField]
        private int townHallUnlockLevel = 15;

        public float BuildCost
        {
            get { return this.buildCost; }
        }

        public float BuildTime
        {
            get { return this.buildTime; }
        }

        public float StartMoney
        {
            get { return this.startMoney; }
        }

        public int StartWorker
        {
            get { return this.startWorker; }
        }

        public bool BuildOnStart
        {
            get { return this.buildOnStart; }
        }

        public bool BuildingUnlocked
        {
            get { return this.buildingUnlocked; }
        }

        public int TownHallUnlockLevel
        {
            get { return this.townHallUnlockLevel; }
        }
    }
}
