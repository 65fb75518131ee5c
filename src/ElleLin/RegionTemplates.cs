/*
 * Editor-created asset holding the serialized RegionName-to-RegionTemplate dictionary that
 * RegionTemplateRepository reads.
 */
using CalraNex;
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "RegionTemplates", menuName = "King's Glory/RegionTemplates")]
	public class RegionTemplates : ScriptableObject
	{
		[SerializeField] private RegionTypeToRegionTemplateDictionary _templates = SerializableDictionary<RegionName, RegionTemplate>.New<RegionTypeToRegionTemplateDictionary>();

		public RegionTypeToRegionTemplateDictionary Templates => _templates;
	}
}
