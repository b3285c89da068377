/*
 * Converts a language name into a language_REGION code through its specific culture, so "de"
 * becomes "de_DE". Names that the culture APIs reject with an ArgumentException are logged and
 * give "en_US".
 */
using System;
using System.Globalization;
using Telvonex.Core.Logging;

namespace Client.Application.LogOn.Private.WebSignIn
{
    internal static class LanguageCodeHelper
    {
        private const string FiveLetterPattern = "{0}_{1}";
        private const string DefaultLanguageCode = "en_US";
        internal static string GetFiveLetterLanguageCode(string language)
        {
            try
            {
                CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(language);
                // The region is looked up from the specific culture's LCID, so a neutral name such
                // as "de" still yields a region.
                RegionInfo regionInfo = new RegionInfo(cultureInfo.CompareInfo.LCID);

                return string.Format(CultureInfo.InvariantCulture, FiveLetterPattern, cultureInfo.TwoLetterISOLanguageName, regionInfo.TwoLetterISORegionName);
            }
            catch (ArgumentException exception)
            {
                Log.Warn("Invalid language name: {0}", exception);
            }
            return DefaultLanguageCode;
        }


    }
}
