/*
 * Editor-created data asset describing one region, identified by its RegionName, with a
 * display-name localisation key, town location IDs and a boss-town link to the previous region;
 * code can read these values but not reassign them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "RegionTemplate", menuName = "King's Glory/RegionTemplate")]
	public class RegionTemplate : ScriptableObject
	{
		[SerializeField] private RegionName _regionContent;
		[SerializeField] private string _displayNameLocaKey = "Defaultregion";
		[SerializeField] private string _firstTownID = string.Empty;
		[SerializeField] private List<string> _townLocationIDs = new List<string>();
		[SerializeField] private BossTownType _bossTownOfPreviousRegion;

		public RegionName RegionContent => _regionContent;
		public string DisplayNameLocaKey => _displayNameLocaKey;
		public string FirstTownID => _firstTownID;
		/// <summary>
		/// Returns the serialized list itself, so a caller that modifies it changes the asset's
		/// data.
		/// </summary>
		public List<string> TownLocationIDs => _townLocationIDs;
		public BossTownType BossTownOfPreviousRegion => _bossTownOfPreviousRegion;
	}
}
