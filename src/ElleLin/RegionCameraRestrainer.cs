/*
 * Limits how far back along z the region camera may move, based on which boss towns have unlocked
 * their next setting. It runs one check in Start, then re-checks whenever any boss town reports a
 * NextSettingUnlocked change.
 */
using System.ComponentModel;
using System.Linq;
using CalraNex;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Class to handle <see cref="RegionViewCameraHandler"/>'s movement restriction depending on the progress the player has achieved.
    /// Remember to execute this class before the <see cref="RegionViewCameraHandler"/>, otherwise the restriction may be delayed a frame or more.
    /// </summary>
    public class RegionCameraRestrainer : MonoBehaviour
    {

        RegionViewCameraHandler _regionCameraHandler;
        BossTownDataRepository _bossTownDataRepository;
        RegionTemplateRepository _regionTemplateRepository;

        [SerializeField]
        private RegionNameToFloatDictionary _regionToMinCameraZ = SerializableDictionary<RegionName, float>.New<RegionNameToFloatDictionary>();
        
        [Inject]
        private void Construct(RegionViewCameraHandler regionCameraHandler, BossTownDataRepository bossTownDataRepository, RegionTemplateRepository regionTemplateRepository)
        {
            _regionCameraHandler = regionCameraHandler;
            _bossTownDataRepository = bossTownDataRepository;
            _regionTemplateRepository = regionTemplateRepository;
        }


        protected virtual void Start()
        {
            checkRestrain();

            foreach (var townData in _bossTownDataRepository.Data.Data)
            {
                townData.PropertyChanged += onBossTownDataChange;
            }
        }


        protected virtual void OnDestroy()
        {
            foreach (var townData in _bossTownDataRepository.Data.Data)
            {
                townData.PropertyChanged -= onBossTownDataChange;
            }
        }


        private void onBossTownDataChange(object obj, PropertyChangedEventArgs args)
        {
            // Changes to other properties do not affect the restraint and are ignored.
            if (args.PropertyName != BossTownData.ObservableOptions.NextSettingUnlocked) return;
            checkRestrain();
        }


        /// <summary>
        /// Regions whose previous boss town is None or has unlocked its next setting count as
        /// fulfilled. The restraint is the largest z among them. Example: A (None) at 0, B unlocked
        /// at 50, C locked at 100 gives 50. Once all regions are fulfilled, or none are, the
        /// restraint becomes null.
        /// </summary>
        private void checkRestrain()
        {
            float? maxZPosition = null;
            int fulfilledRestrictionCount = 0;

            foreach (var entry in _regionToMinCameraZ.dictionary) 
            {
                var regionType = entry.Key;
                var regionTemplate = _regionTemplateRepository.GetTemplateOfType(regionType);
                var bossTownDataOfPreviousBossTown = regionTemplate.BossTownOfPreviousRegion == BossTownType.None || _bossTownDataRepository.Data.GetBossTownData(regionTemplate.BossTownOfPreviousRegion).NextSettingUnlocked;
                if (bossTownDataOfPreviousBossTown)
                {
                    fulfilledRestrictionCount++;
                    if (maxZPosition != null)
                        if (maxZPosition > entry.Value)
                            continue;
                    maxZPosition = entry.Value;
                }
            }
            if (fulfilledRestrictionCount >= _regionToMinCameraZ.dictionary.Count)
                maxZPosition = null;
            _regionCameraHandler.MinZRestrain = maxZPosition;
        }
    }
}
