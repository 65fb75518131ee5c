/*
 * Town hall building view. On Start it registers with the building handler, syncs its look with
 * the town's unlock flag and listens for changes to that flag. On destroy it unregisters and stops
 * listening. The look sets the collider on or off and the animator's VisualsLevel to 1 or 0.
 * Whether it can be selected or deselected is answered from two blockable IDs, which it registers
 * and removes through overridden hooks.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class TownHallViewModel : BuildingViewModel
	{
		private BlockableService _blockableService;

		private BuildingViewModelHandler _buildingViewModelHandler;    

        const string _visualsLevelAnimatorParameter = "VisualsLevel";

		[SerializeField]
		Collider _collider;

		/// <summary>
		/// Built from enum names so the same strings are used when registering, removing and
		/// querying the blockables.
		/// </summary>
		string selectionBlockableID = TownBlockableID.TownHallSelection.ToString();
		string deselectionBlockableID = TownBlockableID.TownHallDeselection.ToString();

		[Inject]
		void Construct(BlockableService blockableService,
					   TownTemplateRepository templateHandler,
					   BuildingViewModelHandler buildingViewModelHandler)
		{
			_blockableService = blockableService;
			_buildingViewModelHandler = buildingViewModelHandler;
		}

		protected override void Start()
		{
			base.Start ();
			// The handler holds this instance until OnDestroy sets it back to null.
			_buildingViewModelHandler.TownHallViewModel = this;
			initView ();
			initDataObserver ();
		}

		private void initView()
		{
			// Applied once so the view matches the current unlock state before any change
			// notification arrives.
			onTownHallUnlockedStatusChange ();
		}

		private void initDataObserver()
		{
			_townData.addObserver (TownData.ObservableOptions.TownHallUnlockedChange, onTownHallUnlockedStatusChange);
		}

		protected override void addBlockableID()
		{
			_blockableService.SetBlockable(selectionBlockableID);
			_blockableService.SetBlockable(deselectionBlockableID);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_buildingViewModelHandler.TownHallViewModel = null;

			removeDataObserver ();
		}

		private void removeDataObserver()
		{
			// Skips unsubscribing when no town data was ever set.
			if (_townData == null) {
				return;
			}
			_townData.removeObserver (TownData.ObservableOptions.TownHallUnlockedChange, onTownHallUnlockedStatusChange);
		}

		protected override void removeBlockableID()
		{
			_blockableService.RemoveBlockable(selectionBlockableID);
			_blockableService.RemoveBlockable(deselectionBlockableID);
		}

		private void onTownHallUnlockedStatusChange()
		{
			if (_townData.TownHallUnlocked)
			{
				// The collider is disabled while locked, so physics raycasts ignore the building
				// until it unlocks.
				_collider.enabled = true;
				_animator.SetInteger (_visualsLevelAnimatorParameter, 1);
			}
			else
			{
				_collider.enabled = false;
				_animator.SetInteger (_visualsLevelAnimatorParameter, 0);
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
			return SelectableID.TownHall.ToString();
		}
	}
}
