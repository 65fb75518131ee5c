using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Screen and world positions of UI anchors and scene objects, keyed by ScreenPositionKey names,
    /// producer names or "RegionTown_{id}". Particle animations fly to and from these positions.
    /// </summary>
    public class ScreenPositionsRepository
    {
        private Dictionary<string, Positions> _positions = new Dictionary<string, Positions>();

        /// <summary>
        /// Adding an existing key replaces the earlier positions.
        /// </summary>
        public void AddPosition(string key, Vector2 screenPosition, Vector3 worldPosition)
        {
            _positions[key] = new Positions(screenPosition, worldPosition);
        }

        /// <summary>
        /// Removing an absent key does nothing.
        /// </summary>
        public void RemovePosition(string key)
        {
            _positions.Remove(key);
        }

        public bool HasKey(string key)
        {
            return _positions.ContainsKey(key);
        }

        /// <summary>
        /// Throws rather than returning null when no position is stored for the key.
        /// </summary>
        public Positions GetPosition(string key)
        {
            Positions positions;
            if (!_positions.TryGetValue(key, out positions))
            {
                throw new Exception($"There is no position for key {key}");
            }
            return positions;
        }
    }
}
