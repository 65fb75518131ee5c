/*
 * Shows the entry's day number, which is its zero-based Index plus one (Index 0 shows "1"), and
 * raises the localized notification on Start.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	public class DailyBonusRewardDayLocalizable : Localizable
	{
		[SerializeField] private DailyBonusRewardEntry _entry;

		public override string LocalizedText
		{
			get
			{
				return (_entry.Index + 1).ToString();
			}
		}

		protected virtual void Start()
		{
			invokeOnLocalized();
		}
	}
}
