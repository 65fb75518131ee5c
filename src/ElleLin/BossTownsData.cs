using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The saved boss towns, one BossTownData per boss town type. The fsObject name is the stored
    /// version tag.
    /// </summary>
    [fsObject("BossTownsData_v1")]
    public class BossTownsData
    {
        /// <summary>
        /// Storage key is the class name, so renaming the class moves where the data is saved.
        /// </summary>
        public static readonly string SerializationKey = typeof(BossTownsData).Name;

        public BossTownsData()
        {
            Data = new List<BossTownData>();
        }

        [SerializeField]
        public List<BossTownData> Data { get; private set; }

        /// <summary>
        /// Null when no boss town of the type is stored.
        /// </summary>
        public BossTownData GetBossTownData(BossTownType type)
        {
            return Data.FirstOrDefault(data => data.BossTownType == type);
        }
    }
}
