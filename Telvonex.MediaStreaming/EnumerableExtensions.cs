using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> Flatten<T>(this IEnumerable<IReadOnlyList<T>> lists)
        {
            return lists.SelectMany(list => list);
        }
    }
}
