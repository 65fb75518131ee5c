/*
 * Owns the scene's list of waypoints and runs operations across all of them. At start it strips
 * each waypoint's mesh renderer, collider and mesh filter. It finds the nearest waypoint that has
 * paths. Its validation passes clean paths and waypoints, then rename every waypoint with its
 * index and path count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalraNex;

namespace ElleLin {
    [Serializable]
    public class WaypointHandler : MonoBehaviour {
        [SerializeField]
        public List<Waypoint> Waypoints = new List<Waypoint>();

        private void Start() {
            foreach(var waypoint in Waypoints) {
                var meshRenderer = waypoint.GetComponent<MeshRenderer>();
                if (meshRenderer != null) {
                    // Reading .material yields the renderer's own material instance, which is
                    // destroyed together with the renderer.
                    if (meshRenderer.material != null) {
                        Destroy(meshRenderer.material);
                    }

                    Destroy(meshRenderer);
                }

                var collider = waypoint.GetComponent<Collider>();
                if (collider != null) {
                    Destroy(collider);
                }

                var mesh = waypoint.GetComponent<MeshFilter>();
                if (mesh != null) {
                    Destroy(mesh);
                }
            }
        }
        
        public Waypoint GetClosestWaypoint(Vector3 position) {
            // Squared distance keeps the ordering without a square root, and nulls sort last. Only
            // waypoints with at least one path count, so the result is null when none have any.
            return Waypoints
                .OrderBy(waypoint => waypoint == null ? float.MaxValue : (position - waypoint.transform.position).sqrMagnitude)
                .Where(waypoint => waypoint != null && waypoint.Paths != null && waypoint.Paths.Count > 0)
                .FirstOrDefault();
        }

        public void UpdateWaypointNames() {
            Waypoints.RemoveAll(w => w == null);
            for (int i = 0; i < Waypoints.Count; i++) {
                // Produces names such as "Waypoint 1 (1 path)" and "Waypoint 2 (0 paths)".
                string path = Waypoints[i].GetNumberOfConnectedPaths() == 1 ? "path" : "paths";
                string name = "Waypoint " + (i + 1) + " (" + 
                    Waypoints[i].GetNumberOfConnectedPaths() + " " + path + ")";
                Waypoints[i].SetName(name);
            }
        }
        
        public void ValidateAllPaths() {
            Waypoints.RemoveAll(w => w == null);
            foreach (var waypoint in Waypoints) {
                // Runs backward because Path.Validate can remove a path from a waypoint's list
                // through Waypoint.RemovePath.
                for (int i = waypoint.Paths.Count - 1; i >= 0; i--) {
                    waypoint.Paths[i].Validate();
                }
            }
            UpdateWaypointNames();
            DevDebug.Log("Validation finished.");
        }
        
        public void ValidateAllWaypoints() {
            Waypoints.RemoveAll(w => w == null);
            foreach (var waypoint in Waypoints) {
                waypoint.Validate();
            }
            // Renaming after validation makes the path counts in the names match the pruned lists.
            UpdateWaypointNames();
        }
    }
}
