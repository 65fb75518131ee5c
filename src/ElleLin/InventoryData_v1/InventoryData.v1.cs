/*
 * Earlier inventory model, kept so FullSerializer can still read saves tagged with its version
 * string and hand them to the current model's upgrade constructor.
 */
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

namespace ElleLin.InventoryData_v1
{
    [fsObject(VersionString = "InventoryData_v1")]
    public class InventoryData
    {
        public static readonly string SerializationKey = "InventoryData";

        [field: SerializeField]
        public Dictionary<int, InventoryItemData> InventoryObjects { get; private set; }

        public InventoryData()
        {
            InventoryObjects = new Dictionary<int, InventoryItemData>();
        }
    }
}
