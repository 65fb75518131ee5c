/*
 * Registers one shared OfflineTimeService for injection.
 */
using Zenject;

namespace ElleLin
{
    public class OfflineTimeInstaller : MonoInstaller<OfflineTimeInstaller>
    {
        public override void InstallBindings()
        {
            this.Container.Bind<OfflineTimeService>().AsSingle();
        }
    }
}
