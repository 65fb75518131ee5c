/*
 * A tutorial notification subtype that only passes its NotificationType on to
 * GeneralNotificationData.
 */
using UnityEngine;

namespace ElleLin
{
    public class TutorialNotificationData : GeneralNotificationData
    {
        public TutorialNotificationData(NotificationType type) : base(type)
        {
        }
    }
}
