using Zenject;
using BackendService;

namespace ElleLin.Backend
{
  /// <summary>
  /// The game's wiring of the backend user, login and save stack, for the project context so that
  /// every scene gets the same instances. The MonoBehaviour services get their own GameObjects
  /// under the context. The game server's address comes from the config, through
  /// InitializationService.Initialize.
  /// </summary>
  public class BackendInstaller : MonoInstaller<BackendInstaller>
  {
    public override void InstallBindings()
    {
      Container.Bind<EncryptionServiceNonMonoBehaviour>().AsSingle();
      Container.Bind<SerializationServiceNonMonoBehaviour>().AsSingle();

      Container.Bind<InitializationService>().FromNewComponentOnNewGameObject().AsSingle();
      Container.Bind<RequestHandler>().FromNewComponentOnNewGameObject().AsSingle();
      Container.Bind<AuthAdapter>().FromNewComponentOnNewGameObject().AsSingle();
      Container.Bind<SaveGameAdapter>().FromNewComponentOnNewGameObject().AsSingle();
      Container.Bind<ISerializer>().To<FullSerializerImplementation>().AsSingle();

      // Backend
      Container.Bind<BackendUser>().AsSingle();
      Container.Bind<BackendUserService>().AsSingle();

      // Authentication
      Container.Bind<AuthenticationService>().AsSingle();

      // Save Load
      Container.Bind<RemoteSaveLoadService>().AsSingle();
      Container.Bind<RemoteDataRepository>().AsSingle();
      Container.DeclareSignal<SaveProcessStartedSignal>();
      Container.DeclareSignal<SaveProcessFinishedSignal>();

      Container.Bind<SaveLoadService>().AsSingle();
      Container.Bind<LocalDataRepository>().AsSingle();
    }
  }
}
