using System;
using UnityEngine;

namespace Alvario.Modules.Payment
{
	/// <summary>
	/// A product the shop sells, as set in the inspector or sent by the backend: its store package
	/// id, its kind, the VIP points it gives and its bonus value (the shop orders by it).
	/// </summary>
	[Serializable]
	public class PaymentItem
	{
		public string PackageId;
		public PaymentType PaymentType;
		public int VipValue;
		public int BonusValue;
		/// <summary>
		/// The picture the shop shows for it.
		/// </summary>
		public Sprite Icon;
	}
}
