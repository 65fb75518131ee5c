/*
 * Test UI that saves a fixed LocalData value to the backend, triggers loads, and shows the loaded
 * data as serialized text in an input field.
 */
using ElleLin.Backend;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin.Backend.Test
{
  public class BackendTestSaveLoad : MonoBehaviour
  {
    [SerializeField]
    private InputField _inputField;

    private RemoteSaveLoadService _remoteSaveLoadService;
    private RemoteDataRepository _remoteDataRepository;

    [Inject]
    private void Construct(RemoteSaveLoadService remoteSaveLoadService, RemoteDataRepository remoteDataRepository)
    {
      _remoteSaveLoadService = remoteSaveLoadService;
      _remoteDataRepository = remoteDataRepository;
    }

    private void Start()
    {
      // Subscribes in Start, after injection has supplied the service; only successful loads
      // update the field.
      _remoteSaveLoadService.OnLoadingSucceeded += RemoteSaveLoadService_OnLoadingSucceeded;
    }

    private void RemoteSaveLoadService_OnLoadingSucceeded(object sender, System.EventArgs e)
    {
      _inputField.text = StringSerializationAPI.Serialize(_remoteDataRepository.Get());
    }

    // save, load

    public void Save()
    {
      // Replaces the repository's data with a new LocalData whose Increment is 100, then pushes it
      // to the backend.
      LocalData data = new LocalData();
      data.Increment = 100;
      _remoteDataRepository.Set(data);
      _remoteSaveLoadService.Save();
    }

    public void Load()
    {
      // Only starts the request; the field changes when OnLoadingSucceeded fires.
      _remoteSaveLoadService.Load();
    }
  }
}
