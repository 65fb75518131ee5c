/*
 * Takes the boss-town type from the popup's data into _bossTownType before running the base Start.
 */
using UnityEngine;

namespace ElleLin
{
    public class RewardPopupAddBossTownTimeButton : AddBossTownTimeButton
    {
        [SerializeField]
        private BossTownRewardsPopup _popup;

        protected override void Start()
        {
            _bossTownType = _popup.BossTownData.BossTownType;
            base.Start();
        }
    }
}
