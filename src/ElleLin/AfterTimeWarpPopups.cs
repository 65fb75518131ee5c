/*
 * Editor-creatable asset type that collects AfterTimeWarpPopup prefabs; all of its behaviour comes
 * from the generic collection base.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "AfterTimeWarpPopups", menuName = "King's Glory/Popups/AfterTimeWarpPopups")]
	public class AfterTimeWarpPopups : IdentifiablePrefabCollection<AfterTimeWarpPopup>
	{
	}
}
