/*
 * Each frame, shows or hides an icon on a region town depending on whether the offline time
 * service would show a popup for that town's offline earnings. The icon stays hidden while the
 * town has no data.
 */
namespace ElleLin {
	using UnityEngine;
	using Zenject;

	public class RegionTownOfflineTimePopupIcon : MonoBehaviour {

		private OfflineTimeService _offlineTimeService;

		[SerializeField] private RegionTownViewModel _regionTown;
		[SerializeField] private GameObject _icon;


		[Inject]
		private void Construct(OfflineTimeService offlineTimeService) {
			this._offlineTimeService = offlineTimeService;
		}

		protected virtual void Update() {
			this.checkDisplayIcon();
		}

		private void checkDisplayIcon() {
			//the show condition for a normalCoinUpdatePopup
			bool show = this._regionTown.TownData != null && this._offlineTimeService.ShouldShowPopup(this._regionTown.TownData.OfflineTimeEarnings);
			this._icon.SetActive(show);
		}
	}
}
