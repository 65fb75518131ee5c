/*
 * Worker building in the town view, whose selection and deselection can each be blocked separately
 * through the BlockableService under two fixed IDs. Selecting it also fires the selection trigger
 * on the active clutter object's animator. Its selectable ID is the worker building ID followed by
 * the object's name.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class WorkerBuildingViewModel : BuildingViewModel
    {
        private BlockableService _blockableService;

        [SerializeField] private WorkerBuildingClutterObjectViewModel _clutterObjectViewModel;

        private string selectionBlockableID = TownBlockableID.WorkerBuildingSelection.ToString();
        private string deselectionBlockableID = TownBlockableID.WorkerBuildingDeselection.ToString();

        [Inject]
        private void Construct(BlockableService blockableService)
        {
            _blockableService = blockableService;
        }

        /// <summary>
        /// Registers both IDs with the service; IsSelectable and IsDeselectable then report true
        /// only while the respective ID is not blocked.
        /// </summary>
        protected override void addBlockableID()
        {
            _blockableService.SetBlockable(selectionBlockableID);
            _blockableService.SetBlockable(deselectionBlockableID);
        }

        protected override void removeBlockableID()
        {
            _blockableService.RemoveBlockable(selectionBlockableID);
            _blockableService.RemoveBlockable(deselectionBlockableID);
        }


        protected override void toggleSelection(bool isSelected)
        {
            base.toggleSelection(isSelected);

            // Each link may be missing, so the trigger fires only on selection and only when the
            // clutter data and its animator exist.
            if (isSelected && _clutterObjectViewModel != null && _clutterObjectViewModel.ActiveData != null)
            {
                var animator = _clutterObjectViewModel.ActiveData.Animator;

                if (animator != null)
                {
                    animator.SetTrigger(_selectionAnimatorParameter);
                }
            }
        }

        public override bool IsDeselectable()
        {
            return !_blockableService.IsBlockableIDBlocked(deselectionBlockableID);
        }

        public override bool IsSelectable()
        {
            return !_blockableService.IsBlockableIDBlocked(selectionBlockableID);
        }

        public override void OnSelection()
        {
            base.OnSelection();
        }

        public override string GetSelectableID()
        {
            return SelectableID.WorkerBuilding.ToString() + name;
        }
    }
}
