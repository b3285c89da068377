namespace CA.Core.Localization
{
    public interface IPreferredLanguageService
    {
        /// <summary>
        /// The language tag the user chose (e.g. "en-US"), or null when none was chosen.
        /// </summary>
        string TryGetPreferredLanguage();
    }
}
