using Alvario.Modules.Core;

namespace Alvario.Modules.Translation
{
	/// <inheritdoc cref="IModule" />
	public interface ITranslationModule : IModule
	{
		/// <summary>
		/// Fetches a string value through a key, how the language can be changed with ChangeLanguage.
		/// </summary>
		/// <example>
		/// <code>
		/// GetTranslation("msg_welcome") // returns "Willkommen" if ChangeLanguage("de")
		/// </code>
		/// </example>
		/// <param name="key">Key to fetch string value.</param>
		/// <returns>Returns a language specific string value.</returns>
		string GetTranslation(string key);

		/// <summary>
		/// Changes the fetching language of the GetTranslation.
		/// </summary>
		/// <param name="languageCode"></param>
		void ChangeLanguage(string languageCode);

		/// <summary>
		/// Checks if the .project and the .module languages are the same, if not it throws an exception to force correct configuration.
		/// This does not matter if the games's system language is set to any supported language, as this will not break the game.
		/// </summary>
		void CheckProjectLanguages();
	}
}
