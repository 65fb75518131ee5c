/*
 * A ScriptableObject holding a serialized list of prefabs. GetPrefabOf returns the single prefab
 * whose GetIdentifier equals the requested identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    [Serializable]
    public class IdentifiablePrefabCollection<TPrefab>:ScriptableObject where TPrefab : IIdentifiable
    {
        public TPrefab GetPrefabOf(string identifier)
        {
            // Matching uses string Equals on each element's identifier, so it is case-sensitive.
            var matchingDataItems = _popupPrefabs
                .Where(o => o.GetIdentifier().Equals(identifier)).ToList();
            // No match throws a NullReferenceException carrying the identifier, and two or more
            // matches throw a general Exception.
            if (matchingDataItems.Count == 0)
                throw new NullReferenceException($"There is no Prefab for ID {identifier}");
            if (matchingDataItems.Count > 1)
                throw new Exception($"There are more than one Prefab registered with ID {identifier}");
            if (matchingDataItems[0] == null)
                throw new Exception($"The entry with ID {identifier} is null");
            return matchingDataItems[0];
        }

        [SerializeField] private List<TPrefab> _popupPrefabs;
    }
}
