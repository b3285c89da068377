using System.Collections.Generic;
using System.Linq;

namespace Client.Management.Acap.Private
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Converts the collecton to a list by invoking ToList.
        /// This methods is added in order to avoid Sonarqube complaining about use of optional arguments in other code. <br />
        /// This method is not optimal and should be used with care
        /// </summary>
        public static IList<T> ToListInterface<T>(this IEnumerable<T> source)
        {
            // This always allocates a new List and enumerates the whole source, so a lazy query
            // runs again on each call.
            return source.ToList();
        }
    }
}
