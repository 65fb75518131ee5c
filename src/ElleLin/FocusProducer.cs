/*
 * Moves and zooms the camera onto the view model of the producer type chosen in the inspector
 * whenever Focus is called. The view model is looked up through BuildingViewModelHandler on every
 * call, so that type must resolve to a view model. The move and the zoom each have their own
 * duration and easing.
 */
using UnityEngine;
using DG.Tweening;
using Zenject;

namespace ElleLin
{
    public class FocusProducer : MonoBehaviour
    {
        private BuildingViewModelHandler _producerViewModelHandler;

        [SerializeField] private ProducerType _producerType;
        [SerializeField] private float _zoomTime = 1f;
        [SerializeField] private float _moveTime = 1f;
        [SerializeField] private Ease _zoomEaseMode = Ease.OutSine;
        [SerializeField] private Ease _moveEaseMode = Ease.OutSine;

        [Inject]
        private void Construct(BuildingViewModelHandler producerViewModelHandler)
        {
            _producerViewModelHandler = producerViewModelHandler;
        }

        public void Focus()
        {
            var producerViewModel = _producerViewModelHandler.GetViewModelForLocationID(_producerType);
            producerViewModel.MoveCameraToViewModel(_moveTime, _moveEaseMode);
            producerViewModel.ZoomCameraToViewModel(_zoomTime, _zoomEaseMode);
        }
    }
}
