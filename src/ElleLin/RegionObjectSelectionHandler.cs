using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Passes the objects tapped in the region view (town tokens, island teasers) on to
    /// ObjectSelectionService, into the kingdom's selection data. Every tap on a selectable object
    /// runs its OnSelection; a tap elsewhere deselects.
    /// </summary>
    public class RegionObjectSelectionHandler : IInitializable, IDisposable
    {
        private InputHandler _inputHandler;
        private ObjectSelectionService _selectionService;
        private KingdomDataRepository _kingdomDataRepository;

        public RegionObjectSelectionHandler(InputHandler inputHandler, ObjectSelectionService selectionService, KingdomDataRepository kingdomDataRepository)
        {
            _inputHandler = inputHandler;
            _selectionService = selectionService;
            _kingdomDataRepository = kingdomDataRepository;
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
            ISelectableObject selectableObject = selectedGameObject != null ? selectedGameObject.GetComponentInParent<ISelectableObject>() : null;

            ObjectSelectionData selectionData = _kingdomDataRepository.Data.ObjectSelectionData;
            selectionData.PlaySelectionSound = true;
            _selectionService.Select(selectableObject, selectionData, true);
        }
    }
}
