/*
 * Editor-created asset holding a serialized dictionary from string keys to TownTemplate assets;
 * Templates returns that dictionary instance, not a copy.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "TownTemplates", menuName = "King's Glory/TownTemplates")]
	public class TownTemplates : ScriptableObject
	{
		[SerializeField]
		private StringToTownTemplateDictionary _templates = CalraNex.SerializableDictionary<string, TownTemplate>.New<StringToTownTemplateDictionary>();

		public StringToTownTemplateDictionary Templates => _templates;
	}
}
