using System.Collections.Generic;
using System.Linq;

namespace System.Threading.Tasks
{
    /// <summary>
    /// For calls that gather one result per server or device: awaits the call and keeps the results that
    /// came back, leaving out the missing (null) ones; a null sequence gives an empty list.
    /// </summary>
    public static class WhereCompletedTaskExtensions
    {
        public static async Task<IReadOnlyList<T>> WhereCompleted<T>(this Task<IEnumerable<T>> task)
        {
            return Completed(await task.ConfigureAwait(false));
        }

        public static async Task<IReadOnlyList<T>> WhereCompleted<T>(this Task<IReadOnlyList<T>> task)
        {
            return Completed(await task.ConfigureAwait(false));
        }

        public static async Task<IReadOnlyList<T>> WhereCompleted<T>(this Task<IList<T>> task)
        {
            return Completed(await task.ConfigureAwait(false));
        }

        public static async Task<IReadOnlyList<T>> WhereCompleted<T>(this Task<List<T>> task)
        {
            return Completed(await task.ConfigureAwait(false));
        }

        private static IReadOnlyList<T> Completed<T>(IEnumerable<T> results)
        {
            return results == null ? new List<T>() : results.Where(result => result != null).ToList();
        }
    }
}
