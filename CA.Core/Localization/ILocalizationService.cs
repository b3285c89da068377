namespace CA.Core.Localization
{
    using System.Globalization;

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

        /// <summary>
        /// Client programs: the language they run in as a culture name, e.g. "en-US".
        /// </summary>
        string GetLanguageCodeSetting();

        /// <summary>
        /// Client programs: sets Cultures.UICulture and the current thread's UI culture to the user's chosen
        /// language, else the language the client was installed with, else the Windows UI language; returns it.
        /// </summary>
        CultureInfo InitializeLanguageSettings();

        /// <summary>
        /// The language InitializeLanguageSettings activated, as a culture name.
        /// </summary>
        string ActivatedLanguageCode { get; }
    }
}
