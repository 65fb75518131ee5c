/*
 * Starts and evaluates the worker manager bonus on a town's WorkerManagerData. ActivateBonus only
 * moves the expiry forward. CheckBonus, called by WorkerManagerBonusChecker, turns that expiry
 * into the active flag and production factor. Settings holds the inspector switch between the
 * timed bonus and worker distribution.
 */
using Teldator.Config;
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class WorkerManagerService
    {
        private ConfigService _configService;
        private CheatService _cheatService;

        [Inject]
        private void Construct(ConfigService configService, CheatService cheatService)
        {
            _configService = configService;
            _cheatService = cheatService;
        }

        public void ActivateBonus(WorkerManagerData managerData)
        {
            // Refuses, with a logged error, while a bonus is running or the manager is not
            // recruited.
            if(managerData.BonusExiresAt > TimeSyncService.Instance.Now)
            {
                Debug.LogError("The worker manager bonus is already active");
                return;
            }

            if(managerData.Recruited == false)
            {
                Debug.LogError("The worker manager is not recruited in this town");
                return;
            }

            // Duration is in hours: with cheats on, 0.0125 hours is 45 seconds; otherwise the
            // configured duration is used.
            managerData.BonusExiresAt = TimeSyncService.Instance.Now.AddHours(_cheatService.CheatsEnabled ? 0.0125f : _configService.WorkerManagerBonusDuration);
        }

        public void CheckBonus(WorkerManagerData managerData)
        {
            // Example: an expiry still ahead gives the configured factor and active true, while a
            // reached expiry gives factor 1 and active false.
            if (managerData.BonusExiresAt > TimeSyncService.Instance.Now)
            {
                managerData.BonusFactor = _configService.WorkerManagerBonusFactor;
                managerData.BonusActive = true;
            }
            else
            {
                managerData.BonusActive = false;
                managerData.BonusFactor = 1f;
            }
        }

        [Serializable]
        public class Settings
        {
            [SerializeField]
            private bool _useDistributeWorkersFunctionality = true;

            public bool UseDistributeWorkersFunctionality => _useDistributeWorkersFunctionality;
        }
    }
}
