/*
 * Non-generic, Serializable subclass fixing SerializableDictionary to RegionName keys and
 * RegionTemplate values.
 */
namespace ElleLin
{
	[System.Serializable]
	public class RegionTypeToRegionTemplateDictionary : CalraNex.SerializableDictionary<RegionName, RegionTemplate>
	{
	}
}
