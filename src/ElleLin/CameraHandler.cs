/*
 * Base for camera handlers that can keep the controlled camera turned toward a look-at target. It
 * aims once in the constructor and again on every LateTick, and registers itself with
 * CameraService when Zenject calls Initialize. Subclasses supply MoveTo and ZoomTo.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Base Class for CameraHandlers.
    /// </summary>
    public abstract class CameraHandler : ILateTickable,IInitializable
    {
        /// <summary>
        /// Settings for the CameraHandler
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// Read once at construction; changing it later has no effect on an existing handler.
            /// </summary>
            public bool LookAtTarget = true;
        }

        protected Camera _controlledCamera;
        protected Transform _lookAtTarget;
        private Settings _settings;
        private CameraService _cameraService;
        private bool _lookingAtTargetEnabled;

        public abstract void MoveTo(Vector3 pos, float tweenSpeed, Ease easeMode = Ease.OutSine);
        public abstract void ZoomTo(float toZoom, float tweenSpeed, Ease easeMode = Ease.OutSine);

        public CameraHandler(Camera controlleredCamera, Transform lookAtTarget, Settings settings, CameraService cameraService)
        {
            _controlledCamera = controlleredCamera;
            _lookAtTarget = lookAtTarget;
            _settings = settings;
            _cameraService = cameraService;

            initFields();
            prepareStart();
        }

        private void initFields()
        {
            _lookingAtTargetEnabled = _settings.LookAtTarget;
        }

        private void prepareStart()
        {
            // Aims immediately, so the camera already faces the target before the first LateTick.
            lookAtTarget();
        }

        /// <summary>
        /// Zenject calls this in LateUpdate, so the aim uses positions after the frame's updates.
        /// </summary>
        public void LateTick()
        {
            lookAtTarget();
        }

        public virtual void Initialize()
        {
            _cameraService.RegisterCameraHandler(this);
        }

        private void lookAtTarget()
        {
            if (_lookingAtTargetEnabled)
            {
                _controlledCamera.transform.LookAt(_lookAtTarget);
            }
        }
    }
}
