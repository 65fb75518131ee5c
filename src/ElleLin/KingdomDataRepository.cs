using ElleLin.Backend;
using System.Collections.Generic;
using Zenject;
using CalraNex;

namespace ElleLin
{
    /// <summary>
    /// The kingdom from the save, or a new one when none is stored; loading links the parts it does
    /// not save itself (regions, scene and tutorial state, camera and selection) from their own
    /// repositories and keys.
    /// </summary>
    public class KingdomDataRepository : GenericDataRepository<KingdomData>
    {
        private RemoteSaveLoadService _saveLoadService;
        private RegionDatasRepository _regionDatasRepository;
        private ObjectSelectionDatasRepository _objectSelectionDatasRepository;
        private CameraSaveDatasRepository _cameraSaveDatasRepository;

        public KingdomDataRepository(RemoteSaveLoadService saveLoadService,
                                     RegionDatasRepository regionDatasRepository,
                                     ObjectSelectionDatasRepository objectSelectionDatasRepository,
                                     CameraSaveDatasRepository cameraSaveDatasRepository)
        {
            _saveLoadService = saveLoadService;
            _regionDatasRepository = regionDatasRepository;
            _objectSelectionDatasRepository = objectSelectionDatasRepository;
            _cameraSaveDatasRepository = cameraSaveDatasRepository;
        }

        protected override void LoadDataSpecific()
        {
            // A new kingdom reads TimeSyncService.Instance in its constructor.
            _data = _saveLoadService.Get<KingdomData>(KingdomData.SerializationKey);

            if (_data == null)
            {
                _data = new KingdomData();
            }

            initData();
        }

        protected override void SaveDataSpecific()
        {
            _saveLoadService.Set<KingdomData>(_data, KingdomData.SerializationKey);
            _saveLoadService.Set<LoadedScenesData>(_data.LoadedScenesData, LoadedScenesData.SerializationKey);
            _saveLoadService.Set<TutorialsData>(_data.TutorialsData, TutorialsData.SerializationKey);
        }

        private void initData()
        {
            // A new dictionary is built, because RegionDataFactory adds each new region both to
            // the kingdom and to the region repository.
            _data.Regions = new Dictionary<int, RegionData>(_regionDatasRepository.Data);

            var loadedScenesData = _saveLoadService.Get<LoadedScenesData>(LoadedScenesData.SerializationKey);
            if (loadedScenesData != null)
            {
                _data.LoadedScenesData = loadedScenesData;
            }

            var tutorialsData = _saveLoadService.Get<TutorialsData>(TutorialsData.SerializationKey);
            if (tutorialsData != null)
            {
                _data.TutorialsData = tutorialsData;
            }

            // The kingdom's camera and selection are kept beside the towns' under the kingdom's
            // key; the fresh ones the kingdom starts with are stored there on the first run.
            var key = KingdomData.SerializationKey;

            ObjectSelectionData objectSelectionData;
            if (_objectSelectionDatasRepository.Data.TryGetValue(key, out objectSelectionData))
            {
                _data.ObjectSelectionData = objectSelectionData;
            }
            else
            {
                _objectSelectionDatasRepository.Data[key] = _data.ObjectSelectionData;
            }

            CameraSaveData cameraSaveData;
            if (_cameraSaveDatasRepository.Data.TryGetValue(key, out cameraSaveData))
            {
                _data.CameraSaveData = cameraSaveData;
            }
            else
            {
                _cameraSaveDatasRepository.Data[key] = _data.CameraSaveData;
            }
        }
    }
}
