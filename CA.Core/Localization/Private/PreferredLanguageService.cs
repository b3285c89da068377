namespace CA.Core.Localization.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using CA.Core.RegistryAccess;

    /// <summary>
    /// The user's language choice is kept by the program's language accessor (the one registered last, as the
    /// localization service reads it). The installed languages are the default language and the resource folders
    /// beside the program, one per language, named by the five-letter language code (de-DE).
    /// </summary>
    internal class PreferredLanguageService : IPreferredLanguageService
    {
        private const string Separator = "-";

        private readonly IEnumerable<ILanguageRegistryAccessor> languageRegistryAccessors;

        public PreferredLanguageService(IEnumerable<ILanguageRegistryAccessor> languageRegistryAccessors)
        {
            this.languageRegistryAccessors = languageRegistryAccessors;
        }

        public string TryGetPreferredLanguage()
        {
            var language = languageRegistryAccessors.Last().GetPreferredLanguage();
            return string.IsNullOrEmpty(language) ? null : language;
        }

        public void UpdatePreferredLanguage(string languageCode)
        {
            languageRegistryAccessors.Last().SetPreferredLanguage(languageCode);
        }

        public IEnumerable<InstalledLanguage> GetInstalledLanguages()
        {
            var languageCodes = new List<string> { LanguageCodeHelper.GetDefaultLanguageCode(Separator) };
            foreach (var folder in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                var folderName = Path.GetFileName(folder);
                if (IsLanguageCode(folderName) && !languageCodes.Contains(folderName, StringComparer.OrdinalIgnoreCase))
                {
                    languageCodes.Add(folderName);
                }
            }

            return languageCodes
                .Select(languageCode => new InstalledLanguage(CultureInfo.GetCultureInfo(languageCode).NativeName, languageCode))
                .ToList();
        }

        private static bool IsLanguageCode(string name)
        {
            if (!name.Contains(Separator))
            {
                return false;
            }

            // Only a culture the system knows: with ICU, GetCultureInfo makes up a culture for any dashed name.
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Any(culture => string.Equals(culture.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
