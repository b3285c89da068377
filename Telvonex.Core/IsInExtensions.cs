using System.Collections.Generic;
using System.Linq;

namespace Telvonex.Core
{
    /// <summary>
    /// Tells whether a value is one of a list, e.g. <c>status.IsIn(A, B, C)</c>.
    /// </summary>
    public static class IsInExtensions
    {
        public static bool IsIn<T>(this T value, params T[] values)
        {
            return values.Contains(value, EqualityComparer<T>.Default);
        }
    }
}
