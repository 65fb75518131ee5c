/*
 * Asset collection of InventoryItem prefabs, identified by their construction option name.
 */
using UnityEngine;

namespace ElleLin
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "InventoryItems", menuName = "King's Glory/Inventory/InventoryItems")]
    public class InventoryItems : IdentifiablePrefabCollection<InventoryItem> { }
}
