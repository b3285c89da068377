namespace CA.Core.Localization
{
    public interface IPreferredLanguageService
    {
        /// <summary>
        /// The language tag the user chose (e.g. "en-US"), or null when none was chosen.
        /// </summary>
        string TryGetPreferredLanguage();

        /// <summary>
        /// Stores the language tag the user chose; it takes effect when the client starts again.
        /// </summary>
        void UpdatePreferredLanguage(string languageCode);

        /// <summary>
        /// The languages the client is installed with.
        /// </summary>
        System.Collections.Generic.IEnumerable<InstalledLanguage> GetInstalledLanguages();
    }
}
