using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shows the manager of the workers.
    /// </summary>
    public class UseDistributeWorkersFunctionalityGameobjectActivator : UnityEngine.MonoBehaviour
    {
        private WorkerManagerService.Settings _settings;
        [UnityEngine.SerializeField]
        private bool _activateOnTrue = true;
        // the game objects to show and hide
        [UnityEngine.SerializeField]
        private System.Collections.Generic.List<UnityEngine.GameObject> _objectsToControl = new System.Collections.Generic.List<UnityEngine.GameObject>();

        // Injects construction parameters
        [Inject]
        private void Construct(WorkerManagerService.Settings settings)
        {
            _settings = settings;
        }

        // activates or deactivates objects
        protected virtual void OnEnable()
        {
            checkActivate();
        }

        /// <summary>
        /// Evaluated on every enable, so a change to the setting shows only after the next
        /// OnEnable.
        /// </summary>
        private void checkActivate()
        {
            // True when the setting equals _activateOnTrue. With _activateOnTrue false, the
            // objects show only while the distribute feature is off.
            bool activate = (_activateOnTrue && _settings.UseDistributeWorkersFunctionality) || (!_activateOnTrue && !_settings.UseDistributeWorkersFunctionality);

            foreach (var g in _objectsToControl)
            {
                g.SetActive(activate);
            }
        }
    }
} // ElleLin
