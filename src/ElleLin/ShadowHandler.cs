/*
 * Recalculates shadows through the shadow manager whenever the loading scene data notifies its
 * scene-changing option. The work is skipped while ChangingScene is still true.
 */
using UnityEngine;

namespace ElleLin
{ 
    public class ShadowHandler
    {
        FS_ShadowManager _manager;
        LoadingSceneData _loadingSceneData;

        public ShadowHandler(FS_ShadowManager manager, LoadingSceneDataRepository repository) {
            _manager = manager;
            _loadingSceneData = repository.Data;

            initObserver();
        }

        void initObserver() => _loadingSceneData.addObserver(LoadingSceneData.ObservableOptions.ChangingScene, RecalculateShadows);

        public void RecalculateShadows() {
            if (_loadingSceneData.ChangingScene)
                return;

            _manager.RecalculateShadows();
        }
    }
}
