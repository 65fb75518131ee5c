/*
 * Zenject bindings for action events. The service and handler are eager singletons, with the
 * handler also registered for late ticks and initialization, and the factory is a lazy singleton.
 */
using UnityEngine;
using Zenject;

namespace ElleLin 
{
	public class ActionEventsInstaller : MonoInstaller<ActionEventsInstaller>
	{
        public override void InstallBindings()
        {
            Container.Bind<ActionEventsService>().AsSingle().NonLazy();
            Container.Bind(typeof(ActionEventsHandler), typeof(ILateTickable), typeof(IInitializable)).To<ActionEventsHandler>().AsSingle().NonLazy();
            Container.Bind<TownActionEventsFactory>().AsSingle();
		}
    }
}
