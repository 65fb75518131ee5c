using Alvario.Modules.Core;

namespace Alvario.Modules.Coupons
{
	/// <inheritdoc cref="IModule" />
	public interface ICouponModule : IModule
	{
		/// <summary>
		/// Opens the coupon-code input window.
		/// </summary>
		void OpenCouponInputWindow();
		/// <summary>
		/// Starts any kind of coroutine of checking the code
		/// </summary>
		void StartCouponChecking();
		/// <summary>
		/// Checks the given coupon code and if it's valid give the reward
		/// to the player.
		/// </summary>
		System.Collections.IEnumerator CheckCoupon();
	}
}
