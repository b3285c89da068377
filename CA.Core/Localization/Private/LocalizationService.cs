namespace CA.Core.Localization.Private
{
    using System.Globalization;
    using System.Threading;
    using Telvonex.Core.Logging;

    /// <summary>
    /// The server programs run in the language Windows was installed with.
    /// </summary>
    internal class LocalizationService : ILocalizationService
    {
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
    }
}
