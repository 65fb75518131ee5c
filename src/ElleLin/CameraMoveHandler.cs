/*
 * Moves a look-at target toward a desired position with DOTween, keeping it near a move area
 * through rubber-band resistance and optional bounce. MoveBy only changes an intended position.
 * Each LateTick then checks the committed target against the area, may snap the intent to the
 * border, and commits it through TargetPosition, whose setter raises OnTargetPositionChange and
 * restarts the tween. MoveTo sets the target directly and blocks MoveBy until its tween completes
 * or CancelMoveTo runs. Nothing is committed until SetMoveArea has supplied an area.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CameraMoveHandler : ILateTickable, IDisposable
    {
        [Serializable]
        public class Settings
        {
            [Header("Bounce")]
            public bool EnableBounceFromBorder;
            public bool MayMoveVerticle = true;
            [Range(0, 1)]
            public float BorderHitSpeedReduction = 0.5f;
            public float MoveToTweenSpeed = 1f;
            public float TweenSpeed = 0.25f;
            public float HardBorderOffset = 50;
            public Ease DefaultTweenMode = Ease.InOutQuad;
        }

        private Transform _lookAtTarget;
        private Settings _settings;
        private ICameraMoveArea _moveArea;

        private Vector3 _targetPosition;
        private float _tweenSpeed;
        private Tween _currentTween;
        /// <summary>
        /// Position requested by MoveBy or MoveTo. LateTick copies it into TargetPosition, so it
        /// can lead the committed target by up to one frame.
        /// </summary>
        private Vector3 _intendedTargetPos;
        private Coroutine _scrollCoroutine;
        private Ease _easeMode;
        private bool _movementEnabled = true;
        private bool _verticalMovementEnabled = true;
        private bool _targetWithinBorder = true;
        /// <summary>
        /// True while a MoveTo tween runs; MoveBy returns early during that time.
        /// </summary>
        private bool _movingToTarget = false;
        private bool _snapToSoftBorder = false;
        private bool _bounceFromBorder = true;

        /// <summary>
        /// Inner border normals, one added each time the target leaves the area with bouncing on.
        /// Every MoveBy delta is reflected once per entry, and the list is cleared only when
        /// BounceFormBorder changes.
        /// </summary>
        private List<Vector3> _reflectionNormals = new List<Vector3>();

        public event Action OnTargetPositionChange;

        public CameraMoveHandler(Transform lookAtTarget, Settings settings)
        {
            _lookAtTarget = lookAtTarget;
            _settings = settings;

            initFields();
        }

        private void initFields()
        {
            _targetPosition = _lookAtTarget.position;
            _tweenSpeed = _settings.TweenSpeed;
            _intendedTargetPos = _lookAtTarget.position;
            _verticalMovementEnabled = _settings.MayMoveVerticle;
            _easeMode = _settings.DefaultTweenMode;
        }

        public void Dispose()
        {

            if(_currentTween != null)
            {
                _currentTween.Kill();
            }
        }

        public void LateTick()
        {
            // Without an area nothing is committed, so MoveBy calls only change
            // _intendedTargetPos.
            if(_moveArea != null)
            {
                updateTargetPosition();
            }
        }

        public void SetMoveArea(ICameraMoveArea moveArea)
        {
            _moveArea = moveArea;
        }

        private void initMoveTween()
        {
            // The last argument is the tween duration in seconds; the getter and setter pair
            // drives the transform position directly.
            _currentTween = DOTween.To(() => _lookAtTarget.position, (value) => _lookAtTarget.position = value, _targetPosition, _tweenSpeed)
                .SetEase(_easeMode)
                .OnComplete(onTweenFinished);
        }

        private void onTweenFinished()
        {
            _movingToTarget = false;
        }

        public Vector3 TargetPosition
        {
            get
            {
                return _targetPosition;
            }
            set
            {
                // Equal values return early, so neither the event nor a new tween fires when the
                // target is unchanged.
                if(_targetPosition == value)
                {
                    return;
                }

                _targetPosition = value;

                if(OnTargetPositionChange != null)
                {
                    OnTargetPositionChange();
                }

                handleTargetPositionChange();
            }
        }

        private void updateTargetPosition()
        {
            // Tests the committed target, not the intended one. Going from inside to outside is
            // what records a bounce normal.
            TargetWithinBorder = _moveArea.DoesAreaContainPosition(TargetPosition);

            if(!_targetWithinBorder && _snapToSoftBorder)
            {
                // With snapping on, an intent that lies outside is pulled to the border point the
                // area reports.
                _intendedTargetPos = _moveArea.NextBorderPosition(_intendedTargetPos);
            }

            TargetPosition = _intendedTargetPos;
        }

        private void handleTargetPositionChange()
        {
            if(!_movementEnabled)
            {
                return;
            }

            doTargetPositionChange();
        }
            
        private void doTargetPositionChange()
        {
            if(_currentTween != null)
            {
                _currentTween.Kill();
            }
                
            // A zero or negative duration places the transform at once instead of tweening.
            if(_tweenSpeed <= 0)
            {
                _lookAtTarget.position = _targetPosition;
                return;
            }

            initMoveTween();
        }

        public bool SnapToSoftBorder
        {
            set
            {
                if(_snapToSoftBorder == value)
                {
                    return;
                }

                _snapToSoftBorder = value;
            }
        }

        public float TweenSpeed
        {
            set
            {
                _tweenSpeed = value;
            }
        }

        public Ease EaseMode
        {
            set
            {
                _easeMode = value;
            }
        }

        public bool BounceFormBorder
        {
            set
            {
                if(_bounceFromBorder == value)
                {
                    return;
                }

                _bounceFromBorder = value;

                resetBounceData();
            }
        }

        private Vector3 computeNewTargetPositionFromDelta(Vector3 delta)
        {
            foreach(var reflectionNormal in _reflectionNormals)
            {
                // Each stored normal reflects the negated delta and scales it by
                // BorderHitSpeedReduction. Example with normal (1,0,0), delta (-2,0,1) and
                // reduction 0.5: -delta is (2,0,-1), reflected it is (-2,0,-1), and scaled it is
                // (-1,0,-0.5). The part along the normal keeps its sign and the part along the
                // border flips.
                delta = Vector3.Reflect(-delta, reflectionNormal) * _settings.BorderHitSpeedReduction;
            }

            if(!_verticalMovementEnabled)
            {
                // With vertical movement off, the x component is zeroed; y and z pass through.
                delta = new Vector3(0, delta.y, delta.z);
            }

            Vector3 reflectionScale = _intendedTargetPos + delta;

            if(_moveArea.DoesAreaContainPosition(reflectionScale))
            {
                return reflectionScale;
            }

            // Outside the area, the step shrinks linearly with the candidate's distance past the
            // border. With HardBorderOffset 50, a candidate 10 units out gives a scale of 1 - 0.2
            // = 0.8. At 50 or more the scale is 0 and the intent stays put.
            float normalizedScale = 1 - Mathf.Clamp(_moveArea.DistanceToBorder(reflectionScale) / _settings.HardBorderOffset, 0, 1);
            return _intendedTargetPos + delta * normalizedScale;
        }

        public void MoveBy(Vector3 delta)
        {
            if(delta.magnitude == 0 || _movingToTarget)
            {
                return;
            }

            _intendedTargetPos = computeNewTargetPositionFromDelta(delta);

            // A drag restores the default duration, replacing any custom speed set through
            // TweenSpeed.
            _tweenSpeed = _settings.TweenSpeed;
        }

        public void MoveTo(Vector3 pos)
        {
            _movingToTarget = true;
            // Setting TargetPosition starts the tween synchronously, so the activity check below
            // can see it.
            TargetPosition = pos;
            // Synced after the target so the next LateTick commits this same position rather than
            // an older drag intent.
            _intendedTargetPos = pos;

            // No live tween means the move finished at once (zero duration, movement disabled, or
            // same position), so the block on MoveBy is lifted immediately.
            if(_currentTween == null || !_currentTween.IsActive())
            {
                _movingToTarget = false;
            }
        }

        public float DefaultTweenSpeed
        {
            get
            {
                return _settings.TweenSpeed;
            }
        }

        public Ease DefaultEaseMode
        {
            get
            {
                return _settings.DefaultTweenMode;
            }
        }

        private void resetBounceData()
        {
            _reflectionNormals.Clear();
        }

        private bool TargetWithinBorder
        {
            set
            {
                if(_targetWithinBorder == value)
                {
                    return;
                }

                _targetWithinBorder = value;

                // Only the change to outside acts; re-entering the area just updates the flag.
                if(!_targetWithinBorder)
                {
                    handleTargetHitBorderChange();
                }
            }
        }

        private void handleTargetHitBorderChange()
        {
            if(!_bounceFromBorder)
            {
                return;
            }

            if(!_settings.EnableBounceFromBorder)
            {
                return;
            }
                
            // Both the per-instance toggle and the settings flag must allow bouncing before a
            // normal is recorded.
            var innerNormal = _moveArea.GetInnerNormalOfNextBorderPosition(_intendedTargetPos);

            _reflectionNormals.Add(innerNormal);
        }

        public void CancelMoveTo()
        {
            if(!_movingToTarget)
            {
                return;
            }
                
            // The transform stays wherever the tween left it; TargetPosition is not changed.
            _movingToTarget = false;
            
            if(_currentTween != null)
            {
                _currentTween.Kill();
            }
        }
    }
}
