/*
 * On every frame, shows the controlled object for an unclaimed reward whose index lies beyond what
 * can still be claimed before the card expires.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class ShowOnDailyBonusRewardUnreachable : MonoBehaviour
    {
        CheatService _cheatService;
        [SerializeField]
        DailyBonusRewardEntry _entry;
        [SerializeField]
        GameObject _objectToControl;

        [Inject]
        void Construct(CheatService cheatService)
        {
            _cheatService = cheatService;
        }

        protected virtual void Update()
        {
            checkActive();
        }

        void checkActive()
        {
            // Remaining time counts in days, or in 3-second steps when cheats are on: with 2
            // claimed and 1.5 days left the limit is 3.5, so Index 4 shows and Index 3 does not.
            bool show = _entry.Index > _entry.DailyBonusCardData.RewardsClaimedAmount
                + (_entry.DailyBonusCardData.ExpiresOn - TimeSyncService.Instance.Now).TotalSeconds
                / (_cheatService.CheatsEnabled ? 3 : TimeSpan.FromDays(1).TotalSeconds);
            // The second condition keeps entries below the claimed count hidden.
            _objectToControl.SetActive(show && _entry.Index >= _entry.DailyBonusCardData.RewardsClaimedAmount);
        }
    }
}
