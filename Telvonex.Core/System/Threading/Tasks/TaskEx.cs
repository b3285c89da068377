using System;
using System.Collections.Generic;

namespace System.Threading.Tasks
{
    /// <summary>Task helpers kept from the .NET 4.0 era (same behaviour as Task.Run/Task.WhenAll).</summary>
    public static class TaskEx
    {
        public static Task<TResult> Run<TResult>(Func<TResult> function)
        {
            return Task.Run(function);
        }

        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return Task.FromResult(result);
        }

        public static Task WhenAll(IEnumerable<Task> tasks)
        {
            return Task.WhenAll(tasks);
        }
    }
}
