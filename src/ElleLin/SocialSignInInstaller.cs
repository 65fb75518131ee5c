/*
 * Registers the social sign-in feature with Zenject. The sign-in handler, the difference handler
 * and the Google Play backend-user saver are non-lazy singletons that also receive IInitializable
 * and IDisposable calls. A factory builds the account-change popup from a prefab, and single
 * instances are bound for the save-game service, the social service and the shared SocialUser.
 */
using StoreBackend;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Zenject;

namespace ElleLin
{
    public class SocialSignInInstaller:MonoInstaller<SocialSignInInstaller>
    {
        [SerializeField]
        private SocialSaveAccountChangeUserPopup _socialSaveAccountChangeUserPopupPrefab = default;
        [SerializeField]
        private AlvarioConfig _alvarioConfig;
        
        public override void InstallBindings()
        {
            // Binding to IInitializable and IDisposable as well lets Zenject call Initialize at
            // startup and Dispose at teardown, where the handlers unsubscribe.
            Container.Bind<IInitializable, System.IDisposable, SocialSignInHandler>().To<SocialSignInHandler>().AsSingle().NonLazy();
            Container.Bind<IInitializable, System.IDisposable, SocialBackendUserDifferenceHandler>().To<SocialBackendUserDifferenceHandler>().AsSingle().NonLazy();
            
            Container.BindFactory<SocialSaveAccountChangeUserPopup.ConstructionData, SocialSaveAccountChangeUserPopup, SocialSaveAccountChangeUserPopup.Factory>()
                .FromComponentInNewPrefab(_socialSaveAccountChangeUserPopupPrefab)
                .NonLazy();
            
            Container.Bind<IInitializable, System.IDisposable, GooglePlaySocialBackendUserSaver>().To<GooglePlaySocialBackendUserSaver>().AsSingle().NonLazy();
            Container.Bind<GooglePlaySavegameService>().AsSingle();
            // SocialService resolves to the Google Play version, so consumers depend only on the
            // base type.
            Container.Bind<SocialService>().To<GooglePlaySocialService>().AsSingle();
            
            Container.Bind<SocialUser>().AsSingle();
        }
    }
}
