/*
 * Hands the rectangular move area to the region view camera handler during Zenject's initialize
 * phase, after both objects have been constructed and injected.
 */
using Zenject;

namespace ElleLin
{
    public class RegionViewMoveAreaInitializer : IInitializable
    {
        private CameraRectangularMoveArea _moveArea;
        private RegionViewCameraHandler _cameraHandler;

        [Inject]
        public RegionViewMoveAreaInitializer(CameraRectangularMoveArea moveArea, RegionViewCameraHandler cameraHandler)
        {
            _moveArea = moveArea;
            _cameraHandler = cameraHandler;
        }

        public void Initialize()
        {
            _cameraHandler.SetMoveArea(_moveArea);
        }
    }
}
