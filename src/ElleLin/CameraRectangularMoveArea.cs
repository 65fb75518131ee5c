/*
 * Models a rectangle lying flat on the horizontal plane through Settings.Center, turned toward the
 * horizontal part of Settings.DirectionVector, with Size.x as its width across and Size.y as its
 * length along that direction. The constructor derives unit axes and half-extent axis vectors
 * once. Every query projects a point onto those axes to get (right, forward) coordinates relative
 * to the center. Containment compares these coordinates with the half sizes, while the distance,
 * nearest-border and inner-normal queries are built on a vector from the nearest border point to
 * the queried point. The axes are not recomputed if the Settings object changes after
 * construction.
 */
using UnityEngine;
using System;

namespace ElleLin
{
    public class CameraRectangularMoveArea : ICameraMoveArea
    {
        [Serializable]
        public class Settings
        {
            public Vector3 Center = Vector3.zero;
            public Vector3 DirectionVector = Vector3.forward;
            public Vector2 Size = new Vector2(300, 300);
        }

        private enum Edge
        {
            Top,
            Right,
            Bottom,
            Left
        }

        private enum Corner
        {
            UpperLeft,
            UpperRight,
            BottomLeft,
            BottomRight
        }

        private CameraRectangularMoveArea.Settings _settings = null;

        /// <summary>
        /// Half-extent vectors are the unit axes scaled to Size.y/2 and Size.x/2, so their
        /// magnitudes are the distances from the center to the forward and right borders.
        /// </summary>
        private Vector3 _areaForwardVector = Vector3.zero;
        private Vector3 _normalizedAreaForwardVector = Vector3.zero;

        private Vector3 _areaRightVector = Vector3.zero;
        private Vector3 _normalizedAreaRightVector = Vector3.zero;

        /// <summary>
        /// Settings must be non-null, because calculateAreaVectors reads it right away.
        /// </summary>
        public CameraRectangularMoveArea(CameraRectangularMoveArea.Settings settings)
        {
            _settings = settings;

            initFields();
            calculateAreaVectors();
        }

        private void initFields()
        {
        }

        private void calculateAreaVectors()
        {
            // The y component is 0, so the forward vector stays horizontal at any center height.
            Vector3 directionVector = new Vector3(_settings.DirectionVector.x, 0, _settings.DirectionVector.z);

            _normalizedAreaForwardVector = directionVector.normalized;
            _areaForwardVector = _normalizedAreaForwardVector * (_settings.Size.y / 2);

            // Cross(up, forward) gives the horizontal right-hand axis, so forward +z yields +x. If
            // DirectionVector has no horizontal part, Unity's normalized returns zero and both
            // axes stay zero.
            _normalizedAreaRightVector = Vector3.Cross(Vector3.up, _areaForwardVector);
            _normalizedAreaRightVector.Normalize();
            _areaRightVector = _normalizedAreaRightVector * (_settings.Size.x / 2);
        }

        /// <summary>
        /// Returns the (right, forward) coordinates of pos in area space. Both axes have zero y, so
        /// the height of pos does not affect the result.
        /// </summary>
        private Vector2 calculateProjectionMagniteds(Vector3 pos)
        {
            Vector3 centerToPos = pos - _settings.Center;

            // calculate magnited projected on area directions
            float forwardProjectedMagnited = Vector3.Dot(centerToPos, _normalizedAreaForwardVector);
            float rightProjectedMagnited = Vector3.Dot(centerToPos, _normalizedAreaRightVector);

            return new Vector2(rightProjectedMagnited, forwardProjectedMagnited);
        }

        private Vector3 groundWorldPos(Vector3 pos)
        {
            return new Vector3(pos.x, _settings.Center.y, pos.z);
        }

