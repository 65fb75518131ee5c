/*
 * Animated button that writes its world position into ScreenPositionsRepository every frame under
 * its serialized key's name. It also toggles between a manager image panel and an outline panel.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace ElleLin
{
    public class ManagerButton : DoozyUIAnimatedButton
    {
        [SerializeField]       
        private RectTransform _managerImagePanel, _managerOutlinePanel;

        [SerializeField]
        private ScreenPositionKey _positionKey;

        private ScreenPositionsRepository _screenPositionRepository;
       
        [Inject]
        private void Construct(
            ScreenPositionsRepository screenPositionRepository
        )
        {
            _screenPositionRepository = screenPositionRepository;
        }

        /// <summary>
        /// Repeated every frame so the stored position follows the button if it moves.
        /// </summary>
        private void Update()
            => _screenPositionRepository.AddPosition(_positionKey.ToString(), transform.position, Vector3.zero);

        public void SetManagerActive(bool active)
        {
            // Both panels must be assigned; otherwise the call changes nothing.
            if (_managerImagePanel == null || _managerOutlinePanel == null)
                return;

            _managerImagePanel.gameObject.SetActive(active);
            _managerOutlinePanel.gameObject.SetActive(!active);
        }
    }
}
