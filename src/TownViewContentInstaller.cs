/*
 * Binds a rectangular camera move area for the town view and its initializer. In the editor only,
 * it also adds a gizmo drawer component.
 */
using Zenject;
using ElleLin;

public class TownViewContentInstaller : MonoInstaller<TownViewContentInstaller>
{
    public override void InstallBindings()
    {
        Container.Bind(typeof(CameraRectangularMoveArea), typeof(ICameraMoveArea))
            .To<CameraRectangularMoveArea>().AsSingle();

        // Unlike the region version, this binding has no NonLazy. Because it is registered as
        // IInitializable, it is still resolved and initialized at scene startup.
        Container.Bind(typeof(TownViewMoveAreaInitializer), typeof(IInitializable))
            .To<TownViewMoveAreaInitializer>().AsSingle();

        // In builds this check skips the binding entirely. In the editor, the drawer becomes a new
        // component on this GameObject.
        if (UnityEngine.Application.isEditor)
        {
            Container.Bind<CameraRectangleMoveAreaGizmoDrawerHandler>()
                .FromNewComponentOn(gameObject).AsSingle()
                .When(_ => UnityEngine.Application.isEditor)
                .NonLazy();
        }
    }
}
