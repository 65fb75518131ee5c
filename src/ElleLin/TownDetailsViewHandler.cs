/*
 * Details panel for the town itself, shown while no object is selected. On top of the base panel
 * logic, it shows a town hall button only while the town hall is unlocked. A click on that button
 * selects the town hall building with sound and focus requested, then moves and zooms the camera
 * to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
    public class TownDetailsViewHandler : TownSelectedObjectDetailsViewModel
    {
        private BuildingViewModelHandler _buildingViewModelHandler;
        private ObjectSelectionService _selectionService;

        [SerializeField] private AnimatedButton _townHallButton;

        [Inject]
        public void Construct(BuildingViewModelHandler buildingViewModelHandler, ObjectSelectionService selectionService)
        {
            _buildingViewModelHandler = buildingViewModelHandler;
            _selectionService = selectionService;
        }

        protected override void Start()
        {
            // Base Start must run first: it subscribes to selection changes and shows or hides the
            // panel.
            base.Start();
            // Applies the current unlock state once, before observing later changes.
            onComfortFunctionUnlockedChange();
            _townData.addObserver(TownData.ObservableOptions.TownHallUnlockedChange, onComfortFunctionUnlockedChange);
            _townHallButton.OnClick += onButtonClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _townData.removeObserver(TownData.ObservableOptions.TownHallUnlockedChange, onComfortFunctionUnlockedChange);
        }

        private void onButtonClick()
        {
            // Both flags are set before Select, so the town hall's OnSelection and toggleSelection
            // see them.
            _townData.ObjectSelectionData.PlaySelectionSound = true;
            _townData.ObjectSelectionData.FocusBuilding = true;
            _selectionService.Select(_buildingViewModelHandler.TownHallViewModel, _townData.ObjectSelectionData);
            // Moves the camera unconditionally, unlike toggleSelection, which waits on the focus
            // unlock condition.
            _buildingViewModelHandler.TownHallViewModel.MoveCameraToViewModel();
            _buildingViewModelHandler.TownHallViewModel.ZoomCameraToViewModel(1f);
        }

        private void onComfortFunctionUnlockedChange()
        {
            _townHallButton.gameObject.SetActive(_townData.TownHallUnlocked);
        }

        protected override bool isTargetObjectSelected()
        {
            // A null selection means the town itself is the target, so this panel shows exactly
            // when nothing is selected.
            return _townData.ObjectSelectionData.SelectedObject == null;
        }
    }
}
