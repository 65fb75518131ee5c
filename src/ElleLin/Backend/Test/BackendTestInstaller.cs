/*
 * Sets up the backend test scene in Zenject. Scene components are looked up with FindObjectOfType
 * when bindings are installed, so they must already exist in the scene. Everything else is bound
 * as a container-created singleton, and the serializer is fixed to FullSerializerImplementation.
 */
using UnityEngine;
using Zenject;
using BackendService;

namespace ElleLin.Backend.Test
{
  public class BackendTestInstaller : MonoInstaller<BackendTestInstaller>
  {
    public override void InstallBindings()
    {
      Container.Bind<EncryptionServiceNonMonoBehaviour>().AsSingle();

      Container.Bind<InitializationService>().FromInstance(GameObject.FindObjectOfType<InitializationService>()).AsSingle();
      Container.Bind<RequestHandler>().FromInstance(GameObject.FindObjectOfType<RequestHandler>()).AsSingle();
      Container.Bind<AuthAdapter>().FromInstance(GameObject.FindObjectOfType<AuthAdapter>()).AsSingle();
      Container.Bind<SaveGameAdapter>().FromInstance(GameObject.FindObjectOfType<SaveGameAdapter>()).AsSingle();
      Container.Bind<ISerializer>().To<FullSerializerImplementation>().AsSingle();

      // Backend
      Container.Bind<BackendUser>().AsSingle();

      // Authentication
      Container.Bind<AuthenticationService>().AsSingle();

      // Save Load
      Container.Bind<RemoteSaveLoadService>().AsSingle();
      // RemoteSaveLoadService takes a RemoteDataRepository in its constructor, so that repository
      // needs this binding.
      Container.Bind<RemoteDataRepository>().AsSingle();

      Container.Bind<SaveLoadService>().AsSingle();
      Container.Bind<LocalDataRepository>().AsSingle();

    }
  }
}
