/*
 * Root of the game config: a versioned set of section objects, each serialized through Json.NET's
 * opt-in members and Unity's SerializeField. Every section field starts as a fresh default
 * instance, so a newly built Config is complete before any data is applied. The only constructor
 * takes the version; Json.NET passes the version through it and then fills the sections.
 * ConfigLoader reads ConfigVersion from the cached copy to decide whether the cached config is
 * still active.
 */
using System;


namespace Teldator.Config
{
    [Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class Config
    {
        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private Version configVersion = new Version(0, 0, 0);

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private KingdomConfig kingdom = new KingdomConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private AdsConfig ads = new AdsConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private CurrencyConfig currency = new CurrencyConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private PowerUpConfig powerUps = new PowerUpConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private ProductionConfig production = new ProductionConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private EventConfig events = new EventConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private TapConfig taps = new TapConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private AchievementsConfig achievements = new AchievementsConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private GlobalTownConfig globalTownConfig = new GlobalTownConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private VIPConfig vipConfig = new VIPConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private BossTownConfigs bossTownConfigs = new BossTownConfigs();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private ManagerConfig managerConfig = new ManagerConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private TutorialsConfig tutorialsConfig = new TutorialsConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private DailyBonusConfig dailyBonusConfig = new DailyBonusConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private BluePrintsConfig bluePrintsConfig = new BluePrintsConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private ProducerUpgradeConfigs producerUpgradeConfigs = new ProducerUpgradeConfigs();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private BackendConfig backendConfig = new BackendConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private WorkerManagerConfig workerManagerConfig = new WorkerManagerConfig();

        [Newtonsoft.Json.JsonProperty]
        [UnityEngine.SerializeField]
        private SilentSaveConfig silentSaveConfig = new SilentSaveConfig();

        /// <summary>
        /// Only the version is set here; every section keeps its initializer default.
        /// </summary>
        public Config(Version configVersion)
        {
            this.configVersion = configVersion;
        }

        public KingdomConfig Kingdom
            => this.kingdom;

        public AdsConfig Ads
            => this.ads;

        public CurrencyConfig Currency
            => this.currency;

        public PowerUpConfig PowerUps
            => this.powerUps;

        public ProductionConfig Production
            => this.production;

        public EventConfig Events
                 => this.events;

        public TapConfig Taps
                 => this.taps;

        public AchievementsConfig Achievements
                 => this.achievements;

        public GlobalTownConfig GlobalTownConfig
                 => this.globalTownConfig;

        public VIPConfig VipConfig
                 => this.vipConfig;

        public Version ConfigVersion
                 => this.configVersion;

        public BossTownConfigs BossTownConfigs => this.bossTownConfigs;

        public ManagerConfig ManagerConfig => this.managerConfig;

        public TutorialsConfig TutorialsConfig => this.tutorialsConfig;

        public DailyBonusConfig DailyBonusConfig => this.dailyBonusConfig;

        public BluePrintsConfig BluePrintsConfig => this.bluePrintsConfig;

        public ProducerUpgradeConfigs ProducerUpgradeConfigs => this.producerUpgradeConfigs;

        public BackendConfig BackendConfig => this.backendConfig;
        public WorkerManagerConfig WorkerManagerConfig => this.workerManagerConfig;

        public SilentSaveConfig SilentSaveConfig => this.silentSaveConfig;

        /// <summary>
        /// Changes this instance rather than making a copy. The instance stores a Version newly
        /// built from the argument's three parts, not the argument itself, and is returned so calls
        /// can be chained.
        /// </summary>
        public Config WithVersion(Version configVersion)
        {
            this.configVersion = new Version(configVersion.Major, configVersion.Minor, configVersion.Increment);
            UnityEngine.Debug.Log("with version " + this.configVersion.ToString());
            return this;
        }
    }
}
