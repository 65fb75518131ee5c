/*
 * When Focus is called, it calls MoveCameraToViewModel on the town hall view model without
 * arguments. It then zooms onto it over the inspector-set time with OutSine easing.
 */
using UnityEngine;
using DG.Tweening;
using Zenject;

namespace ElleLin
{
    public class FocusTownHall : MonoBehaviour
    {
        private BuildingViewModelHandler _producerViewModelHandler;

        [SerializeField] private float _zoomTime = 1f;

        [Inject]
        private void Construct(BuildingViewModelHandler producerViewModelHandler)
        {
            _producerViewModelHandler = producerViewModelHandler;
        }

        public void Focus()
        {
            var townHallViewModel = _producerViewModelHandler.TownHallViewModel;
            townHallViewModel.MoveCameraToViewModel();
            townHallViewModel.ZoomCameraToViewModel(_zoomTime, Ease.OutSine);
        }
    }
}
