namespace Alvario.Modules.CrossPromotion2
{
	/// <summary>
	/// Defines an install request.
	/// </summary>
  [System.Serializable]
	public class CrossPromotionInstallData
	{
		public int GameId;
		public string PackageName;
		/// <summary>
		/// Null for entries built from an InstallRegistered message; InstallApp sets it.
		/// </summary>
		public string Hash;		
	}
}
