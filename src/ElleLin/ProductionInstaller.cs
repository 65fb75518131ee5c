/*
 * Binds the production efficiency and production chain path services as single shared instances.
 */
using Zenject;

namespace ElleLin
{
    public class ProductionInstaller : MonoInstaller<ProductionInstaller>
    {
        public override void InstallBindings()
        {

            Container.Bind<ProductionEfficiencyService>().AsSingle();
            Container.Bind<ProductionChainPathService>().AsSingle();
        }
    }
}
