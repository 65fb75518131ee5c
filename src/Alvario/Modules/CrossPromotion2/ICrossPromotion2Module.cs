using System;
using Alvario.Modules.Core;

namespace Alvario.Modules.CrossPromotion2
{
	/// <inheritdoc cref="IModule" />
	internal interface ICrossPromotion2Module : IModule
	{
		/// <summary>
		/// Opens the crosspromotion2 webview.
		/// </summary>
		void Open();
		/// <summary>
		/// Close the crosspromotion2 webview
		/// </summary>
		void Close();
		/// <summary>
		/// Sets notification data for internal logging (needs to be called before Open).
		/// </summary>
		void SetGameData(int userId, int gameId, int customReward = 0);

		/// <summary>
		/// Gets called when the webview gets closed
		/// </summary>
		event Action EventClose;
		/// <summary>
		/// Gets called when the webview gets opened
		/// </summary>
		event Action EventOpen;
		/// <summary>
		/// Gets called when page (crosspromo / games / mobilenews) has changed
		/// </summary>
		event Action<CrossPromotionPage> EventPageChanged;
		/// <summary>
		/// gets called when an app has been installed to get the reward
		/// </summary>
		event Action<int> EventInstallRegistered;
	}

	/// <summary>
	/// Pages the cross-promotion web view can show; EventPageChanged reports one of these.
	/// </summary>
	public enum CrossPromotionPage
	{
		Crosspromo = 0,
		Games = 1,
		Mobilenews = 2
	}

	/// <summary>
	/// Actions the web view can request from the game. The numeric values are explicit, so keep
	/// them fixed when adding new members.
	/// </summary>
	public enum CrossPromotionAction
	{
		Close = 0,
		GetInstalledApps = 1,
		InstallApp = 2,
		InstallRegistered = 3,
		LaunchApp = 4,
		Log = 5,
		NavigateToURL = 6,
		PageChanged = 7
	}
}
