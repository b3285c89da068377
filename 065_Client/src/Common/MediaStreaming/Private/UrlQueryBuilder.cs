/*
 * Builds a URL query string from name and value pairs. Each Add URL-encodes the value and stores
 * "name=value"; numbers use invariant culture and booleans become 1 or 0. ToString joins the
 * stored parts with "&".
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Client.Common.MediaStreaming.Private
{
    public class UrlQueryBuilder
    {
        private readonly List<string> queryParts = new List<string>();

        public void Add(string parameter, string value)
        {
            var encodedValue = System.Net.WebUtility.UrlEncode(value);

            // Only the value is encoded; the parameter name is used as given.
            queryParts.Add($"{parameter}={encodedValue}");
        }

        public void Add(string parameter, int value)
        {
            Add(parameter, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Add(string parameter, uint value)
        {
            Add(parameter, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Add(string parameter, double value)
        {
            Add(parameter, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Add(string parameter, bool value)
        {
            Add(parameter, GetBoolText(value));
        }

        public override string ToString()
        {
            // Example: adding fps 15 and audio true gives "fps=15&audio=1". With no parts,
            // Aggregate has no seed and throws InvalidOperationException.
            return queryParts.Aggregate((workingSentence, next) => workingSentence + "&" + next);
        }

        private static string GetBoolText(bool value)
        {
            return value ? "1" : "0";
        }
    }
}
