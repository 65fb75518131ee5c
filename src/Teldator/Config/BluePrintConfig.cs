/*
 * Describes a blueprint: an id, a producer boost, sprite and index numbers, an assembly time, and
 * numbered parts that each carry a rarity and a drop flag. Json.NET fills only the [JsonProperty]
 * fields and keeps field defaults where the JSON is silent. The int indexer looks up a part by
 * number, and ToString walks Parts through that indexer to list every part.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Teldator.Config
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class BluePrintPartConfig
    {
        /// <summary>
        /// Rarity defaults to 1 and canDrop to true, so a part the JSON never mentions is droppable
        /// at rarity 1.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private int rarity = 1;
        [JsonProperty]
        [SerializeField]
        private bool canDrop = true;

        public int Rarity
        {
            get
            {
                return rarity;
            }
        }

        public bool CanDrop
        {
            get
            { return canDrop; }
        }

        public override string ToString()
        {
            return string.Format("[CanDrop : {0}] [Rarity : {1}]", canDrop.ToString(), rarity.ToString());
        }
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class BluePrintConfig
    {
        [JsonProperty]
        [SerializeField]
        private string id = "bluePrint";
        /// <summary>
        /// Producer Boost.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private float producerBoost = 2f;

        [JsonProperty]
        [SerializeField]
        private int sprite;

        [JsonProperty]
        [SerializeField]
        private int index;

        [JsonProperty]
        [SerializeField]
        private int timeToAssemble = 60;

        /// <summary>
        /// Json.NET reuses this dictionary. Parts given in JSON replace the same numbered defaults
        /// or add new numbers, and any of parts 0 to 3 left out stay as default parts.
        /// </summary>
        [JsonProperty]
        [SerializeField]
        private Dictionary<int, BluePrintPartConfig> parts = new Dictionary<int, BluePrintPartConfig>()
            {
                { 0, new BluePrintPartConfig()},
                { 1, new BluePrintPartConfig()},
                { 2, new BluePrintPartConfig()},
                { 3, new BluePrintPartConfig()}
            };

        public string Id
        {
            get
            {
                return id;
            }
        }

        public float ProducerBoost
        {
            get
            {
                return producerBoost;
            }
        }

        /// <summary>
        /// Returns the live key collection, so enumerating it while the dictionary is being changed
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerable<int> Parts
        {
            get
            {
                return parts.Keys;
            }
        }

        public int Sprite
        {
            get
            {
                return sprite;
            }
        }

        public int TimeToAssemble
        {
            get { return timeToAssemble; }
        }

        public int Index {
            get { return index; }
        }

        /// <summary>
        /// Returns null instead of throwing when the part number is absent. Callers passing numbers
        /// not taken from Parts must check for null.
        /// </summary>
        public BluePrintPartConfig this[int index]
        {
            get
            {
                BluePrintPartConfig config = null;
                this.parts.TryGetValue(index, out config);
                return config;
            }
        }

        /// <summary>
        /// The builder starts with the id, and the first AppendLine continues that same line, so id
        /// and boost share it. With defaults the text begins "bluePrint[Boost : 2]", then "[Part 0
        /// : [CanDrop : True] [Rarity : 1]]" and so on up to part 3. Every key from Parts is found
        /// by the indexer, so the nested ToString never sees null.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder(id);
            sb.AppendLine(string.Format("[Boost : {0}]", this.producerBoost.ToString()));
            foreach (var item in Parts)
            {
                sb.AppendLine(string.Format("[Part {0} : {1}]", item.ToString(), this[item].ToString()));
            }
            return sb.ToString();
        }
    }
}
