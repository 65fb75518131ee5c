/*
 * Copies the popup's boss-town type into the inherited _bossTownType, then runs the base OnEnable.
 */
using UnityEngine;

namespace ElleLin
{
    public class BossTownRewardPopupMaxLevel : BossTownMaxLevel
    {
        [SerializeField]
        private BossTownRewardsPopup _popup;
        
        protected override void OnEnable()
        {
            _bossTownType = _popup.BossTownData.BossTownType;
            base.OnEnable();
        }
    }
}
