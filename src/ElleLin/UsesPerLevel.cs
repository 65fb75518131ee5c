/*
 * Editor asset mapping a level to a use count by indexing an array.
 */
using UnityEngine;

namespace ElleLin
{
	[CreateAssetMenu(fileName = "UsesPerLevel", menuName = "Settings/UsesPerLevel")]
	public class UsesPerLevel : ScriptableObject
	{
		[SerializeField] private int[] uses;

		public int Uses(int level)
		{
			// Out-of-range levels clamp to the ends: with 3 entries, level -2 reads index 0 and
			// level 7 reads index 2; an empty array makes every call throw.
			var i = Mathf.Clamp(level, 0, uses.Length - 1);

			var usesPerFloor = uses[i];
			return usesPerFloor;
		}
	}
}
