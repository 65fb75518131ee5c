/*
 * Editor-created asset naming a town's content scene and listing its producer types; ProducerTypes
 * returns the serialized list itself, so changes made through it alter the asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "TownLayoutTemplate", menuName = "King's Glory/TownLayoutTemplate")]
	public class TownLayoutTemplate : ScriptableObject
	{
		[SerializeField] private TownContentSceneName _type;
		[SerializeField] private List<ProducerType> _producerTypes = new List<ProducerType>();

		public TownContentSceneName Type => _type;
		public List<ProducerType> ProducerTypes => _producerTypes;
	}
}
