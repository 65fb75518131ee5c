/*
 * Changes a CanvasScaler's reference resolution and width/height match when the orientation
 * changes. The values come from one injected Settings object that every such adjuster shares.
 */
using Zenject;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class OrientationStateCanvasScaleAdjuster : OrientationStateAdjuster
    {
        private Settings _settings;

        [SerializeField]
        private CanvasScaler _scaler;

        /// <summary>
        /// Settings come from the instance bound by the installer, not from this component's
        /// inspector.
        /// </summary>
        [Inject]
        private void Construct(Settings settings)
        {
            _settings = settings;
        }

        protected virtual void Reset()
        {
            _scaler = GetComponent<CanvasScaler>();
        }

        protected override void onLandscape()
        {
            _scaler.referenceResolution = _settings.LandscapeTargetResolution;
            // matchWidthOrHeight runs from 0, which scales by width, to 1, which scales by height;
            // the landscape default of 0.66 leans toward height.
            _scaler.matchWidthOrHeight = _settings.LandscapeMatch;
        }

        protected override void onPortait()
        {
            _scaler.referenceResolution = _settings.PortaitTargetResolution;
            _scaler.matchWidthOrHeight = _settings.PortraitMatch;
        }

        /// <summary>
        /// Serializable so it can be edited as a field on the installer.
        /// </summary>
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Range limits the inspector value to between 0 and 1; portrait defaults to matching
            /// height fully against 1080 by 1920.
            /// </summary>
            [Range(0, 1)]
            [SerializeField]
            private float _portaitMatch = 1f;
            [SerializeField]
            private Vector2 _portaitTargetResolution = new Vector2(1080, 1920);

            [Range(0, 1)]
            [SerializeField]
            private float _landscapeMatch = 0.66f;
            [SerializeField]
            private Vector2 _landscapeTargetResolution = new Vector2(1920, 1080);

            public float PortraitMatch => _portaitMatch;
            public Vector2 PortaitTargetResolution => _portaitTargetResolution;

            public float LandscapeMatch => _landscapeMatch;
            public Vector2 LandscapeTargetResolution => _landscapeTargetResolution;
        }
    }
}
