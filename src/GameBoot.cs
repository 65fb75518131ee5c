using ElleLin.Backend;
using Teldator.Config;
using UnityEngine;
using Zenject;

/// <summary>
/// The start of the first scene: loads the config through the ConfigLoader while its status views
/// show how it goes, signs in and loads the save through the backend, then opens the main scene.
/// A failed step shows the try-again view and starts over after a delay.
/// </summary>
public class GameBoot : MonoBehaviour
{
    [SerializeField] private ConfigLoader _configLoader;
    [SerializeField] private LoadingConfigView _loadingConfigView;
    [SerializeField] private PleaseUpgradeView _pleaseUpgradeView;
    [SerializeField] private TryAgainView _tryAgainView;
    [SerializeField] private string _mainSceneName = "Main";
    [SerializeField] private float _retryDelay = 3f;

    private InitializationService _initializationService;
    private ZenjectSceneLoader _sceneLoader;

    [Inject]
    public void Construct(InitializationService initializationService, ZenjectSceneLoader sceneLoader)
    {
        _initializationService = initializationService;
        _sceneLoader = sceneLoader;
    }

    private void Start()
    {
        _configLoader.OnVersion += version => _loadingConfigView.VersionText = version.ToString();
        _configLoader.OnUpgradeNeeded += showUpgrade;
        _configLoader.OnError += retry;
        _configLoader.OnLoadFinished += signIn;
        load();
    }

    private void load()
    {
        _tryAgainView.Hide();
        _pleaseUpgradeView.Hide();
        _loadingConfigView.Show();
        _configLoader.Load();
    }

    private void showUpgrade()
    {
        _loadingConfigView.Hide();
        _pleaseUpgradeView.Show();
    }

    private void retry()
    {
        _loadingConfigView.Hide();
        _tryAgainView.Show();
        Invoke(nameof(load), _retryDelay);
    }

    private void signIn(Config config)
    {
        _initializationService.Initialize(config.BackendConfig, openMainScene, retry);
    }

    private void openMainScene()
    {
        _sceneLoader.LoadScene(_mainSceneName);
    }
}
