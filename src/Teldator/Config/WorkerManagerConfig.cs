/*
 * Holds the worker manager bonus duration in hours (12 by default) and its factor (2 by default).
 */
namespace Teldator.Config
{
    [System.Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class WorkerManagerConfig
    {
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private float _bonusDurationInHours = 12;

        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private float _bonusFactor = 2;

        public float BonusDurationInHours => _bonusDurationInHours;
        public float BonusFactor => _bonusFactor;
    }
}
