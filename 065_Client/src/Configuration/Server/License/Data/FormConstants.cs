using System.Collections.Generic;

namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// The choices of the industry and company size boxes of the licence registration form (sent to
    /// the licence server as the chosen text). The product's own lists are not in this tree; these
    /// are plain English ones.
    /// </summary>
    public static class FormConstants
    {
        private static readonly string[] Industries =
        {
            "Banking and finance", "Education", "Government", "Healthcare", "Hospitality", "Industry and manufacturing",
            "Retail", "Transportation", "Utilities and energy", "Other"
        };

        private static readonly string[] CompanySizes =
        {
            "1-10", "11-50", "51-200", "201-500", "501-1000", "More than 1000"
        };

        public static IEnumerable<string> GetIndustries()
        {
            return Industries;
        }

        public static IEnumerable<string> GetCompanySizes()
        {
            return CompanySizes;
        }
    }
}
