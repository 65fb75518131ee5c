/*
 * Subscribes to the input handler's object-selected notification from Initialize until Dispose; on
 * each tap it resolves the tapped object to a selectable and hands it to the selection service.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Passes the objects tapped in the town view on to ObjectSelectionService. A tapped object
    /// without an ISelectableObject deselects; a tapped building plays its sound and is focused.
    /// </summary>
    public class TownObjectSelectionHandler : IInitializable, IDisposable
    {
        private InputHandler _inputHandler;
        private ObjectSelectionService _selectionService;
        private TownData _townData;

        public TownObjectSelectionHandler(InputHandler inputHandler, ObjectSelectionService selectionService, TownData townData)
        {
            _inputHandler = inputHandler;
            _selectionService = selectionService;
            _townData = townData;
        }

        public void Initialize()
        {
            _inputHandler.addObserver(InputHandler.ObservableOptions.ObjectSelected, onObjectSelected);
        }

        public void Dispose()
        {
            _inputHandler.removeObserver(InputHandler.ObservableOptions.ObjectSelected, onObjectSelected);
        }

        private void onObjectSelected()
        {
            GameObject selectedGameObject = _inputHandler.SelectedGameObject;
            // GetComponentInParent also searches ancestors, so a tap on a child collider still
            // finds its root's selectable; no object or component yields null.
            ISelectableObject selectableObject = selectedGameObject != null ? selectedGameObject.GetComponentInParent<ISelectableObject>() : null;

            // Both flags are set on the town's shared selection data right before each call, so
            // every tap selects with sound and focus whatever values they held before.
            _townData.ObjectSelectionData.PlaySelectionSound = true;
            _townData.ObjectSelectionData.FocusBuilding = true;
            _selectionService.Select(selectableObject, _townData.ObjectSelectionData, true);
        }
    }
}
