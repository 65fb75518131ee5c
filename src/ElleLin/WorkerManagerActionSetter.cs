/*
 * Decides what the worker manager button does when tapped; Start subscribes to its click and
 * OnDestroy unsubscribes. Nothing happens unless the town's manager is recruited. With the
 * distribute workers setting off, the tap either reports that the timed bonus is still running or
 * offers the use-manager popup. With it on, a worker distribution is simulated and then either
 * offered in a result popup or answered with a not-enough-workers popup. Actions handed to the
 * popups apply the change and add one use to the manager use data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Set's the correct action for the worker manager button.
    /// </summary>
	public class WorkerManagerActionSetter : MonoBehaviour
	{
        private WorkerManagerService _workerManagerService;
        private DistributeWorkersService _distributeWorkersService;
        private TownData _town;
        private PopupCreationService _popupCreationService;
        private PopupHandler _popupService;
        private WorkerManagerService.Settings _settings;

        // the button of the manager
        [SerializeField]
        private ManagerButton _managerButton;

        // Injects the services
        [Inject]
        private void Construct(WorkerManagerService workerManagerService,
            TownData town,
            PopupCreationService popupCreationService,
            PopupHandler popupService, 
            DistributeWorkersService distributeWorkersService,
            WorkerManagerService.Settings settings)
        {
            _workerManagerService = workerManagerService;
            _town = town;
            _popupCreationService = popupCreationService;
            _popupService = popupService;
            _distributeWorkersService = distributeWorkersService;
            _settings = settings;
        }

        // Adds a listener to the buttons click event.
        protected virtual void Start()
        {
            _managerButton.OnClick += onWorkerManagerButtonTap;
        }

        protected virtual void OnDestroy()
        {
            _managerButton.OnClick -= onWorkerManagerButtonTap;
        }

        private void onWorkerManagerButtonTap()
        {
            if (_town.WorkerManagerData.Recruited == false)
            {
                return;
            }

            if (_settings.UseDistributeWorkersFunctionality == false)
            {
                // The bonus is still running while its expiry lies after the synced current time;
                // otherwise it can be started again.
                if (_town.WorkerManagerData.BonusExiresAt > TimeSyncService.Instance.Now)
                {
                    _popupService.RequestDisplayPopup(
                            _popupCreationService.CreateWorkerManagerAlreadyInUsePopup(_town.WorkerManagerData));
                }
                else
                {
                    showUseManagerPopup();
                }
            }
            else
            {
                // The button is made non-interactable around the simulation call and re-enabled
                // right after it.
                setEnabled(false);
                var simulation = _distributeWorkersService.SimulateWorkerDistribution(_town);
                setEnabled(true);

                if (isValidResult(simulation))
                {
                    showResultPopup(simulation);
                }
                else
                {
                    showMoneyPopup();
                }
            }
        }

        private void setEnabled(bool enabled)
        {
            _managerButton.Button.interactable = enabled;
        }

        private void showResultPopup(DistributeWorkersService.SimulationResult simulationResult)
        {
            var data = _distributeWorkersService.GetManagerUseData();
            // Handed to the popup rather than run here, so the captured simulation result is
            // applied only if the popup invokes the action, and the use counter rises with it.
            Action action = () =>
            {
                _distributeWorkersService.ApplySimulationResult(simulationResult);
                data.Uses++;
            };
            _popupService.RequestDisplayPopup(_popupCreationService.CreateDistributeWorkersPopup(data, simulationResult, action));
        }

        private void showUseManagerPopup()
        {
            var data = _distributeWorkersService.GetManagerUseData();
            Action action = () =>
            {
                // ActivateBonus sets a new expiry, which WorkerManagerBonusChecker picks up to
                // switch the bonus on and recalculate production.
                _workerManagerService.ActivateBonus(_town.WorkerManagerData);
                data.Uses++;
            };
            _popupService.RequestDisplayPopup(_popupCreationService.CreateUseWorkerManagerPopup(data, action, _town.WorkerManagerData));
        }

        private void showMoneyPopup()
        {
            _popupService.RequestDisplayPopup(_popupCreationService.CreateNotEnoughWorkersForDistributionPopup());
        }

        /// <summary>
        /// A simulation is offered only if it costs at least one worker. A workerCosts of 0 leads
        /// to the not-enough-workers popup, and any positive cost leads to the result popup.
        /// </summary>
        private bool isValidResult(DistributeWorkersService.SimulationResult result)
        {
            return result.workerCosts > 0;
        }
	}
}
