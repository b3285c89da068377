namespace CA.Core.Localization
{
    /// <summary>
    /// A language the client is installed with, as the language lists show it.
    /// </summary>
    public class InstalledLanguage
    {
        public InstalledLanguage(string displayName, string languageCode)
        {
            DisplayName = displayName;
            LanguageCode = languageCode;
        }

        public string DisplayName { get; }

        /// <summary>
        /// The language tag (e.g. "en-US").
        /// </summary>
        public string LanguageCode { get; }
    }
}
