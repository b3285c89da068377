using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// The countries of the licence registration form, by English name, from the regions the
    /// system knows; a US state is asked for only when the United States is chosen.
    /// </summary>
    public static class CountryList
    {
        private const string America = "United States";

        private static readonly Lazy<IReadOnlyList<Country>> LazyCountries = new Lazy<IReadOnlyList<Country>>(() =>
            CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                       .Select(c => TryGetRegionName(c.Name))
                       .Where(n => !string.IsNullOrEmpty(n))
                       .Distinct(StringComparer.Ordinal)
                       .OrderBy(n => n, StringComparer.CurrentCulture)
                       .Select(n => new Country(n))
                       .ToList());

        public static IEnumerable<Country> Countries => LazyCountries.Value;

        public static bool IsAmericaSelected(string country)
        {
            return string.Equals(country, America, StringComparison.Ordinal);
        }

        private static string TryGetRegionName(string cultureName)
        {
            try
            {
                return new RegionInfo(cultureName).EnglishName;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
