/*
 * Holds the saved inventory as a map from integer keys to item data, plus an active-item ID that
 * is not saved and raises PropertyChanged when it changes. FullSerializer reads it under the
 * version tag on the attribute. Saves tagged with the v1 tag are read as the v1 model and then
 * passed to the constructor that takes that model.
 */
using System.ComponentModel;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// PreviousModels makes FullSerializer upgrade old data through the constructor that takes the
    /// v1 model, so that constructor has to stay.
    /// </summary>
    [fsObject(VersionString = "InventoryData_v2", PreviousModels = new[] { typeof(InventoryData_v1.InventoryData) })]
    public class InventoryData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly string SerializationKey = "InventoryData";

        [field: SerializeField]
        public Dictionary<int, InventoryItemData> InventoryObjects { get; private set; }

        // Not serialized, so every load starts with an empty ID.
        [fsIgnore]
        public string CurrentlyActiveItemID
        {
            get { return this._currentlyActiveItemID; }
            set
            {
                // Skipping equal values keeps listeners from firing on assignments that change
                // nothing.
                if (_currentlyActiveItemID == value)
                    return;

                _currentlyActiveItemID = value;

                notifyPropertyChanged(ObservableOptions.CurrentlyActiveItemID);
            }
        }

        private string _currentlyActiveItemID;

        public InventoryData()
        {
            InventoryObjects = new Dictionary<int, InventoryItemData>();
            CurrentlyActiveItemID = string.Empty;
        }

        public InventoryData(InventoryData_v1.InventoryData formerData)
        {
            // Takes over the v1 dictionary instance itself rather than a copy.
            InventoryObjects = formerData.InventoryObjects;
            CurrentlyActiveItemID = string.Empty;
        }

        private void notifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Holds the property-name strings sent in PropertyChanged, so listeners can compare
        // against them.
        public class ObservableOptions
        {
            public static readonly string CurrentlyActiveItemID = "CurrentlyActiveItemID";
        }
    }
}
