/*
 * Configuration for one town: producer formulas keyed by building name, plus a template and a
 * layout. The constructor fills in defaults, so a new instance is complete on its own. The indexer
 * reads or replaces a producer entry and throws KeyNotFoundException for a name not in the
 * dictionary.
 */
namespace Teldator.Config
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class TownConfig
    {
        [JsonProperty]
        [SerializeField]
        private Dictionary<string, ProducerConfig> producers;

        [JsonProperty]
        [SerializeField]
        private TemplateConfig template;

        [JsonProperty]
        [SerializeField]
        private LayoutConfig layout;

        public TownConfig()
        {
            // Each key gets its own ProducerConfig, so editing one entry leaves the others
            // untouched. Variant keys such as FarmTutorial or BakeryNoInput are separate entries.
            // With Json.NET's default object reuse, keys in the data overwrite these defaults and
            // missing keys keep them.
            this.producers = new Dictionary<string, ProducerConfig>
            {
                {"Farm", new ProducerConfig()},
                {"FarmTutorial", new ProducerConfig()},
                {"Mill", new ProducerConfig()},
                {"MillTutorial", new ProducerConfig()},
                {"Bakery", new ProducerConfig()},
                {"BakeryTutorial", new ProducerConfig()},
                {"BakeryNoInput", new ProducerConfig()},
                {"Woodcutter", new ProducerConfig()},
                {"WoodcutterTutorial", new ProducerConfig()},
                {"Sawmill", new ProducerConfig()},
                {"SawmillTutorial", new ProducerConfig()},
                {"Mine", new ProducerConfig()},
                {"Smith", new ProducerConfig()},
                {"Well", new ProducerConfig()},
                {"Church", new ProducerConfig()},
                {"Inventor", new ProducerConfig()},
                {"Tavern", new ProducerConfig()},
                {"TavernOnlyWineInput", new ProducerConfig()},
                {"Casino", new ProducerConfig()},
                {"SheepFarm", new ProducerConfig()},
                {"SheepFarmNoInput", new ProducerConfig()},
                {"Bank", new ProducerConfig()},
                {"BankOnlyLuckInput", new ProducerConfig()},
                {"Medic", new ProducerConfig()},
                {"MedicOnlyDrunksInput", new ProducerConfig()},
                {"Alchemist", new ProducerConfig()},
                {"AlchemistNoInput", new ProducerConfig()},
                {"Fisher", new ProducerConfig()},
                {"Tailor", new ProducerConfig()},
                {"Artist", new ProducerConfig()},
                {"ArtistOnlyHealthInput", new ProducerConfig()},
                {"InventorWithoutInput", new ProducerConfig()},
            };
            // Created here so that Template and Layout are non-null on a freshly constructed town.
            this.template = new TemplateConfig();
            this.layout = new LayoutConfig();
        }

        public LayoutConfig Layout
        {
            get { return this.layout; }
        }

        public TemplateConfig Template
        {
            get { return this.template; }
        }

        public ProducerConfig this[string index]
        {
            get { return this.producers[index]; }
            set { this.producers[index] = value; }
        }
    }
}
