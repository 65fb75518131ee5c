/*
 * Shows or hides a panel according to the reward entry's claim state, re-evaluated at Start and on
 * each Claimable or Claimed change.
 */
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Handles the boss town reward display Panel and it's visibility
    /// </summary>
    public class BossTownRewardViewDisplayer : MonoBehaviour
    {
        [SerializeField]
        private BossTownRewardEntry _rewardEntry;

        [SerializeField]
        private RectTransform _panel;

        [SerializeField]
        private bool _showOnClaimable;

        [SerializeField]
        private bool _showOnClaimed;

        [SerializeField]
        private bool _showOnNotClaimableAndNotClaimed = true;

        protected virtual void Start()
        {
            _rewardEntry.OnClaimableChange += updateView;
            _rewardEntry.OnClaimedChange += updateView;
            updateView();
        }

        protected virtual void Reset()
        {
            _panel = GetComponent<RectTransform>();
        }

        protected virtual void OnDestroy()
        {
            _rewardEntry.OnClaimableChange -= updateView;
            _rewardEntry.OnClaimedChange -= updateView;
        }

        private void updateView()
        {
            // The three terms cover three non-overlapping states: claimable but unclaimed,
            // claimed, and neither. With the defaults, where only the last flag is set, the panel
            // hides as soon as the reward becomes claimable and stays hidden once it is claimed.
            bool showPanel = (_showOnClaimable && _rewardEntry.Claimable && !_rewardEntry.Claimed)
                             || (_showOnClaimed && _rewardEntry.Claimed)
                             || (_showOnNotClaimableAndNotClaimed && !_rewardEntry.Claimable && !_rewardEntry.Claimed);

            _panel.gameObject.SetActive(showPanel);
        }
    }
}
