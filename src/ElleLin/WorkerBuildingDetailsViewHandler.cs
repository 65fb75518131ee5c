/*
 * Details panel shown while a worker building is selected. Start adds the building's items under
 * the items hook, applies the town hall dependent visibility and subscribes to town data changes,
 * which OnDestroy removes again. Worker additions and worker spends both lead to a full recount of
 * assigned and total workers, and the panel recounts each time it is activated. Selection is
 * recognised when the selected object's ID contains the worker building ID, which
 * WorkerBuildingViewModel builds as that ID followed by the object's name.
 */
using System;
using System.Linq;
using TMPro;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// The view handler which show the worker building details.
    /// Has items on the left side.
    /// Handle the activation/deactivation of the panel via observers.
    /// </summary>
    public class WorkerBuildingDetailsViewHandler : TownSelectedObjectDetailsViewModel
    {
        /// <summary>
        /// Digit count handed to the currency formatter for the assigned figure, limited to 3..10
        /// in the inspector; the total figure below uses its own count.
        /// </summary>
        [UnityEngine.Range(3, 10)]
        [UnityEngine.SerializeField]
        private int _displayDigitsWorkerAssigned = 3;
        [UnityEngine.Range(3, 10)]
        [UnityEngine.SerializeField]
        private int _displayDigitsWorkerTotal = 3;
        [UnityEngine.SerializeField]
        private TextMeshProUGUI _assignedWorkersText;
        [UnityEngine.SerializeField]
        private TextMeshProUGUI _totalWorkersText;
        [UnityEngine.SerializeField]
        private UnityEngine.RectTransform _itemsHook;
        [UnityEngine.SerializeField]
        private UnityEngine.RectTransform _managerHook;
        [UnityEngine.SerializeField]
        private ToggleFoldout _powerUpFoldout;

        private TownTemplate _townTemplate;
        private TownTemplateRepository _townTemplateRepository;
        private CurrencyFormattingService _currencyFormattingService;
        private InventoryItemCreationService _inventoryItemCreationService;

        [Inject]
        public void Construct(TownTemplateRepository townTemplateRepository,
                              CurrencyFormattingService currencyFormattingService,
                              InventoryItemCreationService inventoryItemCreationService)
        {
            _townTemplateRepository = townTemplateRepository;
            _currencyFormattingService = currencyFormattingService;
            _inventoryItemCreationService = inventoryItemCreationService;
        }
        /// <summary>
        /// The town hall state is applied once here so the hooks match the current state before any
        /// change notification arrives.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            initItems();
            checkTownHallUnlocked();
            initObserver();
        }

        private void initObserver()
        {
            _townData.addObserver(TownData.ObservableOptions.WorkerAdded, onTotalWorkersChanged);
            _townData.addObserver(TownData.ObservableOptions.WorkerSpent, onAssignedWorkersChanged);
            _townData.addObserver(TownData.ObservableOptions.TownHallUnlockedChange, checkTownHallUnlocked);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            removeObserver();
        }

        private void removeObserver()
        {
            _townData.removeObserver(TownData.ObservableOptions.WorkerAdded, onTotalWorkersChanged);
            _townData.removeObserver(TownData.ObservableOptions.WorkerSpent, onAssignedWorkersChanged);
            _townData.removeObserver(TownData.ObservableOptions.TownHallUnlockedChange, checkTownHallUnlocked);
        }

        private void onAssignedWorkersChanged()
        {
            checkWorkerCount();
        }

        private void onTotalWorkersChanged()
        {
            checkWorkerCount();
        }

        /// <summary>
        /// Items come from the creation service for this town and are only reparented under the
        /// hook here.
        /// </summary>
        private void initItems()
        {
            var items = _inventoryItemCreationService.CreateWorkerBuildingItems(_townData);

            foreach (var item in items)
            {
                item.SetParent(_itemsHook);
            }
        }

        protected override void activatePanel()
        {
            // Recounting before the base class shows the panel keeps old numbers from being
            // displayed; the power-up foldout is then folded in.
            checkWorkerCount();
            base.activatePanel();
            _powerUpFoldout.Foldin();
        }

        /// <summary>
        /// Assigned workers are the sum of WorkersSpent over every producer type in the town's
        /// layout template, and the total adds the town's free Worker currency. Example: producers
        /// with 4 and 8 spent and 5 free workers show 12 assigned and 17 total.
        /// </summary>
        private void checkWorkerCount()
        {
            var assignedWorkers = 0d;
            var t = _townTemplateRepository.GetTemplateOfLocation(_townData.LocationID);
            foreach (var producerType in t.LayoutTemplate.ProducerTypes)
            {
                assignedWorkers += _townData.GetProducerDataOfLocation(producerType).WorkersSpent;
            }

            _assignedWorkersText.text = _currencyFormattingService.FormatCurrency(assignedWorkers,
                _displayDigitsWorkerAssigned).FormattedNumberString;
            _totalWorkersText.text = _currencyFormattingService.FormatCurrency(assignedWorkers + _townData.GetCurrency(SoftCurrency.Worker),
                _displayDigitsWorkerTotal).FormattedNumberString;
        }
        protected override bool isTargetObjectSelected()
        {
            // A null selection counts as not selected; otherwise this is a substring match, so any
            // selectable whose ID contains the worker building ID matches.
            return _townData.ObjectSelectionData.SelectedObject != null ? _townData.ObjectSelectionData.SelectedObject.GetSelectableID().Contains(SelectableID.WorkerBuilding.ToString()) : false;
        }

        private void checkTownHallUnlocked()
        {
            // Both the item list and the manager area stay hidden until the town hall is unlocked.
            _itemsHook.gameObject.SetActive(_townData.TownHallUnlocked);
            _managerHook.gameObject.SetActive(_townData.TownHallUnlocked);
        }

        protected override void deactivatePanel()
        {
            base.deactivatePanel();
            // Folding in on both activation and deactivation keeps the foldout closed whenever the
            // panel changes state.
            _powerUpFoldout.Foldin();
        }
    }
} // ElleLin
