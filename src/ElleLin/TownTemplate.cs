/*
 * Editor-created asset that ties a town's localised name key to its layout template, trade partner
 * data and boss-town type; code can read the references but not reassign them.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "TownTemplate", menuName = "King's Glory/TownTemplate")]
	public class TownTemplate : ScriptableObject
	{
		[SerializeField] private string _nameLocalisationKey = "_town";
		[SerializeField] private TownLayoutTemplate _layoutTemplate;
		[SerializeField] private TownTradeData _tradePartners;
		[SerializeField] private BossTownType _bossTownType;

		public string NameLocalisationKey => _nameLocalisationKey;

		public TownLayoutTemplate LayoutTemplate => _layoutTemplate;

		public TownTradeData TradePartners => _tradePartners;

		public BossTownType BossTownType => _bossTownType;
	}
}
