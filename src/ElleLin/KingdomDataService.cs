/*
 * Reads and updates the kingdom data held by the injected repository. Four flags report whether a
 * town or region is loaded now, or was loaded last. The kingdom level is recomputed from town
 * levels, and producer output is recalculated for one producer type across every town in every
 * region.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class KingdomDataService
    {
        /// <summary>
        /// These fields are filled by Zenject field injection and stay null until the container
        /// injects this instance.
        /// </summary>
        [Inject] KingdomDataRepository kdRepository;
        [Inject] ProducerOutputCalculationService producerOutputCalculationService;

        public bool IsInTown
        {
            get { return kdRepository.Data.LoadedScenesData.CurrentTown != null; }
        }

        public bool IsInRegion
        {
            get { return kdRepository.Data.LoadedScenesData.CurrentRegion != null; }
        }

        public bool WasInTown
        {
            get { return kdRepository.Data.LoadedScenesData.LastTownData != null; }
        }

        public bool WasInRegion
        {
            get { return kdRepository.Data.LoadedScenesData.LastRegion != null; }
        }

        public void CalculateKingdomLevel()
        {
            // Sums the levels of built towns across all regions, with unbuilt towns adding 0.
            // Example: a region with towns of level 3 and 5, where the level-5 town is unbuilt,
            // plus a built level-2 town in another region gives a level of 5.
            kdRepository.Data.Level = kdRepository.Data.Regions.Values.Sum(r =>
                r.Towns.Values.Sum(t =>
                {
                    if (t.TownBuildData.Built == false) return 0;
                    return t.Level;
                }));
        }

        public void UpdateProducerType(ProducerType producerType)
        {
            var regions = kdRepository.Data.Regions.Values.ToList();
            regions.ForEach(r => UpdateProducerType(producerType, r));
        }

        private void UpdateProducerType(ProducerType producerType, RegionData region)
        {
            var towns = region.Towns.Values.ToList();
            towns.ForEach(t => UpdateProducerType(producerType, t));
        }

        private void UpdateProducerType(ProducerType producerType, TownData town)
        {
            var producers = town.Producers.Values.ToList();
            // Compares by the enum's integer value, because producers store their type as an int
            // ID.
            producers = producers.Where(p => p.ProducerTypeID == (int) producerType).ToList();
            producers.ForEach(p => { producerOutputCalculationService.CalculateCurrencyOutput(p); });
        }
    }
}
