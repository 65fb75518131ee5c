/*
 * A scene waypoint that keeps the paths passing through it, picks one of them at random, and
 * prunes its own path list. GetRandomPath avoids the reverse of a given path. Validate, RemovePath
 * and RemoveEmptyPaths drop paths that are duplicated or have fewer than two live waypoints.
 * WaypointHandler gives waypoints names carrying a path count, which GetNameWithoutPaths strips
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalraNex;

namespace ElleLin {
    [Serializable]
    public class Waypoint : MonoBehaviour {
        [SerializeField]
        public List<Path> Paths = new List<Path>();
        
        public Path GetRandomPath(Path path) {
            switch (Paths.Count)
            {
                case 0:
                    return null;
                // With a single path no reverse check is made, so that path is returned even if it
                // leads back.
                case 1:
                    return Paths[0];
                default:
                {
                    // Rounding Random.Range(0, Count-1) makes the end indices half as likely as
                    // middle ones; with 3 paths, index 1 is picked about half the time. The loop
                    // then walks forward cyclically to the first non-null path that is not the
                    // given path reversed. If none qualifies, it wraps back to the first pick.
                    int chosenPath = (int)Math.Round(UnityEngine.Random.Range(0.0f, Paths.Count - 1.0f));
                    for (int i = 0; i < Paths.Count; i++, chosenPath = (chosenPath + 1) % Paths.Count)
                    {
                        if (Paths[chosenPath] != null && !Paths[chosenPath].IsEqual(path, backward: true))
                        {
                            break;
                        }
                    }
                    return Paths[chosenPath]; 
                }
            }
        }
        
        public void RemovePath(Path path) {
            if (Paths.Contains(path)) {
                Paths.Remove(path);
            }
            RemoveEmptyPaths();
        }
        
        public void RemoveEmptyPaths() {
            // A path survives only if it is non-null and has at least two non-null waypoints. The
            // loop runs backward so removals skip no entries.
            for (int i = Paths.Count - 1; i >= 0; i--) {
                if (Paths[i] != null) {
                    if (Paths[i].Waypoints.Where(waypoint => waypoint != null).Count() >= 2) {
                        continue;
                    }
                }
                Paths.Remove(Paths[i]);
            }
        }
        
        public void SetName(string name) {
            transform.name = name;
        }
        
        public int GetNumberOfConnectedPaths() {
            return Paths.Count;
        }

        public Path GetPathByTargetWaypoint(Waypoint target) {
            // Matches on the transform of each path's last waypoint; a null target gives null.
            return target != null && target.transform != null 
                ? Paths
                    .Where(path => path.Waypoints[path.Waypoints.Count - 1] != null && 
                                   path.Waypoints[path.Waypoints.Count - 1].transform != null)
                    .FirstOrDefault(path => path
                        .Waypoints[path.Waypoints.Count - 1].transform == target.transform)
                : null;
        }
        
        public void Validate() {
            RemoveNonUniquePaths();
            RemoveEqualPaths();
        }
        
        public void RemoveNonUniquePaths() {
            int numPaths = Paths.Count;
            // Drops null paths, paths with fewer than two entries and repeated references, then
            // replaces the list. The logged count covers all of these.
            Paths = Paths
                .Where(path => path != null && path.Waypoints.Count >= 2)
                .Distinct()
                .ToList();
            
            if (Paths.Count != numPaths) {
                DevDebug.LogWarning(
                    "Removed {0} duplicate Paths from Waypoint: {1}", 
                    numPaths - Paths.Count, 
                    transform.name);
            }
        }
        
        public void RemoveEqualPaths() {
            HashSet<Path> paths = new HashSet<Path>();
            // A path already marked as a copy is skipped as an outer candidate. So of P, Q and R,
            // with Q and R equal to P, only Q and R get marked and P stays.
            foreach (var path  in Paths) {
                if (paths.Contains(path)) {
                    continue;
                }
                foreach (var innerPath in Paths) {
                    if (path == innerPath) {
                        continue;
                    }

                    if (path.IsEqual(innerPath)) {
                        paths.Add(innerPath);
                    }
                }
            }

            int count = 0;
            foreach (var path in paths) {
                RemovePath(path);
                count++;
            }
    
            if (count > 0) {
                DevDebug.LogWarning(
                    "Removed {0} duplicate Path from Waypoint: {1}", 
                    count, 
                    transform.name);
            }
        }
        
        public string GetNameWithoutPaths() {
            // Reverses WaypointHandler's naming, so "Waypoint 3 (2 paths)" gives "Waypoint 3".
            if (!name.Contains(" (")) {
                return name;
            }
            return name.Substring(0, name.IndexOf(" ("));
        }

        public Path FindCorrespondingReversePath(Path path) {
            // Returns the first path holding the same Waypoint references in opposite order, or
            // null if there is none.
            return Paths.FirstOrDefault(p => p.IsReverse(path));
        }
    }
}
