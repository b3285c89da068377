using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>
    /// Ready-made tasks for methods that finish synchronously.
    /// </summary>
    public static class TaskBuilder
    {
        private static readonly Task Completed = Task.FromResult(true);

        /// <summary>A task that has already run to completion.</summary>
        public static Task FromIsCompleted()
        {
            return Completed;
        }
    }
}
