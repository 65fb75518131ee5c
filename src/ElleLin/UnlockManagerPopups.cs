/*
 * Editor-creatable, serializable asset that collects UnlockManagerPopup prefabs through the
 * generic identifiable collection.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	[CreateAssetMenu(fileName = "UnlockManagerPopups", menuName = "King's Glory/Popups/UnlockManagerPopups")]
	public class UnlockManagerPopups : IdentifiablePrefabCollection<UnlockManagerPopup>
	{
	}
}
