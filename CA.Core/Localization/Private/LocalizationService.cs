namespace CA.Core.Localization.Private
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using CA.Core.RegistryAccess;
    using Telvonex.Core.Logging;

    /// <summary>
    /// The server programs run in the language Windows was installed with, the client programs in the
    /// user's chosen language (InitializeLanguageSettings).
    /// </summary>
    internal class LocalizationService : ILocalizationService
    {
        // Only the client programs register a language accessor; the servers have none.
        private readonly IEnumerable<ILanguageRegistryAccessor> languageRegistryAccessors;

        public LocalizationService(IEnumerable<ILanguageRegistryAccessor> languageRegistryAccessors)
        {
            this.languageRegistryAccessors = languageRegistryAccessors;
        }

        public string ActivatedLanguageCode { get; private set; }

        public CultureInfo InitializeLanguageSettings()
        {
            // The accessor the program registered last, the one a single resolve gives.
            var languageRegistryAccessor = languageRegistryAccessors.Last();
            var language = languageRegistryAccessor.GetPreferredLanguage();
            if (string.IsNullOrEmpty(language))
            {
                language = languageRegistryAccessor.GetInstalledLanguage();
            }

            Cultures.UICulture = string.IsNullOrEmpty(language) ? CultureInfo.InstalledUICulture : CultureInfo.GetCultureInfo(language);
            Thread.CurrentThread.CurrentUICulture = Cultures.UICulture;
            ActivatedLanguageCode = Cultures.UICulture.Name;
            Log.Info("Client language {0}", ActivatedLanguageCode);
            return Cultures.UICulture;
        }

        public void InitializeServerLanguageSettings()
        {
            Cultures.UICulture = CultureInfo.InstalledUICulture;
            Thread.CurrentThread.CurrentUICulture = Cultures.UICulture;
            Log.Info("Server language {0}", Cultures.UICulture.Name);
        }

        public string GetServerLanguageCodeSetting()
        {
            return Cultures.UICulture.Name;
        }

        public string GetLanguageCodeSetting()
        {
            return Cultures.UICulture.Name;
        }
    }
}
