/*
 * Binds the inspector-assigned RatingSettings instance and a single RatingDataRepository for
 * injection.
 */
using Zenject;

namespace ElleLin
{
    public class RatingInstaller : MonoInstaller<RatingInstaller>
    {

        [UnityEngine.SerializeField]
        private RatingSettings _ratingSetting;

        public override void InstallBindings()
        {
            Container.Bind<RatingSettings>().FromInstance(_ratingSetting).AsSingle();
            Container.Bind<RatingDataRepository>().AsSingle();
        }

    }
}
