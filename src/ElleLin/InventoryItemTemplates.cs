/*
 * Asset collection of item templates, looked up by type name through GetPrefabOf.
 */
using UnityEngine;

namespace ElleLin
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "InventoryItemTemplates", menuName = "King's Glory/Inventory/InventoryItemTemplates")]
    public class InventoryItemTemplates : IdentifiablePrefabCollection<InventoryItemTemplate> { }
}
