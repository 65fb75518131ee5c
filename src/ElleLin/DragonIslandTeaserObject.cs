/*
 * Makes the dragon island teaser selectable and, on selection, asks the popup handler to show a
 * teaser popup. It keeps that popup's GameObject so that further selections do nothing while the
 * popup exists.
 */
namespace ElleLin {
	using UnityEngine;
	using Zenject;

	public class DragonIslandTeaserObject : MonoBehaviour, ISelectableObject {

		private PopupCreationService _popupCreationService;
		private PopupHandler _popupService;

		private GameObject _currentPopup;

		[Inject]
		private void Construct(PopupCreationService popupCreationService, PopupHandler popupService) {
			this._popupCreationService = popupCreationService;
			this._popupService = popupService;
		}

		public string GetSelectableID() {
			return SelectableID.DragonIslandTeaser.ToString();
		}

		public void OnSelection() {
			// A destroyed popup compares equal to null in Unity, so the teaser can open again once
			// the popup is gone.
			if (this._currentPopup != null) {
				return;
			}

			PopupViewModel popup = this._popupCreationService.CreateDragonIslandTeaserPopup();
			this._popupService.RequestDisplayPopup(popup);
			this._currentPopup = popup.gameObject;
		}
	}
}
