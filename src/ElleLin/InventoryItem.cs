/*
 * Drives one inventory slot in the UI. The Zenject factory builds it with a ConstructionData
 * holding the use action, the shared item data and an optional use condition and description
 * parameters. Construct registers a blockable under the item type's name. Start hooks the use and
 * diamond buttons to one click handler, listens for Amount changes and builds the view, and
 * OnDestroy undoes those registrations. Every frame the slot republishes its screen position under
 * the same type name. A click runs the use action only if the condition passes, no item is active
 * and the item is not blocked.
 */
using System;
using System.ComponentModel;
using Teldator.Config;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// GetComponent in Construct relies on this attribute to find the UIGridElement.
    /// </summary>
    [RequireComponent(typeof(UIGridElement))]
    public class InventoryItem : MonoBehaviour, IIdentifiable, IInventoryItem
    {
        /// <summary>
        /// The serialized value's name is what GetIdentifier returns.
        /// </summary>
        public enum ConstructionOptions
        {
            Unset,
            TownBuildingItem,
            ShopItem,
        }

        /// <summary>
        /// Immutable bundle passed through the factory. Every constructor throws
        /// ArgumentNullException when any argument it takes is null. Overloads without a condition
        /// store null, and those without parameters store an empty array.
        /// </summary>
        public class ConstructionData
        {
            public Action UseAction { get; private set; }
            public object[] DescriptionParamerters { get; private set; }
            public InventoryItemData ItemData { get; private set; }
            public Func<bool> UseCondition { get; private set; }

            public ConstructionData(Action useAction, InventoryItemData itemData)
            {
                if (useAction == null || itemData == null)
                    throw new ArgumentNullException();

                UseAction = useAction;
                ItemData = itemData;
                UseCondition = null;
                // An empty array rather than null, so GetDescriptionParameters can be handed
                // straight to string.Format.
                DescriptionParamerters = new object[]{};
            }

            public ConstructionData(Action useAction, InventoryItemData itemData, Func<bool> useCondition)
            {
                if (useAction == null || itemData == null || useCondition == null)
                    throw new ArgumentNullException();

                UseAction = useAction;
                ItemData = itemData;
                UseCondition = useCondition;
                DescriptionParamerters = new object[]{};
            }

            public ConstructionData(Action useAction, InventoryItemData itemData, object[] descriptionParams)
            {
                if (useAction == null || itemData == null || descriptionParams == null)
                    throw new ArgumentNullException();

                UseAction = useAction;
                ItemData = itemData;
                UseCondition = null;
                DescriptionParamerters = descriptionParams;
            }

            public ConstructionData(Action useAction, InventoryItemData itemData, object[] descriptionParams, Func<bool> useCondition)
            {
                if (useAction == null || itemData == null || descriptionParams == null || useCondition == null)
                    throw new ArgumentNullException();

                UseAction = useAction;
                ItemData = itemData;
                UseCondition = useCondition;
                DescriptionParamerters = descriptionParams;
            }
        }

        // zenject
        public class Factory: PlaceholderFactory<string, ConstructionData, InventoryItem> { }

        // private variables
        private ConstructionData _constructionData;
        private InventoryService _inventoryService;
        private Teldator.Config.ConfigService configService;
        private BlockableService _blockableService;
        private ScreenPositionsRepository _screenPositionRepository;

        [SerializeField] 
        private ConstructionOptions _itemType;
        
        [SerializeField] 
        private RectTransform _backgroundHook;
        
        [SerializeField] 
        private AnimatedButton _useButton;

        [SerializeField]
        private RectTransform _useButtonPanel;

        [SerializeField]
        private DiamondCostsButton _diamondCostsButton;

        [SerializeField]
        private RectTransform _diamondCostsButtonPanel;

        [SerializeField] 
        private RectTransform _itemAmountPanel;

        [SerializeField]
        TextMeshProUGUI _itemAmountText;

        /// <summary>
        /// The root moved and rescaled by SetParent.
        /// </summary>
        [SerializeField]
        public RectTransform _base;

        public UIGridElement GridElement { get; private set; }

        public InventoryItemData InventoryItemData
        {
            get { return _constructionData.ItemData; }
        }

        /// <summary>
        /// The item id cast to InventoryItemType and turned into its name; an id equal to
        /// InventoryItemType.RetrainWorkers gives "RetrainWorkers". The same string keys the screen
        /// position entries.
        /// </summary>
        private string BlockableID
        {
            get { return ((InventoryItemType)_constructionData.ItemData.ItemID).ToString(); }
        }

        // methods
        [Inject]
        public void Construct(ConstructionData constructionData, InventoryService inventoryService, Teldator.Config.ConfigService configService, BlockableService blockableService, ScreenPositionsRepository screenPositionRepository)
        {
            _constructionData = constructionData;
            _inventoryService = inventoryService;
            GridElement = GetComponent<UIGridElement>();
            this.configService = configService;
            _blockableService = blockableService;
            _screenPositionRepository = screenPositionRepository;
            // Registered here, before Start runs, and removed again in OnDestroy.
            _blockableService.SetBlockable(BlockableID);
        }

        protected virtual void Start()
        {
            _useButton.OnClick += onUseButtonClicked;
            // The item data is the shared instance from InventoryService.GetDataOf, so this
            // handler must be removed in OnDestroy or the data would keep calling a destroyed
            // view.
            _constructionData.ItemData.PropertyChanged += onInventoryItemDataPropertyChanged;

            // The diamond price comes from config, indexed by this item's type.
            _diamondCostsButton.Costs = configService.Config.PowerUps.ItemCost[(InventoryItemType)_constructionData.ItemData.ItemID];
            _diamondCostsButton.OnClick += onUseButtonClicked;
            _diamondCostsButton.DisplayOnlyButton = true;

            // Runs after the subscriptions so the first view matches the current Amount.
            initView();
        }

        protected virtual void OnDestroy()
        {
            _constructionData.ItemData.PropertyChanged -= onInventoryItemDataPropertyChanged;
            _useButton.OnClick -= onUseButtonClicked;
            _blockableService.RemoveBlockable(BlockableID);
            _screenPositionRepository.RemovePosition(((InventoryItemType)_constructionData.ItemData.ItemID).ToString());
        }

        void Update()
        {
            // Overwritten each frame with the current position; the Vector2 cast drops z.
            _screenPositionRepository.AddPosition(((InventoryItemType)_constructionData.ItemData.ItemID).ToString(), (Vector2)transform.position, Vector3.zero);
        }

        public void SetParent(Transform parent)
        {
            _base.SetParent(parent);
            // SetParent keeps the world transform, which changes localScale, so the scale is reset
            // to 1 afterwards.
            _base.localScale = new Vector3(1f, 1f, 1f);
        }

        private void onInventoryItemDataPropertyChanged(object obj, PropertyChangedEventArgs args)
        {
            updateView();
        }

        private void updateView()
        {
            // Amount 3 shows "3", the amount panel and the use panel. Amount 0 hides both and
            // shows the diamond cost panel instead, whose button calls the same click handler.
            var gotAmount = _constructionData.ItemData.Amount > 0;

            _itemAmountText.text = _constructionData.ItemData.Amount.ToString();
            _itemAmountPanel.gameObject.SetActive(gotAmount);

            _useButtonPanel.gameObject.SetActive(gotAmount);
            _diamondCostsButtonPanel.gameObject.SetActive(!gotAmount);
        }

        private void onUseButtonClicked()
        {
            // && binds tighter than ||, so this returns when a condition exists and returns false,
            // or when any item is currently in use. A null condition counts as passed.
            if (_constructionData.UseCondition != null && !_constructionData.UseCondition() || _inventoryService.IsItemCurrentlyUsed())
                return;

            if (_blockableService.IsBlockableIDBlocked(BlockableID))
                return;

            // Both the use button and the diamond button end here.
            _constructionData.UseAction.Invoke();
        }

        public string GetDescriptionTextLocaID()
        {
            // The localisation id comes from the template for this item type.
            return _inventoryService.GetInfoTextLocalisationID((InventoryItemType)_constructionData.ItemData.ItemID);
        }

        public object[] GetDescriptionParameters()
        {
            return _constructionData.DescriptionParamerters;
        }

        // setup view methods
        private void initView()
        {
            // updateView comes first so the panels are right before the background is added. Each
            // slot gets its own new background copy, parented under the hook and scaled to 1.
            updateView();
            RectTransform background = _inventoryService.GetBackgroundPrefabFor((InventoryItemType)_constructionData.ItemData.ItemID);
            background.SetParent(_backgroundHook);
            background.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// Returns the name of the serialized option, e.g. "ShopItem".
        /// </summary>
        public virtual string GetIdentifier()
        {
            return _itemType.ToString();
        }
    }
}
