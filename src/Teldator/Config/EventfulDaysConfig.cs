/*
 * Holds two Vector2 values and a bonus time, read from JSON or the inspector and exposed
 * read-only. When the data leaves them out they default to (0,0), (2,5) and 120.
 */
namespace Teldator.Config
{
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class EventfulDaysConfig
    {
        [JsonProperty]
        [SerializeField]
        private Vector2 defaultValue = new Vector2(0, 0);

        [JsonProperty]
        [SerializeField]
        private Vector2 bonusValue = new Vector2(2, 5);

        [JsonProperty]
        [SerializeField]
        private float bonusTime = 120;

        public Vector2 DefaultValue
        {
            get {
                return defaultValue;
            }
        }

        public Vector2 BonusValue
        {
            get {
                return bonusValue;
            }
        }

        public float BonusTime
        {
            get {
                return bonusTime;
            }
        }
    }
}
