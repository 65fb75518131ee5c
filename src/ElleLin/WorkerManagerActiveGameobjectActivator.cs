/*
 * Shows the listed game objects while the town's worker manager bonus is active and hides them
 * otherwise. Start applies the current state and subscribes to the manager data's property
 * changes, and OnDestroy unsubscribes.
 */
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shows the manager of the workers.
    /// </summary>
    public class WorkerManagerActiveGameobjectActivator : UnityEngine.MonoBehaviour
    {
        private TownData _town;

        // the game objects to show
        [UnityEngine.SerializeField]
        private System.Collections.Generic.List<UnityEngine.GameObject> _objectsToControl = new System.Collections.Generic.List<UnityEngine.GameObject>();

        // Injects construction parameters
        [Inject]
        private void Construct(TownData town)
        {
            _town = town;
        }

        // updates the objects and registers the observer
        protected virtual void Start()
        {
            checkActivate(_town.WorkerManagerData);
            _town.WorkerManagerData.PropertyChanged += onWorkerManagerDataChange;
        }

        protected virtual void OnDestroy()
        {
            _town.WorkerManagerData.PropertyChanged -= onWorkerManagerDataChange;
        }

        private void onWorkerManagerDataChange(object obj, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Other properties, including BonusExiresAt, are ignored; visibility follows
            // BonusActive, which WorkerManagerService sets when the bonus is checked.
            if (args.PropertyName != "BonusActive")
            {
                return;
            }

            // The sender is the WorkerManagerData itself, since it raises the event with this.
            checkActivate((WorkerManagerData)obj);
        }

        private void checkActivate(WorkerManagerData data)
        {
            foreach (var g in _objectsToControl)
            {
                g.SetActive(data.BonusActive);
            }
        }
    }
} // ElleLin
