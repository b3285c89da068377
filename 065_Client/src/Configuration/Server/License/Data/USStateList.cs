using System.Collections.Generic;
using System.Linq;

namespace Client.Configuration.Server.License.Data
{
    /// <summary>
    /// The US states (and the District of Columbia) of the licence registration form.
    /// </summary>
    public static class USStateList
    {
        private static readonly string[] Names =
        {
            "Alabama", "Alaska", "Arizona", "Arkansas", "California", "Colorado", "Connecticut", "Delaware",
            "District of Columbia", "Florida", "Georgia", "Hawaii", "Idaho", "Illinois", "Indiana", "Iowa", "Kansas",
            "Kentucky", "Louisiana", "Maine", "Maryland", "Massachusetts", "Michigan", "Minnesota", "Mississippi",
            "Missouri", "Montana", "Nebraska", "Nevada", "New Hampshire", "New Jersey", "New Mexico", "New York",
            "North Carolina", "North Dakota", "Ohio", "Oklahoma", "Oregon", "Pennsylvania", "Rhode Island",
            "South Carolina", "South Dakota", "Tennessee", "Texas", "Utah", "Vermont", "Virginia", "Washington",
            "West Virginia", "Wisconsin", "Wyoming"
        };

        public static IEnumerable<USState> GetList()
        {
            return Names.Select(n => new USState(n));
        }
    }
}
