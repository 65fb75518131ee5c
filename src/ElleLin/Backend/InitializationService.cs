using System;
using System.Collections;
using BackendService;
using Teldator.Config;
using UnityEngine;
using Zenject;

namespace ElleLin.Backend
{
  /// <summary>
  /// The backend's part of the start: points the request handler at the game server the config
  /// names, signs in (with a new account on the first start) and loads the save.
  /// </summary>
  public class InitializationService : MonoBehaviour
  {
    /// <summary>
    /// Set in a scene that has no boot of its own (the backend test scene): there the service
    /// starts the backend with this config when the scene starts.
    /// </summary>
    [SerializeField] private bool _initializeOnStart;
    [SerializeField] private BackendConfig _backendConfig = new BackendConfig();

    private RequestHandler _requestHandler;
    private AuthenticationService _authenticationService;
    private RemoteSaveLoadService _remoteSaveLoadService;

    [Inject]
    public void Construct(RequestHandler requestHandler, AuthenticationService authenticationService, RemoteSaveLoadService remoteSaveLoadService)
    {
      _requestHandler = requestHandler;
      _authenticationService = authenticationService;
      _remoteSaveLoadService = remoteSaveLoadService;
    }

    private void Start()
    {
      if (_initializeOnStart)
      {
        Initialize(_backendConfig, null, null);
      }
    }

    /// <summary>
    /// Uses the live server of the config's backendConfig. onInitialized runs once the save is
    /// loaded (a new player's empty one too, or another device's after a mismatch); onFailed when
    /// signing in or loading fails.
    /// </summary>
    public void Initialize(BackendConfig backendConfig, Action onInitialized, Action onFailed)
    {
      ServerConfig serverConfig = backendConfig.LiveConfig;
      _requestHandler.InitializeServer(serverConfig.ServerUrl, serverConfig.ServerPort);

      StartCoroutine(initialize(onInitialized, onFailed));
    }

    private IEnumerator initialize(Action onInitialized, Action onFailed)
    {
      bool? loggedIn = null;
      _authenticationService.Login(() => loggedIn = true, error =>
      {
        Debug.LogError("Signing in to the backend failed: " + error.message);
        loggedIn = false;
      });
      yield return new WaitUntil(() => loggedIn.HasValue);

      if (loggedIn.Value)
      {
        yield return _remoteSaveLoadService.InitialLoad();
      }

      if (loggedIn.Value && _remoteSaveLoadService.IsLoaded)
      {
        onInitialized?.Invoke();
      }
      else
      {
        onFailed?.Invoke();
      }
    }
  }
}
