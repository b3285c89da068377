using System.Threading.Tasks;

namespace System.Threading
{
    public static class CancellationTokenSourceExtensions
    {
        /// <summary>
        /// CancellationTokenSource.CancelAsync of newer .NET for .NET Framework callers: cancels,
        /// running the registered callbacks, and returns a completed task.
        /// </summary>
        public static Task CancelAsync(this CancellationTokenSource source)
        {
            source.Cancel();
            return Task.CompletedTask;
        }
    }
}
