using UnityEngine;

namespace ElleLin
{
	/// <summary>
	/// Asset listing view prefabs, looked up by identifier.
	/// </summary>
	[CreateAssetMenu(fileName = "Views", menuName = "Views/Views")]
	public class Views : IdentifiablePrefabCollection<View>
	{
	}
}
