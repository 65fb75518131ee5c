/*
 * Extends the named trackable with purchase details: unit price, quantity, revenue, currency code
 * and receipt identifier.
 */
using Alvario.Modules.Core;

namespace Alvario.Modules.Tracking
{
	/// <inheritdoc cref="ITrackable" />
	public interface IPurchaseable : ITrackable
	{
		float UnitPrice { get; }
		int Quantity { get; }
		float Revenue { get; }
		string CurrencyCode { get; }
		string RecieptId { get; }
	}
}
