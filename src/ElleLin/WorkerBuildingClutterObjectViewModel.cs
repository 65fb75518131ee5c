/*
 * Shows one worker building stage from a list ordered by required town level. It picks the highest
 * stage the town level reaches that has a clutter object. Initialization switches stages
 * instantly, while later level changes toggle the old stage off and delay the new one. The
 * collider is enabled only once a stage is active, and editor validation keeps the required levels
 * strictly increasing.
 */
using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// This ViewModel controls the worker building which grows with the town level.
    /// </summary>
    public class WorkerBuildingClutterObjectViewModel : TownClutterObjectViewModel
    {
        AnimatedClutterObject _activeData;
        public AnimatedClutterObject ActiveData => _activeData;

        [SerializeField]
        Collider _collider;

        /// <summary>
        /// By default there are six stages, at town levels 5 through 30 in steps of 5.
        /// </summary>
        [SerializeField]
        AnimatedClutterObject[] workerBuildingDatas = new AnimatedClutterObject[_standardWorkerBuildingLevelCount] {
            new AnimatedClutterObject(5),
            new AnimatedClutterObject(10),
            new AnimatedClutterObject(15),
            new AnimatedClutterObject(20),
            new AnimatedClutterObject(25),
            new AnimatedClutterObject(30)
        };

        const int _standardWorkerBuildingLevelCount = 6;

        /// <summary>
        /// Initialize town visual representation by searching for the highest level spawning animation.
        /// </summary>
        /// <param name="townLevel"></param>
        public override void InitViewModelForTownLevel(int townLevel) {
            if (this == null || gameObject == null)
                return;

            // The collider stays off unless a stage qualifies, so a town below every stage has no
            // clickable building.
            _collider.enabled = false;

            _activeData = null;

            // Walking down from the last entry, the first stage with an object whose level is
            // reached becomes active. Every other stage is hidden unless it shares the active
            // object. Example with defaults and level 17: stages 30 and 20 are hidden, 15 is
            // shown, and 10 and 5 are hidden.
            for (int i = workerBuildingDatas.Length - 1; i >= 0; i--) {
                if (workerBuildingDatas[i].ClutterObject == null)
                    continue;

                if ((_activeData != null) || townLevel < workerBuildingDatas[i].GetRequiredTownLevel()) {
                    if (_activeData == null || _activeData.ClutterObject != workerBuildingDatas[i].ClutterObject)
                        workerBuildingDatas[i].ToggleInstant(false);
                } else {
                    _activeData = workerBuildingDatas[i];
                    workerBuildingDatas[i].ToggleInstant(true);
                    _collider.enabled = true;
                }
            }
        }

        /// <summary>
        /// Activating behaviour dependent on the town level.
        /// </summary>
        /// <param name="townLevel"></param>
        public override void OnTownLevelChange(int townLevel) {
            // Level zero uses instant initialization, which hides every stage whose required level
            // is above zero.
            if (townLevel == 0) {
                InitViewModelForTownLevel(townLevel);

                return;
            }

            // This uses the same top-down search as initialization, but only the chosen stage is
            // touched. Stages below it are not toggled here.
            for (int i = workerBuildingDatas.Length - 1; i >= 0; i--) {
                if (!(workerBuildingDatas[i].GetRequiredTownLevel() > townLevel)
                    && workerBuildingDatas[i].ClutterObject != null
                ) {
                    activateData(workerBuildingDatas[i]);

                    return;
                }
            }
        }

        void activateData(AnimatedClutterObject data) {
            if (data.ClutterObject == null)
                return;

            if (_activeData == data)
                return;

            // Two entries may share one clutter object, and switching between them changes nothing
            // visible.
            if (_activeData != null && data.ClutterObject == _activeData.ClutterObject)
                return;

            if (_activeData != null) {
                _activeData.Toggle(false);

                // The incoming stage turns on only after the duration returned by the outgoing
                // stage's GetInAnimationDuration.
                StartCoroutine(data.DelayedToggle(true, _activeData.GetInAnimationDuration()));
            } else
                data.Toggle(true);

            _activeData = data;
            _collider.enabled = true;
        }

        #region Editor-Only

        private void OnValidate() {
            for (int i = 1; i < workerBuildingDatas.Length; i++) {
                // Example: levels 5, 5, 3 become 5, 6, 7, because each correction uses the already
                // corrected previous value.
                if (workerBuildingDatas[i].GetRequiredTownLevel() <= workerBuildingDatas[i - 1].GetRequiredTownLevel())
                    workerBuildingDatas[i].RequiredTownLevel = workerBuildingDatas[i - 1].GetRequiredTownLevel() + 1;
            }
        }

        #endregion
    }
}
