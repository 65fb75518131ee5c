/*
 * This is the persisted rating state, serialized with FullSerializer under the version tag
 * RatingData_v1. A new instance has no rating, is not yet rated and has no handled show
 * conditions.
 */
using UnityEngine;
using System.Collections.Generic;
using FullSerializer;

namespace ElleLin
{
    [fsObject("RatingData_v1")]
    public class RatingData
    {
        /// <summary>
        /// This evaluates to the type name, RatingData, and is used as the save key.
        /// </summary>
        public static readonly string SerializationKey = typeof(RatingData).Name;

        public RatingData()
        {
            HandledShowConditions = new List<string>();
            AlreadyRated = false;
            Rating = null;
        }

        [SerializeField] public int? Rating { get; set; }

        [SerializeField] public bool AlreadyRated { get; set; }

        /// <summary>
        /// This holds the instance IDs, as strings, of conditions that have already been processed
        /// for the popup.
        /// </summary>
        [SerializeField] public List<string> HandledShowConditions { get; private set; }
    }
}
