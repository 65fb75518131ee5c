/*
 * Base for components that react to screen orientation. It receives the shared checker by
 * injection, applies the current orientation once in Start, and then applies it again on each
 * change event until the component is destroyed.
 */
using Zenject;
using UnityEngine;

namespace ElleLin
{
    public abstract class OrientationStateAdjuster : MonoBehaviour
    {
        private OrientationStateChecker _orientationChecker;

        [Inject]
        private void Construct(OrientationStateChecker orientationChecker)
        {
            _orientationChecker = orientationChecker;
        }

        protected virtual void Start()
        {
            // Applying once before subscribing makes the component match the screen even if no
            // change event ever fires.
            checkOrientation();

            _orientationChecker.OnDeviceOrientationChange += checkOrientation;
        }

        protected virtual void OnDestroy()
        {
            // Unsubscribing stops the shared checker from calling into a destroyed component.
            _orientationChecker.OnDeviceOrientationChange -= checkOrientation;
        }

        private void checkOrientation()
        {
            if (_orientationChecker.CurrentOrientation == Orientation.Landscape)
            {
                onLandscape();
            }
            else
            {
                onPortait();
            }
        }

        protected abstract void onLandscape();

        protected abstract void onPortait();
    }
}
