/*
 * A component holding a ProducerData and an AnimatedButton as public fields.
 */
using UnityEngine;

namespace ElleLin
{
    public class ProducerUpgradeShopNotificationContentData : MonoBehaviour
    {
        public ProducerData ProducerData;
        public AnimatedButton Button;
    }
}
