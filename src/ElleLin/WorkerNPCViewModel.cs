using UnityEngine;
using DG.Tweening;

namespace ElleLin
{
    /// <summary>
    /// This class controls the npc following a path in region <see cref="WorkerRegionData"/>.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    [System.Serializable]
    public class WorkerNPCViewModel : MonoBehaviour
    {
        #region fields

        /// <summary>
        /// The Animator-Controller to switch animations between spawning and removing.
        /// </summary>
        [SerializeField]
        private Animator _viewModelAnimator;

        /// <summary>
        /// The Animator-Controller to switch animations between walking and idling.
        /// </summary>
        [SerializeField]
        private Animator _movementAnimator;

        [SerializeField]
        private Vector3[] _path;

        [SerializeField]
        private float _spawnRotation = -96f;

        [SerializeField]
        private float _walkSpeed = 3f;

        /// <summary>
        /// The factor of NPC <see cref="_walkSpeed"/> to its animation speed.
        /// If NPC has high speed, the animation also has to be sped up.
        /// </summary>
        [SerializeField]
        private float _walkSpeedToMovementSpeedFactor = 3f;

        #endregion

        /// <summary>
        /// Requires a non-empty _path. The NPC is placed on its first point, given the spawn yaw,
        /// and then walks the whole array.
        /// </summary>
        void Start () {
            transform.position = _path[0];
            // Sets the initial facing only; SetLookAt turns the NPC along the path once the tween
            // runs.
            transform.localEulerAngles = new Vector3(0, _spawnRotation, 0);
            _viewModelAnimator.SetTrigger("Spawn");
            MoveAlongPath(_path);
        }


        /// <summary>
        /// Walks along the path from the start Waypoint to the target Waypoint.
        /// </summary>
        /// <param name="startWaypoint">The Waypoint the NPC starts from.</param>
        /// <param name="targetWaypoint">The Waypoint the NPC walks to.</param>
        public  void MoveFromWaypointToTargetWaypoint(Waypoint startWaypoint, Waypoint targetWaypoint) {
            // Precondition: startWaypoint must have a path to targetWaypoint.
            var calculatedPoints = startWaypoint.GetPathByTargetWaypoint(targetWaypoint).CreateActualPath();

            //Don't start on position of Waypoint. So first elem is removed.
            calculatedPoints.RemoveAt(0);

            MoveAlongPath(calculatedPoints.ToArray());
        }

        public void SetPosition(Waypoint waypoint) {
            transform.position = waypoint.transform.position;
        }

        /// <summary>
        /// A speed-based tween, so walking time grows with path length rather than being fixed.
        /// </summary>
        public void MoveAlongPath(Vector3[] path)
        {
            //NPC walks then destroys itself
            this.transform
                .DOPath(path, _walkSpeed, PathType.CatmullRom, PathMode.Full3D, 1, Color.blue)
                .SetLookAt(0.01f, null, null)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(onReachedTarget);

            _movementAnimator.SetBool("Walk", true);

            if (_walkSpeedToMovementSpeedFactor >= 0) {
                _movementAnimator.SetFloat("WalkSpeed", _walkSpeed / _walkSpeedToMovementSpeedFactor);
            }
        }

        /// <summary>
        /// NPC has ended its path, stops walking and plays the remove animation.
        /// </summary>
        private void onReachedTarget() {
            // The NPC is not destroyed here. It goes through the Remove trigger, and the
            // GameObject is destroyed only in RemoveAnimationFinished.
            _movementAnimator.SetBool("Walk", false);
            _viewModelAnimator.SetTrigger("Remove");
        }

        public void SpawnAnimationFinished() {

        }

        public void RemoveAnimationFinished() {
            Destroy(gameObject);
        }
    } //class WorkerNPCViewModel

} //namespace
