/*
 * Base for a serializable piece of town scenery that becomes visible at a required town level.
 * Subclasses define an animated Toggle and an immediate ToggleInstant. DelayedToggle is a
 * coroutine that waits the given scaled-time seconds and then calls Toggle; it runs only when
 * started through a MonoBehaviour's StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace ElleLin
{
	[System.Serializable]
	public abstract class TownClutterObject
	{
		[SerializeField] public int RequiredTownLevel;
		[SerializeField] protected GameObject _clutterObject;

		public TownClutterObject(int requiredTownLevel)
		{
			RequiredTownLevel = requiredTownLevel;
		}

		public GameObject ClutterObject => _clutterObject;

		public int GetRequiredTownLevel()
		{
			return RequiredTownLevel;
		}

		public abstract void Toggle(bool isActive);

		public abstract void ToggleInstant(bool isActive);

		public IEnumerator DelayedToggle(bool isActive, float delayTime)
		{
			yield return new WaitForSeconds(delayTime);
			Toggle(isActive);
		}
	}
}
