using System.Threading.Tasks;

namespace Client.Common.TaskProgress
{
    /// <summary>
    /// The result of a finished task, or a default when it failed, was canceled or is still running.
    /// </summary>
    public static class TaskResultExtensions
    {
        public static TResult ResultOrDefault<TResult>(this Task<TResult> task, TResult defaultResult)
        {
            return task.Status == TaskStatus.RanToCompletion ? task.Result : defaultResult;
        }
    }
}
