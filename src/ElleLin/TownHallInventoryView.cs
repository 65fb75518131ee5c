/*
 * In Start, fetches the town hall inventory items for the injected town from the creation service
 * and parents each one under the serialized hook.
 */
using System.Collections.Generic;
using Teldator.Config;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ElleLin
{
	public class TownHallInventoryView : MonoBehaviour
	{
		protected InventoryItemCreationService _inventoryItemCreationService;

		private TownData _townData;
		[SerializeField]	private RectTransform _itemsHook;
		private List<IInventoryItem> _items = new List<IInventoryItem>();

		public TownHallInventoryView()
		{
		}

		[Inject]
		public void Construct (InventoryItemCreationService inventoryItemCreationService, TownData townData)
		{
			_inventoryItemCreationService = inventoryItemCreationService;
			_townData = townData;
		}
		#region unity event functions

		private void Start()
		{
			// Replaces the initial empty list; injection must have run before Start for the
			// service and town to be set.
			_items = _inventoryItemCreationService.CreateTownHallItems(_townData);

			foreach (IInventoryItem item in _items)
			{
				item.SetParent(_itemsHook);
			}
		}
		#endregion
	}
}
