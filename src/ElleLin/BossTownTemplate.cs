using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Per boss town asset, looked up by type in BossTownTemplates: its name and popup text keys,
    /// the advisor picture, and the prefabs of its popup, notification and reset animation.
    /// </summary>
    [CreateAssetMenu(fileName = "BossTownTemplate", menuName = "BossTownTemplate")]
    public class BossTownTemplate : ScriptableObject
    {
        [SerializeField] private string _nameLocalisationKey = "_bossTown";
        [SerializeField] private string _addBossTownTimePopupDescriptionLocalisationKey;
        [SerializeField] private Sprite _additionalBossTownTimeAdvisor;
        [SerializeField] private BossTownRewardsPopup _bossTownRewardsPopupPrefab;
        [SerializeField] private BossTownNotification _bossTownNotificationPrefab;
        [SerializeField] private OneTimeUIAnimation _townResetAnimation;

        public string NameLocalisationKey => _nameLocalisationKey;

        public string AddBossTownTimePopupDescriptionLocalisationKey => _addBossTownTimePopupDescriptionLocalisationKey;

        public Sprite AdditionalBossTownTimeAdvisor => _additionalBossTownTimeAdvisor;

        public BossTownRewardsPopup BossTownRewardsPopupPrefab => _bossTownRewardsPopupPrefab;

        public BossTownNotification BossTownNotificationPrefab => _bossTownNotificationPrefab;

        public OneTimeUIAnimation TownResetAnimation => _townResetAnimation;
    }
}
