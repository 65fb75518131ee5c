/*
 * Binds a rectangular camera move area for the region view and its initializer. In the editor
 * only, it also adds a gizmo drawer component.
 */
using Zenject;
using ElleLin;

public class RegionViewContentInstaller : MonoInstaller<RegionViewContentInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind(typeof(CameraRectangularMoveArea), typeof(ICameraMoveArea))
            .To<CameraRectangularMoveArea>().AsSingle();

        Container.Bind(typeof(RegionViewMoveAreaInitializer), typeof(IInitializable))
            .To<RegionViewMoveAreaInitializer>().AsSingle().NonLazy();

        // In builds this check skips the binding entirely. In the editor, the drawer is added as a
        // new component on this installer's GameObject.
        if (UnityEngine.Application.isEditor)
        {
            Container.Bind<CameraRectangleMoveAreaGizmoDrawerHandler>()
                .FromNewComponentOn(gameObject).AsSingle()
                .When(_ => UnityEngine.Application.isEditor)
                .NonLazy();
        }
    }
}
