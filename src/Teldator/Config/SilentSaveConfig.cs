/*
 * Sets how often silent saves may happen, with a lower and an upper time bound, and lists the
 * tutorial ids after which a save is triggered.
 */
namespace Teldator.Config
{
    [System.Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class SilentSaveConfig
    {
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private float minTimeBetweenSaves = 5;

        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private float maxTimeBetweenSaves = 120;

        /// <summary>
        /// The ids must match tutorial identifiers exactly, since they are plain strings.
        /// </summary>
        [Newtonsoft.Json.JsonProperty, UnityEngine.SerializeField]
        private System.Collections.Generic.List<string> tutorialIdsAfterWhichToSave = new System.Collections.Generic.List<string>()
        {
            "ProduceTillUpgradePossible",
            "BuildMillFinger",
            "BuildWoodcutterFinger",
            "BuildSawmillFinger",
            "ReachTownLevel20Popup",
            "BuildUpSecondTown"
        };

        public float MinTimeBetweenSaves => minTimeBetweenSaves;
        public float MaxTimeBetweenSaves => maxTimeBetweenSaves;
        public System.Collections.Generic.List<string> TutorialIdsAfterWhichToSave => tutorialIdsAfterWhichToSave;
    }
}
