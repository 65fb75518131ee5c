namespace Alvario.Languages
{
    using UnityEngine;

    /// <summary>
    /// The cross-promotion's name for LanguageHelper: the same mapping, the same codes.
    /// </summary>
    public static class AlvarioLanguageHelper
    {
        public static string GetLanguageCode(SystemLanguage language)
        {
            return LanguageHelper.GetLanguageCode(language);
        }
    }
}
