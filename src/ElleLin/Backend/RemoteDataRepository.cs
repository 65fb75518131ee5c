using System;
using BackendService;
using UnityEngine;

namespace ElleLin.Backend
{
  /// <summary>
  /// Holds the save game in memory as LocalData, and loads and saves it whole on the game server
  /// through the SaveGameAdapter.
  /// </summary>
  public class RemoteDataRepository
  {
    private const string SaveGameKey = "LocalData";

    private SaveGameAdapter _saveGameAdapter;
    private LocalData _localData;

    public RemoteDataRepository(SaveGameAdapter saveGameAdapter)
    {
      _saveGameAdapter = saveGameAdapter;
      _localData = new LocalData();
    }

    /// <summary>
    /// True once data came from the server or from LoadFromData; a new player's empty save
    /// counts as loaded.
    /// </summary>
    public bool IsLoaded { get; private set; }

    /// <summary>
    /// Returns null when nothing is stored under key.
    /// </summary>
    public string Get(string key)
    {
      string serializedData;
      _localData.Values.TryGetValue(key, out serializedData);
      return serializedData;
    }

    public LocalData Get()
    {
      return _localData;
    }

    public void Set(string key, string serializedData)
    {
      _localData.Values[key] = serializedData;
    }

    /// <summary>
    /// Replaces the whole save; unlike LoadFromData it does not mark it as loaded.
    /// </summary>
    public void Set(LocalData data)
    {
      _localData = data;
    }

    public void LoadFromData(LocalData data)
    {
      _localData = data;
      IsLoaded = true;
    }

    /// <summary>
    /// A key with no save on the server (404) is a new player: the empty save is loaded and
    /// reported as a success. A save last written by another device is loaded too, but reported
    /// through deviceMismatch.
    /// </summary>
    public void LoadFromBackend(Action<GetSaveGameResponse<LocalData>> callback, Action<GetSaveGameResponse<LocalData>> deviceMismatchCallback, Action<RequestHandler.RequestError> errorCallback)
    {
      _saveGameAdapter.LoadGame<LocalData>(SaveGameKey, response =>
      {
        LoadFromData(response.saveGame ?? new LocalData());

        string deviceId = _localData.DeviceId;
        if (string.IsNullOrEmpty(deviceId) == false && deviceId != SystemInfo.deviceUniqueIdentifier)
        {
          deviceMismatchCallback(response);
        }
        else
        {
          callback(response);
        }
      }, error =>
      {
        if (error.responsCode == 404)
        {
          LoadFromData(new LocalData());
          callback(new GetSaveGameResponse<LocalData> { success = true, key = SaveGameKey, saveGame = _localData });
        }
        else
        {
          errorCallback(error);
        }
      });
    }

    public void SaveToBackend(Action<SaveGameResponse> callback, Action<RequestHandler.RequestError> errorCallback)
    {
      prepareSave();
      _saveGameAdapter.SaveGame(SaveGameKey, _localData, callback, errorCallback);
    }

    /// <summary>
    /// Fire and forget: the result is not reported.
    /// </summary>
    public void SaveToBackendSync()
    {
      prepareSave();
      _saveGameAdapter.SaveGameSync(SaveGameKey, _localData);
    }

    private void prepareSave()
    {
      _localData.DeviceId = SystemInfo.deviceUniqueIdentifier;
      _localData.Increment++;
    }
  }
}
