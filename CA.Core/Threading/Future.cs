using System;
using System.Threading.Tasks;

namespace CA.Core.Threading
{
    /// <summary>A value computed on a pool thread from construction on; Get waits for it.</summary>
    public class Future<T>
    {
        private readonly Task<T> task;

        public Future(Func<T> function)
        {
            task = Task.Run(function);
        }

        /// <summary>Any object the creator wants to keep with the future.</summary>
        public object State { get; set; }

        /// <summary>Blocks until the value is ready; an exception of the function is thrown as it was.</summary>
        public T Get()
        {
            return task.GetAwaiter().GetResult();
        }
    }
}
