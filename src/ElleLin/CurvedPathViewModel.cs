/*
 * Samples a path that runs straight from StartPosition to TargetPosition and is lifted along the
 * world up axis by _shapeCurve times _shapeCurveHeight, then hands the sampled points to
 * _lineRenderer. GetPathPositionByPercentage gives the point at a fraction of the path.
 * CalculateVertexPositions steps that fraction by _iterationWidth and keeps only points at least
 * _maxDistance from the last kept one, adding their gaps into _length. Start calls the subclass
 * hooks fetchPathData and then checkStatus, so a subclass loads its data before it shows its
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
    [System.Serializable]
    public abstract class CurvedPathViewModel : MonoBehaviour
    {
        [SerializeField] protected bool _isActive;
        [SerializeField] public Vector3 StartPosition;
        [SerializeField] public Vector3 TargetPosition;
        [SerializeField] protected float _shapeCurveHeight = 10f;
        [SerializeField] protected float _iterationWidth = 0.01f;
        [SerializeField] protected float _maxDistance = 0.1f;
        [SerializeField] protected AnimationCurve _shapeCurve;
        [SerializeField] protected AnimationCurve _pathPositionToAlpha;
        [SerializeField] protected Vector3[] _waypoints;
        [SerializeField] protected float _length;
        [SerializeField] protected LineRenderer _lineRenderer;
        
        protected abstract void fetchPathData();
        protected abstract void checkStatus();

        protected virtual void Start()
        {
            fetchPathData();
            checkStatus();
        }

        /// <summary>
        /// StartPosition is always the first waypoint, and the last sample is clamped to exactly 1,
        /// so the end point is always tested. Like any sample, though, it is dropped when it lies
        /// closer than _maxDistance to the last kept point. _iterationWidth must be above zero, or
        /// currentPathPosition never reaches 1 and the loop never ends.
        /// </summary>
        public virtual void CalculateVertexPositions()
        {
            List<Vector3> waypoints = new List<Vector3>();
            _length = 0.0f;
            float currentPathPosition = 0;
            Vector3 lastpos = StartPosition;
            waypoints.Add(lastpos);
            Vector3 pos;
            bool isLast = false;
            while (currentPathPosition < 1f)
            {
                currentPathPosition += _iterationWidth;
                // Clamping the final step to 1 samples the path end even when 1 is not a multiple
                // of _iterationWidth, and isLast then stops the loop after that sample.
                if(currentPathPosition >= 1f)
                {
                    currentPathPosition = 1f;
                    isLast = true;
                }
                pos = GetPathPositionByPercentage(currentPathPosition);
                // Distance is measured to the last kept waypoint, not to the previous sample, so
                // many tiny steps add up until one of them reaches _maxDistance.
                float distance = (pos - waypoints[waypoints.Count - 1]).magnitude;
                if (distance >= _maxDistance)
                {
                    _length += distance;
                    waypoints.Add(pos);
                }
                if (isLast)
                {
                    break;
                }
            }
            _waypoints = waypoints.ToArray();
            _lineRenderer.positionCount = _waypoints.Length;
            _lineRenderer.SetPositions(_waypoints);
        }

        /// <summary>
        /// Input outside 0..1 is clamped first. The curve height is added on top of the straight
        /// interpolation, so the ends land exactly on StartPosition and TargetPosition only where
        /// _shapeCurve is 0.
        /// </summary>
        public Vector3 GetPathPositionByPercentage(float percantage)
        {
            percantage = Mathf.Clamp01(percantage);
            return StartPosition + (TargetPosition - StartPosition) * percantage + Vector3.up * _shapeCurve.Evaluate(percantage) * _shapeCurveHeight;
        }
        
    }
}
