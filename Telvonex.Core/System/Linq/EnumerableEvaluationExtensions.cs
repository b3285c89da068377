using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Linq
{
    public static class EnumerableEvaluationExtensions
    {
        /// <summary>Runs the (lazy) sequence once and keeps its elements in a list.</summary>
        public static List<T> Evaluate<T>(this IEnumerable<T> source)
        {
            return source.ToList();
        }

        /// <summary>The elements as a read-only list (a copy of the sequence).</summary>
        public static IReadOnlyList<T> ToReadOnly<T>(this IEnumerable<T> source)
        {
            return source.ToList().AsReadOnly();
        }

        /// <summary>The elements as a read-only collection (a copy of the sequence).</summary>
        public static ReadOnlyCollection<T> AsReadOnly<T>(this IEnumerable<T> source)
        {
            return source.ToList().AsReadOnly();
        }

        /// <summary>True when an element matches (Any with the predicate).</summary>
        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Any(predicate);
        }

        /// <summary>The position of the first element that matches, or -1.</summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>The elements of the inner sequences, one after another.</summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> source)
        {
            return source.SelectMany(inner => inner);
        }
    }
}
