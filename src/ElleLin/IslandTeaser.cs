/*
 * Acts as a selectable scene object. When it is selected, it asks the popup handler to display an
 * advisor popup created for the island setting teaser option. Zenject injects both the factory and
 * the handler.
 */
using UnityEngine;
using Zenject;


namespace ElleLin
{
    /// <summary>
    /// Creates advisor popup if clicked on.
    /// </summary>
    public class IslandTeaser : MonoBehaviour, ISelectableObject
    {
        AdvisorPopupViewModel.Factory _popupFactory;
        PopupHandler _popupHandler;

        [Inject]
        void Construct(AdvisorPopupViewModel.Factory popupFactory, PopupHandler popupHandler) {
            _popupFactory = popupFactory;
            _popupHandler = popupHandler;
        }

        public string GetSelectableID() => SelectableID.IslandSettingTeaser.ToString();

        public void OnSelection() {
            _popupHandler.RequestDisplayPopup(
                _popupFactory.Create(AdvisorPopupViewModel.ConstructionOption.IslandSettingTeaser.ToString())
            );
        }
    }
}
