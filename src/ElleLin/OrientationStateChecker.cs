using System;
using UnityEngine;

namespace ElleLin
{
    public class OrientationStateChecker : MonoBehaviour
    {
        private float _formerWidth;
        private float _formerHeight;

        private bool _rotationAllowed = true;


        public event Action OnDeviceOrientationChange;
        public Orientation CurrentOrientation { get; private set; }


        protected virtual void Start()
        {
            checkDeviceAutoRotationSetting();
            checkOrientation();
        }

        protected virtual void Update()
        {
            restrictedCheckOrientation();
        }

        private void OnApplicationFocus(bool haveFocus)
        {
            checkDeviceAutoRotationSetting();
        }

        private void checkOrientationChange()
        {
            if (_formerWidth == Screen.width && _formerHeight == Screen.height)
            {
                return;
            }

            checkOrientation();
        }

        private void restrictedCheckOrientation()
        {
            if (_rotationAllowed == false) return;

            checkOrientationChange();
        }

        private void checkOrientation()
        {
            _formerWidth = Screen.width;
            _formerHeight = Screen.height;

            var newOrientation = _formerWidth > _formerHeight ?
            Orientation.Landscape : Orientation.Portrait;

            if (CurrentOrientation == newOrientation)
            {
                return;
            }

            onOrientationChange(newOrientation);
        }

        private void onOrientationChange(Orientation newOrientation)
        {
            CurrentOrientation = newOrientation;

            if (OnDeviceOrientationChange != null)
            {
                OnDeviceOrientationChange();
            }
        }

        private bool isDeviceAutoRotationActive()
        {
#if !UNITY_EDITOR
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                var settingsSystem = new AndroidJavaClass("android.provider.Settings$System");
                var accelerometer_rotation = settingsSystem.CallStatic<int>("getInt",
                currentActivity.Call<AndroidJavaObject>("getContentResolver"), "accelerometer_rotation");

                return (accelerometer_rotation == 1);
            }
#else
            return false;
#endif
        }

        private void checkDeviceAutoRotationSetting()
        {
            _rotationAllowed = isDeviceAutoRotationActive();

            Screen.autorotateToPortrait = _rotationAllowed;
            Screen.autorotateToPortraitUpsideDown = _rotationAllowed;
            Screen.autorotateToLandscapeLeft = _rotationAllowed;
            Screen.autorotateToLandscapeRight = _rotationAllowed;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
    }
}
