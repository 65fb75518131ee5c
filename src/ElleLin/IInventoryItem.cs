using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// An item view that the inventory screens hang under their items hook.
    /// </summary>
    public interface IInventoryItem
    {
        void SetParent(Transform parent);
    }
}
