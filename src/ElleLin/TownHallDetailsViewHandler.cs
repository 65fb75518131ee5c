/*
 * Town hall details panel: it counts as targeted only when the selected object's ID is the town
 * hall, and deactivating the panel also folds in the power-up foldout.
 */
using UnityEngine;
using UnityEngine.UI;
using Teldator.Config;
using Zenject;

namespace ElleLin
{
	public class TownHallDetailsViewHandler : TownSelectedObjectDetailsViewModel
	{
		[SerializeField] private ToggleFoldout _powerUpFoldout;

		public TownHallDetailsViewHandler()
		{
		}

		[Inject]
		public void Construct(TownData townData)
		{
			_townData = townData;
		}

		protected override bool isTargetObjectSelected()
		{
			bool noObjectSelected = _townData.ObjectSelectionData.SelectedObject == null;
			if (noObjectSelected)
				return false;
			
			bool isTownHallSelected = _townData.ObjectSelectionData.SelectedObject.GetSelectableID() == SelectableID.TownHall.ToString();
			bool townHallUnlocked = _townData.TownHallUnlocked;

			// Past the early return noObjectSelected is false, so this reduces to
			// isTownHallSelected and the unlock flag does not change the result.
			return (noObjectSelected && townHallUnlocked) || isTownHallSelected;
		}

		protected override void deactivatePanel()
		{
			base.deactivatePanel();
			_powerUpFoldout.Foldin ();
		}
	}
}
