using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using CalraNex;
using System.Linq;

namespace ElleLin
{
    /// <summary>
    /// This class controls the npc following a path randomly.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Animator))]
    [System.Serializable]
    public class NPCViewModel : MonoBehaviour
    {
        #region fields

        /// <summary>
        /// Filled lazily by the WaypointHandler property.
        /// </summary>
        private WaypointHandler _waypointHandler;

        /// <summary>
        /// Is used to determine the outgoing Paths and is kept in <see cref="_queuedPaths"/> for the evaluation by a certain point in time.
        /// </summary>
        private Path _lastPath;

        /// <summary>
        /// The Animator-Controller to switch animations between walking and idling.
        /// </summary>
        [SerializeField]
        private Animator _animator;

        /// <summary>
        /// Knows if NPC was recently waiting at the previous Waypointhandler. Importatnt to know for the feature the NPC has increased activity.
        /// </summary>
        private bool _wasWaiting;

        #endregion

        #region properties

        [Header("Queue")]

        /// <summary>
        /// The Queue of Paths the NPC follows. This collection is refilled by <see cref="enqueuePaths(Waypoint, Path)"/>.
        /// </summary>
        Queue<Path> _queuedPaths = new Queue<Path>();

        /// <summary> The startig Waypoint, from where the NPCs starts walking. If this val is not set the NPC navigates to the closest waypoint in <see cref="waitForInit"/>.</summary>
        [SerializeField]
        private Waypoint _startWaypoint;

        /// <summary>
        /// The minimum count of paths enqueued in <see cref="_queuedPaths"/> at once.
        /// </summary>
        [SerializeField]
        private int _minQueueLength = 3;

        /// <summary>
        /// The maximum count of paths enqueued in <see cref="_queuedPaths"/> at once.
        /// </summary>
        [SerializeField]
        private int _maxQueueLength = 5;

        [Header("Animation")]

        /// <summary>
        ///  The minimum time in seconds the NPC waits on a Waypoint until it goes on.
        /// </summary>
        [SerializeField]
        private float _minIdleDuration = 2f;

        /// <summary>
        /// The maximum time in seconds the NPC waits on a Waypoint until it goes on.
        /// </summary>
        [SerializeField]
        private float _maxIdleDuration = 4f;

        /// <summary>
        /// The NPC travel speed.
        /// </summary>
        [SerializeField]
        private float _walkSpeed = 3f;

        /// <summary>
        /// The factor of NPC <see cref="_walkSpeed"/> to its animation speed.
        /// If NPC has high speed, the animation also has to be sped up.
        /// </summary>
        [SerializeField]
        private float _walkSpeedToMovementSpeedFactor = 3f;

        #endregion

        #region getter/setter

        /// <summary>
        /// Returns the <see cref="WaypointHandler"/> by caching.
        /// </summary>
        private WaypointHandler WaypointHandler
        {
            get {
                // FindObjectOfType is repeated on every access while no handler exists, and
                // waitForInit relies on that.
                if (_waypointHandler == null) {
                    _waypointHandler = FindObjectOfType<WaypointHandler>();
                }

                return _waypointHandler;
            }
        }

