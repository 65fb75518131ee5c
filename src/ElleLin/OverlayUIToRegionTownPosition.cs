/*
 * Supplies the screen position of one region town for the base overlay to follow. The repository
 * key is the RegionTown enum name, an underscore and _townLocationID, for example
 * "RegionTown_North" for the ID "North". It yields zero while that key is missing.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class OverlayUIToRegionTownPosition : OverlayUIToWordPosition
	{
		private ScreenPositionsRepository _screenPositionRepository;

		[SerializeField] private string _townLocationID;


		public override Vector3 ScreenPosition
		{
			get
			{
				if (_screenPositionRepository.HasKey(string.Format("{0}_{1}", ScreenPositionKey.RegionTown, _townLocationID)))
					return _screenPositionRepository.GetPosition(string.Format("{0}_{1}", ScreenPositionKey.RegionTown, _townLocationID)).ScreenPosition;
				else
					return Vector3.zero;
			}
		}

		[Inject]
		private void Construct(ScreenPositionsRepository screenPositionRepository)
		{
			_screenPositionRepository = screenPositionRepository;
		}
	}
}
