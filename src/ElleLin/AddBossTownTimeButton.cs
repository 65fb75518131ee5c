/*
 * Opens a popup for adding time to one boss town when an animated button is clicked. Zenject
 * injects the popup handler, the popup creation service and the boss town repository. Start
 * resolves the BossTownData for the serialized type, then subscribes to the button's click, and
 * OnDestroy unsubscribes. Each click has the creation service build a new popup for that data and
 * passes it to the handler for display.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public class AddBossTownTimeButton : MonoBehaviour
    {
        private PopupHandler _popupHandler;
        private PopupCreationService _popupCreationService;
        private BossTownDataRepository _bossTownDataRepository;

        [SerializeField]
        private AnimatedButton _button;

        [SerializeField]
        protected BossTownType _bossTownType;

        private BossTownData _bossTownData;

        [Inject]
        private void Construct(PopupHandler popupHandler, PopupCreationService popupCreationService, BossTownDataRepository bossTownDataRepository)
        {
            _popupHandler = popupHandler;
            _popupCreationService = popupCreationService;
            _bossTownDataRepository = bossTownDataRepository;
        }

        /// <summary>
        /// Unity calls Reset in the editor, so the button is filled from the same GameObject when
        /// the component is added.
        /// </summary>
        protected virtual void Reset()
        {
            _button = GetComponent<AnimatedButton>();
        }

        protected virtual void Start()
        {
            initData();
            _button.OnClick += createPopup;
        }

        protected virtual void OnDestroy()
        {
            _button.OnClick -= createPopup;
        }

        private void initData()
        {
            // The throw happens before Start subscribes to the click, so a button left at None
            // never opens a popup.
            if (_bossTownType == BossTownType.None)
            {
                throw new ArgumentException("No boss island type set to timer!");
            }
            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(_bossTownType);
        }

        private void createPopup()
        {
            // _bossTownData was resolved once in Start and is reused for every click.
            _popupHandler.RequestDisplayPopup(_popupCreationService.CreateAddBossTownTimePopup(_bossTownData));
        }
    }
}
