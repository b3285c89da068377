namespace CA.Core.Localization
{
    using System;
    using System.Globalization;
    using Telvonex.Core.Logging;

    /// <summary>
    /// Language plus region code, e.g. "en-US" for separator "-" (as 065's WebSignIn LanguageCodeHelper, with the
    /// separator given).
    /// </summary>
    public static class LanguageCodeHelper
    {
        private const string DefaultLanguage = "en";
        private const string DefaultRegion = "US";

        public static string GetFiveLetterLanguageCode(string language, string separator)
        {
            try
            {
                CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(language);
                RegionInfo regionInfo = new RegionInfo(cultureInfo.Name);
                return cultureInfo.TwoLetterISOLanguageName + separator + regionInfo.TwoLetterISORegionName;
            }
            catch (ArgumentException exception)
            {
                Log.Warn("Invalid language name: {0}", exception);
            }

            return DefaultLanguage + separator + DefaultRegion;
        }

        /// <summary>
        /// The code GetFiveLetterLanguageCode falls back to, e.g. "en-US" for separator "-".
        /// </summary>
        public static string GetDefaultLanguageCode(string separator)
        {
            return DefaultLanguage + separator + DefaultRegion;
        }
    }
}
