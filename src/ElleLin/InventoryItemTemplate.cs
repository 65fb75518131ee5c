/*
 * Editor-created asset holding, per item type, the description localisation id and the background
 * prefab. It is identified by the type's name, which is how InventoryService looks it up.
 */
using UnityEngine;

namespace ElleLin
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "InventoryItemTemplate", menuName = "King's Glory/Inventory/InventoryItemTemplate")]
    public class InventoryItemTemplate : ScriptableObject, IIdentifiable
    {
        [SerializeField]
        private InventoryItemType _type;

        [SerializeField]
        private string _descriptionTextLocaID;

        [SerializeField]
        private RectTransform _background;

        public InventoryItemType Type
        {
            get { return _type; }
        }

        public string DescriptionTextLocaID
        {
            get { return _descriptionTextLocaID; }
        }

        public RectTransform Background
        {
            get { return _background; }
        }

        /// <summary>
        /// Explicit implementation, so it can only be called through IIdentifiable.
        /// </summary>
        string IIdentifiable.GetIdentifier()
        {
            return _type.ToString();
        }
    }
}
