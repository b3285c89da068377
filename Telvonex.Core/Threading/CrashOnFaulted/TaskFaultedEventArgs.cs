using System;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading.CrashOnFaulted
{
    /// <summary>A fire-and-forget task faulted.</summary>
    public class TaskFaultedEventArgs : EventArgs
    {
        public TaskFaultedEventArgs(Task faultedTask, string message)
        {
            FaultedTask = faultedTask;
            Message = message;
        }

        public Task FaultedTask { get; }

        public string Message { get; }
    }
}
