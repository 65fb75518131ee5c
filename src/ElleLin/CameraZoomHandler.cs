/*
 * Maps a normalized zoom value to the camera's local position and animates changes with DOTween.
 * Values 0 and 1 are soft borders: ZoomBy lets the target pass them with growing resistance up to
 * the hard-border offsets. When a tween ends with snapping on, or when SnapToSoftBorder is turned
 * on, the target is clamped back into 0..1. Every target change goes through the TargetZoom
 * setter, which raises OnTargetZoomChange and restarts a tween from _currentZoom. Each tween step
 * calls setZoom, which moves the camera and raises OnZoomChange. An orientation change reruns the
 * tween so positions use the other set of distances.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class CameraZoomHandler : IDisposable
    {
        [Serializable]
        public class Settings
        {
            [Header("Zoom Curves")]
            public AnimationCurve ZoomCurveX = AnimationCurve.Linear(0,  0,  1, 1);
            public AnimationCurve ZoomCurveY = AnimationCurve.Linear(0,  0,  1, 1);
            public AnimationCurve ZoomCurveZ = AnimationCurve.Linear(0,  0,  1, 1);

            [Header("Zoom Area")]
            public Vector3 ZoomDistancesPortait = new Vector3(0, 800, 400);
            public Vector3 ZoomDistancesLandscape = new Vector3(0, 800, 400);
            public Vector2 LookAtPositionOffset = new Vector2(100, 50);

            [Range(0,  1)]
            public float NormalizedHardBorderBottomOffset = 0.05f;
            [Range(0,  1)]
            public float NormalizedHardBorderTopOffset = 0.1f;

            [Header("Tween")]
            public float InitialTweenSpeedInSeconds = 1;
            public Ease DefaultTweenMode = Ease.InOutQuad;

            [Header("Other")]
            [Range(0, 1)]
            public float InitialZoom = 0.4f;
        }

        private Settings _settings;
        private Camera _camera;
        private OrientationStateChecker _orientationStateChecker;

        /// <summary>
        /// Where the tween is heading; it may lie slightly outside 0..1 while resistance applies.
        /// </summary>
        private float _targetZoom;
        /// <summary>
        /// The value last applied to the camera; each tween animates from here.
        /// </summary>
        private float _currentZoom;
        private float _tweenSpeed;
        private Vector3 _zoomAnchorOffset;
        private Tween _currentTween;
        private Coroutine _zoomCoroutine;
        private Ease _easeMode;
        private bool _zoomEnabled = true;
        private bool _snapToSoftBorder = true;

        public event Action OnZoomChange;
        public event Action OnTargetZoomChange;

        public CameraZoomHandler(CameraZoomHandler.Settings settings, [Inject(Id = "MainCamera")] Camera camera, OrientationStateChecker orientationStateChecker)
        {
            _settings = settings;
            _camera = camera;
            _orientationStateChecker = orientationStateChecker;

            initFields();
            // Places the camera at InitialZoom immediately, without a tween.
            setZoom(_currentZoom);
        }

        private void initFields()
        {
            _targetZoom = _settings.InitialZoom;
            _currentZoom = _settings.InitialZoom;
            _tweenSpeed = _settings.InitialTweenSpeedInSeconds;
            // The offset (x, y) becomes (0, y, -x), so the default (100, 50) gives (0, 50, -100).
            _zoomAnchorOffset = new Vector3(0, _settings.LookAtPositionOffset.y, -_settings.LookAtPositionOffset.x);

            _orientationStateChecker.OnDeviceOrientationChange += onOrientationChanged;
        }

        public void Dispose()
        {
            _orientationStateChecker.OnDeviceOrientationChange -= onOrientationChanged;
        }

        private void handleTargetZoomChange()
        {
            if(!_zoomEnabled)
            {
                return;
            }

            doTargetZoomChange();
        }

        private void doTargetZoomChange()
        {
            if(_currentTween != null)
            {
                _currentTween.Kill();
            }

            // A zero or negative duration applies the target at once.
            if(_tweenSpeed <= 0)
            {
                setZoom(_targetZoom);
                return;
            }
                
            initZoomTween();
        }

        private float computeNewTargetZoomFromNormalizedDelta(float delta)
        {
            float targetZoom = _targetZoom + delta;

            // Inside the soft range the delta applies unchanged.
            if(targetZoom > 0 && targetZoom < 1)
            {
                return targetZoom;
            }

            // Moves heading back toward the range are not damped.
            if(targetZoom < 0 && delta > 0 || targetZoom > 1 && delta < 0)
            {
                return targetZoom;
            }

            float deltaBorder;
            if(targetZoom < 0)
            {
                deltaBorder = Mathf.Abs(targetZoom);
            }
            else
            {
                // A target of exactly 0 or 1 skips both early returns. Exactly 1 gives zero
                // overshoot and a factor of 1, and exactly 0 lands here with an overshoot of -1,
                // which also clamps the factor to 1.
                deltaBorder = targetZoom - 1;
            }

            float normalizedTargetZoomFactor;
            if(targetZoom < 0)
            {
                // Resistance falls linearly with overshoot. Bottom offset 0.05, target 0.02, delta
                // -0.04: the raw result is -0.02, the overshoot 0.02, the factor (0.05 - 0.02) /
                // 0.05 = 0.6, and the result 0.02 - 0.024 = -0.004. Once the overshoot reaches the
                // offset, the factor is 0 and the target stays where it is.
                normalizedTargetZoomFactor = Mathf.Clamp((_settings.NormalizedHardBorderBottomOffset - deltaBorder) / _settings.NormalizedHardBorderBottomOffset, 0, 1);
            }
            else
            {
                normalizedTargetZoomFactor = Mathf.Clamp((_settings.NormalizedHardBorderTopOffset - deltaBorder) / _settings.NormalizedHardBorderTopOffset, 0, 1);
            }

            targetZoom = _targetZoom + normalizedTargetZoomFactor * delta;

            return targetZoom;
        }

        private void onOrientationChanged()
        {
            // Restarts the tween toward the unchanged target, so setZoom reapplies the position
            // with the new orientation's distances.
            handleTargetZoomChange();
        }
            
        private void onTweenFinished()
        {
            // Inside the soft range, or with snapping off, any overshoot is kept.
            if(_targetZoom > 0 && _targetZoom < 1 || !_snapToSoftBorder)
            {
                return;
            }

            // Assigning through the setter starts another tween back to the border.
            TargetZoom = Mathf.Clamp(_targetZoom, 0, 1);
        }

        private void initZoomTween()
        {
            _currentTween = DOTween.To(() => _currentZoom, (value) => setZoom(value), _targetZoom, _tweenSpeed)
                .SetEase(_easeMode)
                .OnComplete(onTweenFinished);
        }

        public Vector3 CalcualteCameraLocalPosition(float percent)
        {
            // Chosen on every call, so a rotation changes the result for the same percent.
            var zoomDistances = _orientationStateChecker.CurrentOrientation == Orientation.Landscape ? _settings.ZoomDistancesLandscape : _settings.ZoomDistancesPortait;
            // Height is distances.y scaled by the Y curve, and depth moves backward by distances.z
            // scaled by the Z curve. Portrait defaults (0, 800, 400) with linear curves at percent
            // 0.4 give (0, 50 + 320, -100 - 160) = (0, 370, -260).
            var pos = _zoomAnchorOffset
                + Vector3.up * zoomDistances.y * GetContinuousCurveValue(_settings.ZoomCurveY, percent)
                + Vector3.forward * -zoomDistances.z * GetContinuousCurveValue(_settings.ZoomCurveZ, percent);

            return pos;
        }

        public Vector3 ZoomAnchorOffset
        {
            get
            {
                return _zoomAnchorOffset;
            }
        }

        public float TargetZoom
        {
            get
            {
                return _targetZoom;
            }
            set
            {
                if(_targetZoom == value)
                {
                    return;
                }

                _targetZoom = value;

                if(OnTargetZoomChange != null)
                {
                    OnTargetZoomChange();
                }

                handleTargetZoomChange();
            }
        }

        public bool ZoomEnabled
        {
            set
            {
                // While disabled, target changes are stored but the camera doesn't move.
                // Re-enabling starts no tween; the next target or orientation change does.
                _zoomEnabled = value;
            }
            get
            {
                return _zoomEnabled;
            }
        }

        public float TweenSpeed
        {
            set
            {
                _tweenSpeed = value;
            }
        }

        public float NormalizedHardBorderBottomOffset
        {
            get
            {
                return _settings.NormalizedHardBorderBottomOffset;
            }
        }

        public float NormalizedHardBorderTopOffset
        {
            get
            {
                return _settings.NormalizedHardBorderTopOffset;
            }
        }

        public float CurrentZoom
        {
            get
            {
                return _currentZoom;
            }
        }

        public float DefaultTweenSpeed
        {
            get
            {
                return _settings.InitialTweenSpeedInSeconds;
            }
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
                handleSnapToSoftBorderChange();
            }
        }

        private void handleSnapToSoftBorderChange()
        {
            if(!_snapToSoftBorder)
            {
                return;
            }

            // Turning snapping on clamps any current overshoot immediately, through the setter and
            // its tween.
            TargetZoom = Mathf.Clamp(_targetZoom, 0, 1);
        }

        private void setZoom(float value)
        {
            _currentZoom = value;
            // Writes localPosition, so the result is relative to the camera's parent.
            _camera.transform.localPosition = CalcualteCameraLocalPosition(_currentZoom);

            if(OnZoomChange != null)
            {
                OnZoomChange();
            }
        }

        public Ease DefaultEaseMode
        {
            get
            {
                return _settings.DefaultTweenMode;
            }
        }

        public Ease EaseMode
        {
            set
            {
                _easeMode = value;
            }
        }

        //Hepler

        private float GetContinuousCurveValue(AnimationCurve curve, float percent)
        {
            float step = 0.0001f;

            // Before the first key, the curve continues as a straight line using the slope over
            // the first 0.0001 of time. The curve needs at least one key.
            if(percent < curve.keys[0].time)
            {
                var curveValue = curve.Evaluate(curve.keys[0].time);
                var curveValueNext = curve.Evaluate(curve.keys[0].time + step);

                return curveValue - (curveValue - curveValueNext)  * (percent - curve.keys[0].time) / step;
            }
            else if(percent <= curve.keys[curve.keys.Length - 1].time)
            {
                return curve.Evaluate(percent);
            }
            else
            {
                var curveValue = curve.Evaluate(curve.keys[curve.keys.Length - 1].time - step);
                var curveValueNext = curve.Evaluate(curve.keys[curve.keys.Length - 1].time);

                // Past the last key, the slope over the final 0.0001 extends the line. A linear
                // 0..1 curve at percent 2 gives 1 + (1 - 0.9999) * 1 / 0.0001 = 2.
                return curveValueNext + (curveValueNext - curveValue)  * (percent - curve.keys[curve.keys.Length - 1].time) / step;
            }
        }

        public void ZoomBy(float value)
        {
            if(value == 0)
            {
                return;
            }

            // Normalized by the length of ZoomDistancesLandscape in either orientation. With (0,
            // 800, 400), about 894.4, a value of 89.44 gives 0.1.
            var normalizedZoomDelta = value / _settings.ZoomDistancesLandscape.magnitude;

            TargetZoom = computeNewTargetZoomFromNormalizedDelta(normalizedZoomDelta);
        }

        public void ZoomTo(float value)
        {
            // Direct assignment skips the resistance; a value outside 0..1 is clamped when a tween
            // ends with snapping on.
            TargetZoom = value;
        }
    }
}
