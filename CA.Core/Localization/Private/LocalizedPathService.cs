namespace CA.Core.Localization.Private
{
    using System;
    using System.IO;

    /// <summary>
    /// The resource folders sit beside the program, one per language, named by the five-letter language code
    /// (de-DE); the language is the activated one of the localization service.
    /// </summary>
    internal class LocalizedPathService : ILocalizedPathService
    {
        private const string Separator = "-";

        private readonly ILocalizationService localizationService;

        public LocalizedPathService(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
        }

        public string ResourcePath => Path.Combine(BasePath, LanguageCodeHelper.GetFiveLetterLanguageCode(localizationService.ActivatedLanguageCode, Separator));

        public string FallbackResourcePath => Path.Combine(BasePath, LanguageCodeHelper.GetDefaultLanguageCode(Separator));

        private static string BasePath => AppDomain.CurrentDomain.BaseDirectory;
    }
}
