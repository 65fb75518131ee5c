/*
 * Restarts the app by loading the scene named by GeneralSceneName.Restart through Zenject's scene
 * loader, so the loaded scene gets its bindings installed.
 */
using Zenject;

namespace ElleLin
{
    public class RestartService
    {
        private ZenjectSceneLoader _sceneLoader;

        [Inject]
        private void Construct(ZenjectSceneLoader sceneLoader)
        {
            _sceneLoader = sceneLoader;
        }

        public void RestartApp()
        {
            _sceneLoader.LoadScene(GeneralSceneName.Restart.ToString());
        }
    }
}
