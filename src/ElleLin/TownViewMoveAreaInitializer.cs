/*
 * Hands the rectangular move area to the town view camera handler during Zenject's initialize
 * phase; the handler passes it straight on to its move handler.
 */
using Zenject;

namespace ElleLin
{
    public class TownViewMoveAreaInitializer : IInitializable
    {
        private CameraRectangularMoveArea _moveArea;
        private TownViewCameraHandler _cameraHandler;

        [Inject]
        public TownViewMoveAreaInitializer(CameraRectangularMoveArea moveArea, TownViewCameraHandler cameraHandler)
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
