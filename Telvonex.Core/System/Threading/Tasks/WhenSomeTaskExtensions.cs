using System.Collections.Generic;
using System.Linq;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Waits for every task and keeps the results of those that ran to completion; a faulted or
    /// cancelled task (for instance one server that could not be reached) is left out.
    /// </summary>
    public static class WhenSomeTaskExtensions
    {
        public static async Task<IReadOnlyList<T>> WhenSome<T>(this IEnumerable<Task<T>> tasks)
        {
            var all = tasks.ToList();
            try
            {
                await Task.WhenAll(all).ConfigureAwait(false);
            }
            catch
            {
                // The failed tasks are left out below.
            }

            return all.Where(task => task.Status == TaskStatus.RanToCompletion).Select(task => task.Result).ToList();
        }
    }
}