        private Vector3 calculateBorderToPointVector(Vector3 pos)
        {
            Vector2 projectionMagnites = calculateProjectionMagniteds(pos);

            // A negative component means the point is inside along that axis. For example, with
            // Size (300,300), the center at the origin and forward +z, the point (200,0,50) gives
            // projections (200,50) and distances (50,-100).
            Vector2 distanceToBorder = new Vector2(Mathf.Abs(projectionMagnites.x) - _areaRightVector.magnitude, Mathf.Abs(projectionMagnites.y) - _areaForwardVector.magnitude);

            // When the point is outside on either axis, only the positive overshoots count, each
            // signed by its side, so a point beyond a corner gets a diagonal vector. The example
            // above yields (50,0,0).
            if (distanceToBorder.x > 0 || distanceToBorder.y > 0)
            {
                // point is in the dead area -> return smallest distance to border
                Vector3 fowardBorderToPoint = _normalizedAreaForwardVector * (distanceToBorder.y > 0 ? distanceToBorder.y : 0);
                fowardBorderToPoint *= projectionMagnites.y > 0 ? 1 : -1;

                Vector3 rightBorderToPoint = _normalizedAreaRightVector * (distanceToBorder.x > 0 ? distanceToBorder.x : 0);
                rightBorderToPoint *= projectionMagnites.x > 0 ? 1 : -1;

                return fowardBorderToPoint + rightBorderToPoint;
            }
            else if (distanceToBorder.x > distanceToBorder.y)
            {
                // the point is closer to the border in x direction
                return _normalizedAreaRightVector * distanceToBorder.x * (projectionMagnites.x > 0 ? 1 : -1);
            }
            else
            {
                // the point is closer to the border in z direction
                return _normalizedAreaForwardVector * distanceToBorder.y * (projectionMagnites.y > 0 ? 1 : -1);
            }
        }


        /// <summary>
        /// Points exactly on the border count as inside, since only strictly larger coordinates are
        /// rejected.
        /// </summary>
        public bool DoesAreaContainPosition(Vector3 pos)
        {
            Vector3 groundPos = groundWorldPos(pos);

            Vector2 projection = calculateProjectionMagniteds(groundPos);

            // we interprete projection magnited on area directions as position in `area space`
            if (Mathf.Abs(projection.y) > (_settings.Size.y / 2) || Mathf.Abs(projection.x) > (_settings.Size.x / 2))
            {
                // position is outside of the area
                return false;
            }
            else
            {
                // position is inside of the area
                return true;
            }
        }

        /// <summary>
        /// In the example this returns 50 for (200,0,50) and 10 for (140,0,0).
        /// </summary>
        public float DistanceToBorder(Vector3 pos)
        {
            Vector3 groundPos = groundWorldPos(pos);

            Vector3 borderToPoint = calculateBorderToPointVector(groundPos);

            return borderToPoint.magnitude;
        }

        public Vector3 NextBorderPosition(Vector3 pos)
        {
            Vector3 groundPos = groundWorldPos(pos);

            Vector3 borderToPoint = calculateBorderToPointVector(pos);

            // Subtracting the border-to-point vector lands on the nearest border, so (200,0,50)
            // clamps to (150,0,50) and (140,0,0) moves out to (150,0,0). The original height is
            // then put back.
            Vector3 nextBorderPosition = groundPos - borderToPoint;
            return new Vector3(nextBorderPosition.x, pos.y, nextBorderPosition.z);
        }

        /// <summary>
        /// Returns the unit normal of the nearest border that points back into the area. For
        /// (140,0,0) the x branch wins, -10 against -150, and it returns -right.
        /// </summary>
        public Vector3 GetInnerNormalOfNextBorderPosition(Vector3 pos)
        {
            Vector2 projection = calculateProjectionMagniteds(pos);

            float absProjectionXMagnited = Mathf.Abs(projection.x);
            float absProjectionYmagnited = Mathf.Abs(projection.y);

            // The axis whose border lies nearer, measured against its own half-extent, decides
            // which border is nearest. Ties go to the forward-axis branch.
            if (absProjectionXMagnited - _areaRightVector.magnitude > absProjectionYmagnited - _areaForwardVector.magnitude)
            {
                if (projection.x < 0)
                {
                    return _normalizedAreaRightVector;
                }
                else
                {
                    return -_normalizedAreaRightVector;
                }
            }
            else
            {
                if (projection.y < 0)
                {
                    return _normalizedAreaForwardVector;
                }
                else
                {
                    return -_normalizedAreaForwardVector;
                }
            }
        }

        public Vector3 Center { get { return _settings.Center; } }
        /// <summary>
        /// Returns the forward half-extent vector, whose length is Size.y/2. AreaRightVector
        /// likewise has length Size.x/2.
        /// </summary>
        public Vector3 AreaUpVector { get { return _areaForwardVector; } }
        public Vector3 AreaRightVector { get { return _areaRightVector; } }
    }
}
