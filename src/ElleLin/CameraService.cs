/*
 * Forwards MoveTo and ZoomTo calls to the most recently registered CameraHandler; before any
 * registration both calls do nothing. Registering again replaces the previous handler.
 */
using UnityEngine;
using CalraNex;
using Zenject;
using DG.Tweening;

namespace ElleLin
{
    public class CameraService
    {
        private CameraHandler _currentCameraHandler;

        public void RegisterCameraHandler(CameraHandler handler)
        {
            _currentCameraHandler = handler;
        }

        /// <summary>
        /// The default ease matches the DefaultTweenMode default in both handlers' settings.
        /// </summary>
        public void MoveTo(Vector3 pos, float tweenSpeed, Ease easeMode =  Ease.InOutQuad)
        {
            if(_currentCameraHandler == null)
            {
                return;
            }

            _currentCameraHandler.MoveTo(pos, tweenSpeed, easeMode);
        }

        public void ZoomTo(float toZoom, float tweenSpeed, Ease easeMode = Ease.InOutQuad)
        {
            if(_currentCameraHandler == null)
            {
                return;
            }

            _currentCameraHandler.ZoomTo(toZoom, tweenSpeed, easeMode);
        }
    }
}
