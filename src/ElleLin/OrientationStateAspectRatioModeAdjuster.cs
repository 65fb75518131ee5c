/*
 * Switches an AspectRatioFitter between two aspect modes chosen in the inspector, according to
 * screen orientation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElleLin
{
    public class OrientationStateAspectRatioModeAdjuster : OrientationStateAdjuster
    {
        [SerializeField]
        private AspectRatioFitter _aspectRatioFitter;

        [SerializeField]
        private AspectRatioFitter.AspectMode _landscapeMode;
        [SerializeField]
        private AspectRatioFitter.AspectMode _portraitMode;

        /// <summary>
        /// Reset in the editor fills in the fitter from the same GameObject.
        /// </summary>
        protected virtual void Reset()
        {
            _aspectRatioFitter = GetComponent<AspectRatioFitter>();
        }

        protected override void onLandscape()
        {
            _aspectRatioFitter.aspectMode = _landscapeMode;
        }

        protected override void onPortait()
        {
            _aspectRatioFitter.aspectMode = _portraitMode;
        }
    }
}
