using System;
using System.Collections;
using System.Linq;

namespace CA.Core.Collections
{
    public static class EnumerableFormatExtensions
    {
        /// <summary>Each element formatted by format, joined by separator.</summary>
        public static string ToString<T>(this IEnumerable source, string separator, Func<T, string> format)
        {
            return string.Join(separator, source.Cast<T>().Select(format));
        }
    }
}
