/*
 * Registers one shared RewardService and the inspector-assigned RewardTemplates asset for
 * injection.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class RewardInstaller : MonoInstaller<RewardInstaller>
    {
        [SerializeField] private RewardTemplates _rewardTemplates;

        public override void InstallBindings()
        {
            Container.Bind<RewardService>().AsSingle();
           Container.BindInstance(_rewardTemplates).AsSingle();
        }
    }
}
