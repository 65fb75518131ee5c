/*
 * Sets a LayoutElement's preferred width from the shared, injected Settings whenever an
 * orientation is applied. Both hooks write the same value, 2155 by default.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System;

namespace ElleLin
{
    public class OrientationStateLandscapeCanvasContentAdjuster : OrientationStateAdjuster
    {
        private Settings _settings;

        [SerializeField]
        private LayoutElement _contentLayoutElement;

        /// <summary>
        /// Settings come from the instance bound by the installer, so every instance of this
        /// component shares one width.
        /// </summary>
        [Inject]
        private void Construct(Settings settings)
        {
            _settings = settings;
        }

        protected override void onLandscape()
        {
            _contentLayoutElement.preferredWidth = _settings.PreferedContentWidth;
        }

        protected override void onPortait()
        {
            _contentLayoutElement.preferredWidth = _settings.PreferedContentWidth;
        }

        [Serializable]
        public class Settings
        {
            [SerializeField]
            private float _preferedContentWidth = 2155;

            public float PreferedContentWidth => _preferedContentWidth;
        }
    }
}
