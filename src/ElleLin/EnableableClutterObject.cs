/*
 * A clutter entry shown or hidden purely by activating its GameObject. Toggle is instant, and
 * IsActive records the last requested state even when no GameObject is assigned.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	public class EnableableClutterObject : TownClutterObject
	{
		public EnableableClutterObject(int requiredTownLevel) : base(requiredTownLevel)
		{
		}

		public bool IsActive { get; private set; }

		public override void ToggleInstant(bool isActive)
		{
			if (ClutterObject != null) ClutterObject.SetActive(isActive);
			IsActive = isActive;
		}

		public override void Toggle(bool isActive)
		{
			ToggleInstant(isActive);
		}
	}
}
