/*
 * Gathers name=value pairs in the order they are added and joins them with '&' into one query
 * string, without a leading '?'.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AcsCore.VapixMediaStreaming.Private
{
    /// <summary>
    /// Collection of query parts used to construct a URL query string.
    /// </summary>
    internal class UrlQueryParts
    {
        private readonly List<string> parts = new List<string>();

        public void Add(string parameter, string value)
        {
            // Parameter and value are written as given, with no escaping.
            parts.Add(string.Format(CultureInfo.InvariantCulture, "{0}={1}", parameter, value));
        }

        public void Add(string parameter, int value)
        {
            // Invariant formatting keeps integers as plain digits whatever the current culture, so
            // 25 becomes "25".
            Add(parameter, value.ToString(CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            // Aggregate without a seed throws InvalidOperationException when no part was added. A
            // single part is returned unchanged.
            return parts.Aggregate((workingSentence, next) => workingSentence + "&" + next);
        }
    }
}
