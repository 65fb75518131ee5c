/*
 * Takes the boss-town type from the linked notification into _bossTownType before running the base
 * Start.
 */
using UnityEngine;

namespace ElleLin
{
    public class NotificationAddBossTownTimeButton : AddBossTownTimeButton
    {
        [SerializeField]
        private BossTownNotification _notification;

        protected override void Start()
        {
            _bossTownType = _notification.BossTownType;
            base.Start();
        }
    }
}
