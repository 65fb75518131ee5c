/*
 * Loads and saves game data with the backend through RemoteDataRepository, and reads and writes
 * single named settings as serialized strings. Every backend request passes one of the private
 * callbacks below. Each callback clears _isWorking and raises the matching event, which is how the
 * InitialLoad and InitialSave coroutines know when to finish. Saving, Set and Get refuse to run
 * until the repository reports IsLoaded. A device-mismatch load that no one handles raises
 * HasUnhandledDeviceMismatchMessages so it can be checked later.
 */
using System;
using System.Collections;
using BackendService;
using UnityEngine;

namespace ElleLin.Backend
{
  public class RemoteSaveLoadService
  {
    #region Members

    #region Events

    public event EventHandler OnLoadingSucceeded;
    public event EventHandler OnLoadingSucceededDeviceMismatch;
    public event EventHandler<RequestErrorEventArgs> OnLoadingFailed;

    public event EventHandler OnSavingSucceeded;
    public event EventHandler<RequestErrorEventArgs> OnSavingFailed;
    #endregion

    // helpers for event handler lambdas
    private bool _isWorking;
    private RemoteDataRepository _remoteDataRepository;

    #endregion

    #region Properties
    /// <summary>
    /// Only set to true, and only when a mismatch load finishes with no subscriber to
    /// OnLoadingSucceededDeviceMismatch; this class never clears it.
    /// </summary>
    public bool HasUnhandledDeviceMismatchMessages { get; set; }
    #endregion

    #region Methods
    public RemoteSaveLoadService(RemoteDataRepository remoteDataRepository)
    {
      _isWorking = false;

      _remoteDataRepository = remoteDataRepository;
    }

    public void Initialize(LocalData data)
    {
      _remoteDataRepository.LoadFromData(data);
    }

    public bool IsLoaded
    {
      // Reports false rather than throwing when no repository was supplied.
      get { return _remoteDataRepository != null && _remoteDataRepository.IsLoaded; }
    }

    public IEnumerator InitialLoad()
    {
      // The flag is set before the request starts, so a callback that clears it, even one that
      // runs during LoadFromBackend itself, still ends the wait.
      _isWorking = true;
      _remoteDataRepository.LoadFromBackend(LoadingSucceededCallback, LoadingSucceededDeviceMismatchCallback, LoadingFailedCallback);

      // Any of the three loading callbacks clears the flag, so the coroutine ends on success, on
      // mismatch and on failure alike.
      yield return new WaitUntil(() => { return _isWorking == false; });
    }
    public IEnumerator InitialSave()
    {
      if (_remoteDataRepository.IsLoaded == false)
      {
        Debug.LogError("Trying to save data before it's loaded completely");
        // Waits one frame and ends without contacting the backend.
        yield return null;
      }
      else
      {
        _isWorking = true;
        _remoteDataRepository.SaveToBackend(SavingSucceededCallback, SavingFailedCallback);

        yield return new WaitUntil(() => { return _isWorking == false; });
      }
    }

    /// <summary>
    /// The result of this save arrives only through OnSavingSucceeded or OnSavingFailed.
    /// </summary>
    public void Save()
    {
      if (_remoteDataRepository.IsLoaded == false)
      {
        Debug.LogError("Trying to save data before it's loaded completely");
        return;
      }
      _remoteDataRepository.SaveToBackend(SavingSucceededCallback, SavingFailedCallback);
    }

    public void SaveSync()
    {
      if (_remoteDataRepository.IsLoaded == false)
      {
        Debug.LogError("Trying to save data before it's loaded completely");
        return;
      }
      // No callbacks are passed, so no saving events are raised for this path.
      _remoteDataRepository.SaveToBackendSync();
    }

    public void Load()
    {
      // Unlike the save methods, loading has no IsLoaded guard, because it is the step that fills
      // the repository.
      _remoteDataRepository.LoadFromBackend(LoadingSucceededCallback, LoadingSucceededDeviceMismatchCallback, LoadingFailedCallback);
    }

    public void Set<T>(T objectToSave, string settingName)
    {
      if (_remoteDataRepository.IsLoaded == false)
      {
        Debug.LogError("Trying to set data before it's loaded completely");
        // Debug.Break pauses the editor so the early access can be inspected.
        Debug.Break();
        return;
      }
      // The value is stored as a string under settingName; Get reverses this with Deserialize<T>.
      string serializedData = StringSerializationAPI.Serialize(objectToSave);
      _remoteDataRepository.Set(settingName, serializedData);
    }

    public T Get<T>(string settingName)
    {
      if (_remoteDataRepository.IsLoaded == false)
      {
        Debug.LogError("Trying to get data before it's loaded completely");
        Debug.Break();
        return default(T);
      }

      string serializedData = _remoteDataRepository.Get(settingName);

      T result = default(T);
      // A missing or empty setting returns default(T), for example 0 for an int or null for a
      // class.
      if (string.IsNullOrEmpty(serializedData) == false)
      {
        result = StringSerializationAPI.Deserialize<T>(serializedData);
      }

      return result;
    }

    #region Callbacks

    private void LoadingSucceededCallback(GetSaveGameResponse<LocalData> response)
    {
      _isWorking = false;
      if (OnLoadingSucceeded != null)
      {
        // The response is not passed on; subscribers receive an empty EventArgs.
        OnLoadingSucceeded(this, new EventArgs());
      }
    }

    private void LoadingSucceededDeviceMismatchCallback(GetSaveGameResponse<LocalData> response)
    {
      _isWorking = false;
      if (OnLoadingSucceededDeviceMismatch != null)
      {
        OnLoadingSucceededDeviceMismatch(this, new EventArgs());
      }
      else
      {
        HasUnhandledDeviceMismatchMessages = true;
      }
    }

    private void LoadingFailedCallback(RequestHandler.RequestError response)
    {
      // The failure is logged whether or not anyone subscribes to OnLoadingFailed.
      Debug.LogError("Loading data from backend failed: " + response.message);
      _isWorking = false;
      if (OnLoadingFailed != null)
      {
        // The request error is wrapped so subscribers can read it through
        // RequestErrorEventArgs.Data.
        OnLoadingFailed(this, new RequestErrorEventArgs(response));
      }
    }

    private void SavingSucceededCallback(SaveGameResponse response)
    {
      _isWorking = false;
      if (OnSavingSucceeded != null)
      {
        OnSavingSucceeded(this, new EventArgs());
      }
    }

    private void SavingFailedCallback(RequestHandler.RequestError response)
    {
      _isWorking = false;
      if (OnSavingFailed != null)
      {
        OnSavingFailed(this, new RequestErrorEventArgs(response));
      }
    }
    #endregion
    #endregion

  }
}
