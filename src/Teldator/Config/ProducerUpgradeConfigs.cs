/*
 * Maps each producer type to its upgrade settings. The dictionary is pre-filled with one default
 * entry per listed type, and each entry carries its own array of visual upgrade thresholds.
 * Because every entry is a separate instance, changing one producer's thresholds leaves the others
 * alone. The map and the arrays are exposed directly, so callers share and can change the live
 * data.
 */
namespace Teldator.Config
{
    [System.Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class ProducerUpgradeConfigs
    {
        /// <summary>
        /// Only the types listed here have an entry; indexing with any other producer type throws
        /// KeyNotFoundException.
        /// </summary>
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private System.Collections.Generic.Dictionary<ElleLin.ProducerType, ProducerUpgradeConfig>
            producerUpgradeConfigs = new System.Collections.Generic.Dictionary<ElleLin.ProducerType, ProducerUpgradeConfig>()
            {
                { ElleLin.ProducerType.Farm, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.FarmTutorial, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Mill, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.MillTutorial, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Bakery, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.BakeryNoInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.BakeryTutorial, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Woodcutter, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.WoodcutterTutorial, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Sawmill, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.SawmillTutorial, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Well, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Church, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Mine, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Smith, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Tavern, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.TavernOnlyWineInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Inventor, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.InventorWithoutInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Casino, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Fisher, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Alchemist, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.AlchemistNoInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Medic, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.MedicOnlyDrunksInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.SheepFarm, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.SheepFarmNoInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Tailor, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Artist, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.ArtistOnlyHealthInput, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.Bank, new ProducerUpgradeConfig() },
                { ElleLin.ProducerType.BankOnlyLuckInput, new ProducerUpgradeConfig() }
            };

        /// <summary>
        /// Returns the live dictionary, not a copy, so any edit made through it changes this
        /// config.
        /// </summary>
        public System.Collections.Generic.Dictionary<ElleLin.ProducerType, ProducerUpgradeConfig> Configs
            => this.producerUpgradeConfigs;
    }

    [System.Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class ProducerUpgradeConfig
    {
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private int[] visualUpgradeLevel = new int[] { 1, 15, 100 };

        public int[] VisualUpgradeLevel => this.visualUpgradeLevel;
    }
}
