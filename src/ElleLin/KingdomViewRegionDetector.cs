/*
 * Maps the region camera's z position to a region and stores it in the kingdom's loaded-scenes
 * data. Start subscribes to the camera handler's position changes and runs the lookup once with
 * the current target position, so a region is set before any movement. OnDestroy unsubscribes.
 */
using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class KingdomViewRegionDetector : MonoBehaviour
    {
        private LoadedScenesData _loadedScenesData;
        private KingdomData _kingdomData;

        private RegionViewCameraHandler _regionCameraHandler;

        [SerializeField]
        private FloatToRegionNameDictionary _regionBorderPositions;

        [Inject]
        private void Construct(KingdomDataRepository kingdomDataRepository,
                               RegionViewCameraHandler regionCameraHandler)
        {
            _loadedScenesData = kingdomDataRepository.Data.LoadedScenesData;
            _kingdomData = kingdomDataRepository.Data;
            _regionCameraHandler = regionCameraHandler;
        }

        protected virtual void Start()
        {
            _regionCameraHandler.OnPositionChange += determineRegion;
            determineRegion(_regionCameraHandler.TargetPosition);
        }

        protected virtual void OnDestroy()
        {
            _regionCameraHandler.OnPositionChange -= determineRegion;
        }

        /// <summary>
        /// Picks the smallest border strictly greater than z, or the largest border when z is at or
        /// past all of them. With borders 0, 10 and 20, z 5 gives 10, z 15 gives 20, z 25 gives 20
        /// and z -5 gives 0. An empty table makes borderPositions[0] throw.
        /// </summary>
        private void determineRegion(Vector3 position)
        {
            var borderPositions = _regionBorderPositions.dictionary.Keys.ToList();
            borderPositions.Sort();
            borderPositions.Reverse();
            float currentBorderPosition = borderPositions[0];
            foreach (var borderPosition in borderPositions)
            {
                if (borderPosition <= position.z)
                    break;
                currentBorderPosition = borderPosition;
            }

            var currentRegionType = _regionBorderPositions.dictionary[currentBorderPosition];
            _loadedScenesData.CurrentRegionLocationID = (int) currentRegionType;
            _loadedScenesData.CurrentRegion = _kingdomData.GetRegionDataOfType((int) currentRegionType);
        }
    }
}
