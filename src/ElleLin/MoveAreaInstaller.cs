/*
 * An inspector-editable asset that binds one CameraRectangularMoveArea.Settings instance into the
 * Zenject container, so that CameraRectangularMoveArea can receive it through its constructor.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    [CreateAssetMenu(fileName = "TownViewMoveAreaInstaller", menuName = "Installers/TownViewMoveAreaInstaller")]
    public class MoveAreaInstaller : ScriptableObjectInstaller<MoveAreaInstaller>
    {
        [SerializeField]
        private CameraRectangularMoveArea.Settings _moveAreaSettings = null;

        public override void InstallBindings()
        {
            Container.BindInstance(_moveAreaSettings).AsSingle();
        }
    }
}
