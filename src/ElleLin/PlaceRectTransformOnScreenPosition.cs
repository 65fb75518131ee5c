/*
 * Moves a RectTransform every frame to the position stored in ScreenPositionsRepository under the
 * chosen key, plus a fixed offset. Nothing moves until some other component has stored that key.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class PlaceRectTransformOnScreenPosition : MonoBehaviour
    {
        private ScreenPositionsRepository _screenPositionsRepository;

        [SerializeField]
        private RectTransform _rectTransform = null;

        [SerializeField]
        private ScreenPositionKey _screenPositionKey;

        [SerializeField]
        private Vector2 _offset = Vector2.zero;

        [Inject]
        private void Construct(ScreenPositionsRepository screenPositionsRepository)
        {
            _screenPositionsRepository = screenPositionsRepository;
        }

        /// <summary>
        /// Because this runs every frame, the element follows the stored position whenever it
        /// changes. Example: a stored position of (540, 960) with offset (0, -100) gives (540, 860,
        /// 0), since the Vector2 sum is widened with z set to 0.
        /// </summary>
        private void Update()
        {
            if (!_screenPositionsRepository.HasKey(_screenPositionKey.ToString()))
            {
                return;
            }


            Vector2 centerPosition = _screenPositionsRepository.GetPosition(_screenPositionKey.ToString()).ScreenPosition;
            _rectTransform.position = centerPosition + _offset;
        }
    }
}
