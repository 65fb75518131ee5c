/*
 * Shows the reward entry's level to reach as text, once at Start and again on each
 * OnLevelToReachChange, and unsubscribes on destroy.
 */
using TMPro;
using UnityEngine;

namespace ElleLin
{
    public class BossTownRewardLevelToReach : MonoBehaviour
    {
        [SerializeField]
        private BossTownRewardEntry _rewardEntry;

        [SerializeField]
        private TextMeshProUGUI _text;

        protected virtual void Start()
        {
            _rewardEntry.OnLevelToReachChange += updateView;
            updateView();
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it fills the text
        /// from the same GameObject.
        /// </summary>
        protected virtual void Reset()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        protected virtual void OnDestroy()
        {
            _rewardEntry.OnLevelToReachChange -= updateView;
        }

        private void updateView()
        {
            _text.text = _rewardEntry.LevelToReach.ToString();
        }
    }
}
