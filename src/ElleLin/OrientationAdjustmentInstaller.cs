/*
 * Supplies the shared settings, edited in the inspector, for the canvas scale and landscape
 * content adjusters. It also creates the one orientation checker that every adjuster subscribes
 * to.
 */
using ElleLin;
using Zenject;
using UnityEngine;

namespace ElleLin
{
    public class OrientationAdjustmentInstaller : MonoInstaller<OrientationAdjustmentInstaller>
    {
        [SerializeField]
        private OrientationStateCanvasScaleAdjuster.Settings _orientationStateCanvasScaleAdjusterSettings;
        [SerializeField]
        private OrientationStateLandscapeCanvasContentAdjuster.Settings _orientationStateLandscapeCanvasContentAdjusterSettings;

        [SerializeField]
        private OrientationStateChecker _stateCheckerPrefab;

        public override void InstallBindings()
        {
            Container.BindInstance(_orientationStateCanvasScaleAdjusterSettings).AsSingle();
            Container.BindInstance(_orientationStateLandscapeCanvasContentAdjusterSettings).AsSingle();

            // NonLazy creates the checker from its prefab during installation, so it is already
            // tracking the screen before any adjuster asks for it.
            Container.Bind<OrientationStateChecker>().FromComponentInNewPrefab(_stateCheckerPrefab).AsSingle()
                .NonLazy();
        }
    }
}
