/*
 * Defines English as the default culture and the list of cultures the application supports, and
 * maps a language code to one of them.
 */
using Microsoft.Extensions.Hosting;
using System.Globalization;

namespace Lannetor.Component.Config.Localization
{
    public static class LocalizationConstants
    {
        public static readonly CultureInfo DefaultCulture = new("en");
        public static readonly List<CultureInfo> SupportedCultures =
        [
            DefaultCulture,
            new("ar"),
            new("cs"),
            new("de"),
            new("es"),
            new("fa"),
            new("fi"),
            new("fr"),
            new("he"),
            new("it"),
            new("ja"),
            new("ko"),
            new("nl"),
            new("pl"),
            new("pt-BR"),
            new("ro"),
            new("ru"),
            new("sv"),
            new("th"),
            new("tr"),
            new("vi"),
            new("zh-Hans"),
            new("zh-Hant"),
        ];

        /// <summary>
        /// Matching uses ordinal, case-sensitive string equality on Name; "de" returns German,
        /// while "DE", "pt", or null fall back to "en".
        /// </summary>
        public static CultureInfo GetCultureOrDefault(string languageCode) => SupportedCultures.FirstOrDefault(culture => culture.Name.Equals(languageCode), DefaultCulture);
    }
}
