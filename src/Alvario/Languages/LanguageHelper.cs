namespace Alvario.Languages
{
    using UnityEngine;

    /// <summary>
    /// Maps a system language to the code the Alvario services use. The mapping is
    /// LorbeTorHandler's: upper-case codes such as "DE", with "EN" for languages it does not list;
    /// callers lower-case the result where a service wants it so.
    /// </summary>
    public static class LanguageHelper
    {
        public static string GetLanguageCode(SystemLanguage language)
        {
            return LorbeTorHandler.GetLanguageCode(language);
        }
    }
}
