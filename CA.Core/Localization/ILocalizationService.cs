namespace CA.Core.Localization
{
    /// <summary>
    /// The language of the server programs (service control, admin tools).
    /// </summary>
    public interface ILocalizationService
    {
        /// <summary>
        /// Sets Cultures.UICulture and the current thread's UI culture to the server language.
        /// </summary>
        void InitializeServerLanguageSettings();

        /// <summary>
        /// The server language as a culture name, e.g. "en-US".
        /// </summary>
        string GetServerLanguageCodeSetting();
    }
}
