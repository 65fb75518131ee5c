/*
 * Shows or hides a chosen GameObject depending on whether one town, picked in the inspector by
 * region and location ID, has been built. Start looks up that town's data and applies the current
 * Built value once. It then listens to the town's build data so that later changes to Built are
 * mirrored, and OnDestroy stops listening.
 */
using System.ComponentModel;
using UnityEngine;
using Zenject;


namespace ElleLin
{
    public class DisplayOnTownBuild : MonoBehaviour
    {
        private KingdomDataRepository _kingdomDataRepository;

        [SerializeField] private RegionName _regionID;
        [SerializeField] private string _townLocationID;
        [SerializeField] private GameObject _objectToControl;

        private TownData _town;

        [Inject]
        private void Construct(KingdomDataRepository kingdomDataRepository)
        {
            _kingdomDataRepository = kingdomDataRepository;
        }

        protected virtual void Start()
        {
            _town = _kingdomDataRepository.Data.GetRegionDataOfType(_regionID).GetTownDataOfLocation(_townLocationID);

            // Applied before subscribing, so the object starts in the right state even if Built
            // never changes again.
            checkDispaly();

            _town.TownBuildData.PropertyChanged += onTownBuiltChange;
        }

        protected virtual void OnDestroy()
        {
            _town.TownBuildData.PropertyChanged -= onTownBuiltChange;
        }

        private void onTownBuiltChange(object obj, PropertyChangedEventArgs args)
        {
            // Changes to other build properties leave visibility alone.
            if (args.PropertyName != TownBuildData.ObservableOptions.Built)
            {
                return;
            }

            checkDispaly();
        }

        private void checkDispaly()
        {
            _objectToControl.SetActive(_town.TownBuildData.Built);
        }
    }
}
