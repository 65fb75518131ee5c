/*
 * Editor-creatable asset that collects TimeWarpPopup prefabs through the generic identifiable
 * collection.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "TimeWarpPopups", menuName = "King's Glory/Popups/TimeWarpPopups")]
	public class TimeWarpPopups : IdentifiablePrefabCollection<TimeWarpPopup>
	{
	}
}
