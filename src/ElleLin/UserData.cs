using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// What belongs to the player rather than to a town: bonuses, ads, blueprints, settings,
    /// achievements and VIP points. Saved inside KingdomData.
    /// </summary>
    [fsObject("UserData_v1")]
    public class UserData
    {
        /// <summary>
        /// A fresh instance on every read, so no two kingdoms share one.
        /// </summary>
        public static UserData New
        {
            get { return new UserData(); }
        }

        [SerializeField]
        public VideoAdData VideoAdData { get; set; }
        [SerializeField]
        public EventfulDays EventfulDays { get; set; }
        [SerializeField]
        public ProductionBonus ProductionBonus { get; set; }
        [SerializeField]
        public bool VideoAdsPermited { get; set; }
        [SerializeField]
        public bool StarterPackPurchased { get; set; }
        [SerializeField]
        public BluePrintsData BluePrints { get; set; }
        [SerializeField]
        public SoundSettings SoundSettings { get; set; }
        [SerializeField]
        public AccountData Account { get; set; }
        [SerializeField]
        public AchievementsData Achievements { get; set; }
        [SerializeField]
        public GameStarts GameStarts { get; set; }
        [SerializeField]
        public VIPData VIP { get; set; }

        public UserData()
        {
            VideoAdData = new VideoAdData();
            EventfulDays = new EventfulDays();
            ProductionBonus = new ProductionBonus();
            VideoAdsPermited = false;
            StarterPackPurchased = false;
            BluePrints = new BluePrintsData();
            SoundSettings = new SoundSettings();
            Account = new AccountData();
            Achievements = new AchievementsData();
            GameStarts = new GameStarts();
            VIP = new VIPData();
        }
    }
}
