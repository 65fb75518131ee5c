/*
 * Editor-creatable, serializable asset that collects TranslatedListPopupViewModel prefabs through
 * the generic identifiable collection.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	[CreateAssetMenu(fileName = "TranslatedListPopups", menuName = "King's Glory/Popups/TranslatedListPopups")]
	public class TranslatedListPopups : IdentifiablePrefabCollection<TranslatedListPopupViewModel>
	{

	}
}
