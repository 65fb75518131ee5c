/*
 * Persists game data through RemoteSaveLoadService. Before any write, PreSaveAdaption calls
 * SaveData on fifteen repositories so each pushes its current state. Save fires the started signal
 * and uses the service's Save, while the service's success and failure events are turned into
 * SaveProcessFinishedSignal. SaveDataSync and SilentSave use SaveSync without the started signal.
 * Pausing the app and destroying this object stamp DateSinceLastSave before a synchronous save.
 */
using ElleLin.Backend;
using CalraNex;
using System;
using System.Collections;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class DataSaveHandler : MonoBehaviour
    {
        private KingdomDataRepository _kingdomDataRepository;
        private RegionDatasRepository _regionDataRepository;
        private InventoryDataRepository _inventoryDataRepository;
        private ObjectSelectionDatasRepository _objectSelectionDatasRepository;
        private CameraSaveDatasRepository _cameraSaveDatasRepository;
        private TownDatasRepository _townDatasRepository;
        private ProducerDatasRepository _producerDatasRepository;
        private OfflineTimeDatasRepository _offlineTimeDatasRepository;
        private TownBuildDatasRepository _townBuildDatasRepository;
        private TownLevelUpBonusDatasRepository _townLevelUpBonusDatasRepository;
        private ManagerUseDatasRepository _managerUseDatasRepository;
        private BossTownDataRepository _bossTownDataRepository;
        private RatingDataRepository _ratingDataRepository;
        private DailyBonusDataRepository _dailyBonusDataRepository;
        private WorkerManagerDataRepository _workerManagerDataRepository;
        /// <summary>
        /// Performs the actual write; its success and failure events are subscribed in Start and
        /// removed in OnDestroy.
        /// </summary>
        private RemoteSaveLoadService _saveLoadService;
        /// <summary>
        /// Fired only by Save; SilentSave and SaveDataSync do not fire it.
        /// </summary>
        private SaveProcessStartedSignal _saveProcessStartedSignal;
        private SaveProcessFinishedSignal _saveProcessFinishedSignal;

        #region Zenject

        [Inject]
        public void Construct(
            RemoteSaveLoadService saveLoadService,
            MessagingService messager,
            InventoryDataRepository inventoryDataRepository,
            KingdomDataRepository dataRepository,
            RegionDatasRepository regionDataRepository,
            ObjectSelectionDatasRepository objectSelectionDatasRepository,
            CameraSaveDatasRepository cameraSaveDatasRepository,
            TownDatasRepository townDatasRepository,
            ProducerDatasRepository producerDatasRepository,
            OfflineTimeDatasRepository offlineTimeDatasRepository,
            TownBuildDatasRepository townBuildDatasRepository,
            TownLevelUpBonusDatasRepository townLevelUpBonusDatasRepository,
            ManagerUseDatasRepository managerUseDatasRepository,
            BossTownDataRepository bossTownDataRepository,
            RatingDataRepository ratingDataRepository,
            DailyBonusDataRepository dailyBonusDataRepository,
            SaveProcessStartedSignal saveProcessStartedSignal,
            SaveProcessFinishedSignal saveProcessFinishedSignal,
            WorkerManagerDataRepository workerManagerDataRepository
        )
        {
            _kingdomDataRepository = dataRepository;
            _inventoryDataRepository = inventoryDataRepository;
            _saveLoadService = saveLoadService;
            _regionDataRepository = regionDataRepository;
            _objectSelectionDatasRepository = objectSelectionDatasRepository;
            _cameraSaveDatasRepository = cameraSaveDatasRepository;
            _townDatasRepository = townDatasRepository;
            _producerDatasRepository = producerDatasRepository;
            _offlineTimeDatasRepository = offlineTimeDatasRepository;
            _townBuildDatasRepository = townBuildDatasRepository;
            _townLevelUpBonusDatasRepository = townLevelUpBonusDatasRepository;
            _managerUseDatasRepository = managerUseDatasRepository;
            _bossTownDataRepository = bossTownDataRepository;
            _ratingDataRepository = ratingDataRepository;
            _dailyBonusDataRepository = dailyBonusDataRepository;
            _workerManagerDataRepository = workerManagerDataRepository;
            _saveProcessStartedSignal = saveProcessStartedSignal;
            _saveProcessFinishedSignal = saveProcessFinishedSignal;
        }

        #endregion Zenject

        private void Start()
        {
            _saveLoadService.OnSavingFailed += SaveLoadService_OnSavingFailed;
            _saveLoadService.OnSavingSucceeded += SaveLoadService_OnSavingSucceeded;
        }

        /// <summary>
        /// Both result handlers fire the same finished signal and differ only in the result value.
        /// </summary>
        private void SaveLoadService_OnSavingSucceeded(object sender, EventArgs e)
        {
            _saveProcessFinishedSignal.Fire(new SaveProcessFinishedArgs(SaveProcessFinishedArgs.SaveResult.Succeeded));
        }

        private void SaveLoadService_OnSavingFailed(object sender, RequestErrorEventArgs e)
        {
            _saveProcessFinishedSignal.Fire(new SaveProcessFinishedArgs(SaveProcessFinishedArgs.SaveResult.Failed));
        }

        /// <summary>
        /// Handlers are removed first, so the final synchronous save fires no finished signal from
        /// this object. The timestamp is set before SaveDataSync so the kingdom repository's
        /// SaveData includes it.
        /// </summary>
        private void OnDestroy()
        {
            _saveLoadService.OnSavingFailed -= SaveLoadService_OnSavingFailed;
            _saveLoadService.OnSavingSucceeded -= SaveLoadService_OnSavingSucceeded;

            Debug.Log("OnDestroy save");
            _kingdomDataRepository.Data.DateSinceLastSave = TimeSyncService.Instance.Now;
            SaveDataSync();
        }

        /// <summary>
        /// Only the change into pause saves; resuming, with pauseStatus false, does nothing.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Debug.Log("Pause save");
                _kingdomDataRepository.Data.DateSinceLastSave = TimeSyncService.Instance.Now;
                SaveDataSync();
            }
        }

        /// <summary>
        /// Fires the started signal before the write; the finished signal comes later from the
        /// service's result events.
        /// </summary>
        public void Save(bool createBackup)
        {
            _saveProcessStartedSignal.Fire();
            saveData(createBackup);
        }

        private void saveData(bool createBackup = false)
        {
            PreSaveAdaption();
            _saveLoadService.Save();
        }

        /// <summary>
        /// Runs as a coroutine on this MonoBehaviour, so a delayed save is dropped if the object is
        /// destroyed during the wait.
        /// </summary>
        public void SilentSave(bool delay)
        {
            StartCoroutine(SilentSaveAsync(delay));
        }

        private IEnumerator SilentSaveAsync(bool delay)
        {
            if (delay)
            {
                // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the delayed save
                // does not continue.
                yield return new WaitForSeconds(0.5f);
            }

            PreSaveAdaption();
            _saveLoadService.SaveSync();
        }

        public void SaveDataSync()
        {
            PreSaveAdaption();
            _saveLoadService.SaveSync();
        }

        /// <summary>
        /// Must run before every service save. The repositories push their state in the order
        /// listed, with the kingdom repository first.
        /// </summary>
        private void PreSaveAdaption()
        {
            _kingdomDataRepository.SaveData();
            _inventoryDataRepository.SaveData();
            _regionDataRepository.SaveData();
            _objectSelectionDatasRepository.SaveData();
            _cameraSaveDatasRepository.SaveData();
            _townDatasRepository.SaveData();
            _offlineTimeDatasRepository.SaveData();
            _townBuildDatasRepository.SaveData();
            _producerDatasRepository.SaveData();
            _townLevelUpBonusDatasRepository.SaveData();
            _managerUseDatasRepository.SaveData();
            _bossTownDataRepository.SaveData();
            _ratingDataRepository.SaveData();
            _dailyBonusDataRepository.SaveData();
            _workerManagerDataRepository.SaveData();
        }
    }
}
