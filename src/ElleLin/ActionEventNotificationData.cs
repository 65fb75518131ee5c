/*
 * Town notification that also carries the ProducerTemplate it concerns. The target is set once in
 * the constructor and has no public setter.
 */
namespace ElleLin
{
    using CalraNex;
    using UnityEngine;

    public class ActionEventNotificationData : TownNotificationData
    {
        public ActionEventNotificationData(ProducerTemplate target, NotificationType type, TownData townData) : base(type, townData)
        {
            Target = target;
        }

        public ProducerTemplate Target { get; private set; }
    }
}
