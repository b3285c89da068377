using System.Collections.Generic;

namespace System.Linq
{
    public static class EnumerableCompatibilityExtensions
    {
        /// <summary>Distinct with the equality given as a function (no hash: each element is compared with those kept).</summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source, Func<T, T, bool> equals)
        {
            var kept = new List<T>();
            foreach (var item in source)
            {
                if (!kept.Any(k => equals(k, item)))
                {
                    kept.Add(item);
                    yield return item;
                }
            }
        }

        /// <summary>True for a null or empty sequence.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>The one element when the sequence holds exactly one, default otherwise (empty or several).</summary>
        public static T OnlyOrDefault<T>(this IEnumerable<T> source)
        {
            var list = source.Take(2).ToList();
            return list.Count == 1 ? list[0] : default(T);
        }

        /// <summary>The list itself when it is a List (so changes reach it), otherwise a copy.</summary>
        public static List<T> AsList<T>(this IList<T> source)
        {
            return source as List<T> ?? new List<T>(source);
        }

        /// <summary>The elements in consecutive groups of the given size (the last group may be smaller).</summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> source, int size)
        {
            var batch = new List<T>(size);
            foreach (var item in source)
            {
                batch.Add(item);
                if (batch.Count == size)
                {
                    yield return batch;
                    batch = new List<T>(size);
                }
            }

            if (batch.Count > 0)
            {
                yield return batch;
            }
        }

        /// <summary>Each element converted, as an array.</summary>
        public static TOut[] Convert<TIn, TOut>(this IEnumerable<TIn> source, Func<TIn, TOut> converter)
        {
            return source.Select(converter).ToArray();
        }
    }
}