        /// <summary>
        /// Returns the Animator by caching.
        /// </summary>
        private Animator Animator
        {
            get
            {
                // Falls back to the Animator required on this GameObject when none is assigned in
                // the inspector.
                if(_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }

        #endregion

        #region view model

        /// <summary>
        /// Called on enable -> start coroutine to trigger movement after inits are done.
        /// </summary>
        private void OnEnable() {
            // Runs on every enable, so a re-enabled NPC snaps to a start waypoint again and starts
            // a new walk.
            _queuedPaths.Clear();
            transform.DOKill();
            StartCoroutine(waitForInit());
        }

        /// <summary>
        /// Waits for <see cref="WaypointHandler"/> which is not initialized immediately to find Waypoints.
        /// </summary>
        /// <returns></returns>
        private IEnumerator waitForInit() {
            // FindObjectOfType returns null until a WaypointHandler exists in the loaded scenes,
            // so this waits frame by frame.
            yield return new WaitUntil(() => WaypointHandler != null);

            // A _startWaypoint set in the inspector wins. Otherwise the closest waypoint is polled
            // each frame until one is found.
            Waypoint startWaypoint = _startWaypoint != null ? _startWaypoint : this.WaypointHandler.GetClosestWaypoint(transform.position);
            while(startWaypoint == null) {
                Debug.LogWarning("yield");
                yield return null;
                startWaypoint = this.WaypointHandler.GetClosestWaypoint(transform.position);
            }

            // Snaps the NPC onto the waypoint first, so the path, which drops its first point,
            // continues from where the NPC stands.
            moveToClosestWaypoint(startWaypoint);

            enqueuePaths(startWaypoint);

            startPath(startWaypoint);
        }

        /// <summary>
        /// Moves this NPC to the clostest <see cref="Waypoint"/> from NavMesh-Location. Important to setup all NPCs expected on same position.
        /// </summary>
        /// <param name="waypoint">The closest Waypoint.</param>
        private void moveToClosestWaypoint(Waypoint waypoint)
        {
            transform.position = waypoint.transform.position;
        }

        /// <summary>
        /// Starts the next queued path and walks on.
        /// </summary>
        /// <param name="startWaypoint">The Waypoint on which the NPC was idling.</param>
        private void startPath(Waypoint startWaypoint)
        {
            // Refilling from the end of _lastPath keeps the route continuous when a small region
            // has emptied the queue.
            if (_queuedPaths.Count == 0) {
                // The Region is smaller than the capiertty of the Queue! We have to feed it!

                Debug.LogWarning("There are no paths left in the queue.");
                enqueuePaths(startWaypoint, _lastPath);
            }

            //but before let us take the first path from the Waypoint
            _lastPath = _queuedPaths.Count > 0 ? _queuedPaths.Dequeue() : null;

            // A null path ends walking: no tween or coroutine is started, so only the next enable
            // restarts the NPC.
            if (_lastPath == null) {
                DevDebug.LogWarning("NPC has reached a waypoint which has no outgoing paths!");

                return;
            }

            //Don't start on position of Waypoint. So first elem is removed.
            var calculatedPoints = _lastPath.CreateActualPath();
            // The ease below is InSine after an idle to speed up from standing, OutSine on the
            // last queued path to slow down, and Linear between queued paths.
            calculatedPoints.RemoveAt(0);

            //NPC walks on the path and triggers <see cref="onReachedTarget"/>.
            this.transform
                .DOPath(calculatedPoints.ToArray(), _walkSpeed, PathType.CatmullRom, PathMode.Full3D, 1, Color.blue)
                .SetLookAt(0.01f, null, null)
                .SetSpeedBased()
                .SetEase(_wasWaiting ? Ease.InSine : _queuedPaths.Count > 0 ? Ease.Linear : Ease.OutSine)
                .OnComplete(() => onReachedTarget(_lastPath.Waypoints.LastOrDefault(waypoint => waypoint != null)));

            // Reset only after the ease is chosen, so only the first path after an idle eases in.
            _wasWaiting = false;

            //Animation
            Animator.SetBool("Walk", true);

            // With SetSpeedBased, _walkSpeed is in units per second. For example, speed 3 and
            // factor 3 give an animation WalkSpeed of 1.
            if (_walkSpeedToMovementSpeedFactor >= 0) {
                Animator.SetFloat("WalkSpeed", _walkSpeed / _walkSpeedToMovementSpeedFactor);
            }
        }

        /// <summary>
        /// NPC has ended a path and is now on the <see cref="Waypoint"/> targetWaypoint of the path.
        /// </summary>
        /// <param name="targetWaypoint">The <see cref="Waypoint"/> he reached/is standing on.</param>
        private void onReachedTarget(Waypoint targetWaypoint)
        {
            //gameobject is set unavailable while this is called, so its no longer available!
            if (this == null || gameObject == null || !gameObject.activeInHierarchy) {
                //NPC was just triggered while moving by unloading!
                return;
            }

            //Do immediately walk on, if there are queued paths to smooth the transitions.
            if (_queuedPaths.Count > 0)
            {
                // More paths are queued, so the NPC continues at once without idling and the walk
                // animation keeps running.
                startPath(targetWaypoint);
            }
            //But if the eneqeued are all available ones, the NPC has to wait for some time till walking. 
            //This is due to the increase of the NPC-activity.
            else if(targetWaypoint.Paths.Count > 0)
            {
                // The queue is empty, so it is refilled from here before the NPC idles.
                enqueuePaths(targetWaypoint, _lastPath);

                // Stops any earlier idle timer so that only one wait coroutine can call startPath.
                StopAllCoroutines();
                StartCoroutine(wait(targetWaypoint));
            }
            else
            {
                DevDebug.LogWarning("NPC has reached a waypoint which has no outgoing paths!");
            }
        }

        /// <summary>
        /// After the NPC reached a Waypoint, he should idle for some time, specified in <see cref="_minIdleDuration"/> and <see cref="_maxIdleDuration"/>.
        /// </summary>
        /// <param name="startWaypoint">The Waypoint he is standing on.</param>
        /// <returns></returns>
        private IEnumerator wait(Waypoint startWaypoint) {
            // Idles for a random time between _minIdleDuration and _maxIdleDuration, which is 2 to
            // 4 seconds by default.
            Animator.SetBool("Walk", false);
            var idleDuration = UnityEngine.Random.Range(_minIdleDuration, _maxIdleDuration);
            yield return new WaitForSeconds(idleDuration);

            // Makes the next path ease in from standing.
            _wasWaiting = true;
            startPath(startWaypoint);
        }

        /// <summary>
        /// Adds new Paths into <see cref="_queuedPaths"/>.
        /// </summary>
        /// <param name="startWaypoint">The Waypoint the NPC is currently standing on, and where it should start moving on.</param>
        /// <param name="lastPath">The last Path the NPC went on right now.</param>
        private void enqueuePaths(Waypoint startWaypoint, Path lastPath = null) {
            // Rounded to a whole count. With 3 and 5 this gives 3, 4 or 5, and 4 comes up about
            // half the time, since 3.5 to 4.5 all rounds to it.
            int queueCount = (int)Mathf.Round(Random.Range((float)_minQueueLength, (float)_maxQueueLength));
            for (int i = 0; i < queueCount; i++) {
                // Also catches a null end waypoint left by the previous queued path.
                if (startWaypoint == null)
                {
                    DevDebug.LogError("startWaypoint is null!");
                    return;
                }

                var newPath = startWaypoint.GetRandomPath(lastPath);
                if (newPath == null)
                {
                    DevDebug.LogWarning("NPC has reached a Waypoint which has no outgoing Paths!");
                    return;
                }

                // A skipped path still uses up one of the queueCount iterations.
                if(newPath.Waypoints == null) {
                    DevDebug.LogWarning("Found a Path with uninitialized Waypoints. Skipping.");

                    continue;
                }

                _queuedPaths.Enqueue(newPath);

                // The next path is drawn from the end of this one, so the queue forms one
                // continuous route.
                startWaypoint = newPath.Waypoints.LastOrDefault(waypoint => waypoint != null);
                lastPath      = newPath;
            }
        }

        #endregion


    } //class NPCViewModel

} //namespace
