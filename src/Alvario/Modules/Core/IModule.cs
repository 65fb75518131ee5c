namespace Alvario.Modules.Core
{
	/// <summary>
	/// Is the base interface for a module.
	/// It provides base functionalities of a module.
	/// </summary>
	public interface IModule
	{
		/// <summary>
		/// Will be called when the module is registered to the ModuleService.
		/// </summary>
		void OnRegister();

		/// <summary>
		/// Gets called when game was initialized.
		/// </summary>
		void OnGameInitialized();

		/// <summary>
		/// Disposes the module and/or all registered events.
		/// </summary>
		void Dispose();
	}
}
