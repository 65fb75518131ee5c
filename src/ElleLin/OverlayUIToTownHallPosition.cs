/*
 * Projects the town hall's world position into screen pixels with the main camera. It yields zero
 * while either the town hall view model or Camera.main is missing, and the base class flattens the
 * projection's depth.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class OverlayUIToTownHallPosition : OverlayUIToWordPosition 
	{
		private BuildingViewModelHandler _buildingViewModelHandler;

		[Inject]
		private void Construct(BuildingViewModelHandler buildingViewModelHandler)
		{
			_buildingViewModelHandler = buildingViewModelHandler;
		}

		public override Vector3 ScreenPosition {
			get {
				if (_buildingViewModelHandler.TownHallViewModel != null &&  Camera.main != null)
					return Camera.main.WorldToScreenPoint(_buildingViewModelHandler.TownHallViewModel.transform.position);
				else
					return Vector3.zero;
			}
		}
	}
}
