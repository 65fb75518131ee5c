/*
 * An ordered list of Waypoint components that forms one route, with checks used when the waypoint
 * network is validated. IsEqual and IsReverse compare two paths. Validate drops a path too short
 * to be a route by asking its remaining waypoint to forget it. CreateActualPath turns the
 * waypoints into world positions with a random sideways spread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CalraNex;

namespace ElleLin {
    [Serializable]
    public class Path {
        [SerializeField]
        public List<Waypoint> Waypoints = new List<Waypoint>();
        
        private const float areaRadius = 0.65f;
        
        public bool IsEqual(Path path, bool backward = false) {
            if (path == null) {
                return false;
            }

            if (path.Waypoints == null || Waypoints == null || 
                path.Waypoints.Count != Waypoints.Count) {
                return false;
            }

            // Forward mode matches slot by slot, while backward mode pairs slot i with slot
            // Count-1-i, so A,B,C equals C,B,A. Two waypoints match when they share a transform,
            // and a null slot only matches a null slot.
            if (!backward) {
                for (int i = 0; i < Waypoints.Count; i++) {
                    if ((Waypoints[i] == null) != (path.Waypoints[i] == null)) {
                        return false;
                    }

                    if (Waypoints[i] != null && path.Waypoints[i] != null && 
                        Waypoints[i].transform != path.Waypoints[i].transform) {
                        return false;
                    }
                }
            } else {
                for (int i = 0; i < Waypoints.Count; i++) {
                    if ((Waypoints[i] == null) != (path.Waypoints[path.Waypoints.Count - (i + 1)] == null)) {
                        return false;
                    }

                    if (Waypoints[i] != null && path.Waypoints[path.Waypoints.Count - (i + 1)] != null && 
                        Waypoints[i].transform != path.Waypoints[path.Waypoints.Count - (i + 1)].transform) {
                        return false;
                    }
                }
            }
            return true;
        }
        
        public void Validate() {
            RemoveEmptyWaypoints();

            // After the null sweep this condition is simply Count < 2. With one waypoint left,
            // that waypoint drops this path, but the path's own list is left unchanged.
            if (Waypoints.Where(waypoint => waypoint != null).Count() < 2) {
                if (Waypoints.Count == 0) {
                    return;
                }

                Waypoint removable = Waypoints[0];
                removable.RemovePath(this);
                DevDebug.LogWarning($"Removed an invalid Waypoint from Path at Waypoint: " +
                    $"{removable.transform.name}");
            }
        }
        
        public void RemoveEmptyWaypoints() {
            // Walking backward keeps RemoveAt from skipping the element that slides into the freed
            // index. The == null test also catches destroyed Unity objects.
            for (int i = Waypoints.Count - 1; i >= 0; i--) {
                if (Waypoints[i] == null) {
                    Waypoints.RemoveAt(i);
                }
            }
        }
        
        public List<Vector3> CreateActualPath() {
            var mainPath = Waypoints
                .Where(waypoint => waypoint != null)
                .Select(waypoint => waypoint.transform.position);

            var actualPath = new List<Vector3>();
            foreach (var pos in mainPath) {
                // Each call draws fresh offsets within ±areaRadius (0.65) on x and z and keeps y,
                // so (10, 0, 5) may become (10.4, 0, 4.7).
                actualPath.Add(pos + new Vector3(UnityEngine.Random.Range(-areaRadius, areaRadius),
                    0,
                    UnityEngine.Random.Range(-areaRadius, areaRadius)));
            }
            return actualPath;
        }

        public bool IsReverse(Path path) {
            if (path.Waypoints.Count != Waypoints.Count) {
                return false;
            }

            for (int i = 0; i < path.Waypoints.Count; i++) {
                int inverseIndex = (path.Waypoints.Count - 1) - i;
                if (path.Waypoints[i] != Waypoints[inverseIndex]) {
                    return false;
                }
            }
            return true;
        }
    }
}
