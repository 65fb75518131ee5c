namespace Alvario.Modules.SaveLoad
{
	/// <summary>
	/// Interface with internal methods
	/// </summary>
	internal interface ISaveLoadAndBackupModule : ISaveLoadModule
	{
		/// <summary>
		/// Loads a backup
		/// </summary>
		void LoadBackup();
	}
}
