/*
 * Publishes the screen's center point to ScreenPositionsRepository under the Center key at start,
 * and again whenever the device orientation changes. Components that read that key, such as
 * PlaceRectTransformOnScreenPosition, can then follow the center.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Pairs a screen position with a world position, and both can be set only through the
    /// constructor.
    /// </summary>
    public class Positions
    {
        public Positions(Vector2 screenPosition, Vector3 worldPosition)
        {
            ScreenPosition = screenPosition;
            WorldPosition = worldPosition;
        }

        public Vector2 ScreenPosition { get; private set; }
        public Vector3 WorldPosition { get; private set; }
    }

    public class ScreenCenterPositionSetter : MonoBehaviour
    {
        private OrientationStateChecker _orientationChecker;
        private ScreenPositionsRepository _positionsRepository;

        [Inject]
        private void Construct(ScreenPositionsRepository positionsRepository, OrientationStateChecker orientationChecker)
        {
            _positionsRepository = positionsRepository;
            _orientationChecker = orientationChecker;
        }

        /// <summary>
        /// The center is written before subscribing, so the key is stored even if the orientation
        /// never changes. OnDestroy removes the handler so the checker keeps no reference to a
        /// destroyed component.
        /// </summary>
        protected virtual void Start()
        {
            updateCenterPosition();
            _orientationChecker.OnDeviceOrientationChange += updateCenterPosition;
        }

        protected virtual void OnDestroy()
        {
            _orientationChecker.OnDeviceOrientationChange -= updateCenterPosition;
        }

        private void updateCenterPosition()
        {
            // Integer division truncates, so a 1081 x 1920 screen gives (540, 960). The same value
            // is stored as both the screen and the world position.
            Vector2 center = new Vector2(Screen.width / 2, Screen.height / 2);
            _positionsRepository.AddPosition(ScreenPositionKey.Center.ToString(), center, center);
        }

    }
}
