/*
 * Editor-creatable asset type that collects AdvisorPopupViewModel prefabs and adds nothing to its
 * generic base.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "AdvisorPopups", menuName = "King's Glory/Popups/AdvisorPopups")]
	public class AdvisorPopups : IdentifiablePrefabCollection<AdvisorPopupViewModel>
	{
	}
}
