using Telvonex.Core.Threading.CrashOnFaulted;

namespace System.Threading.Tasks
{
    /// <summary>
    /// For a task nobody awaits: a fault is not left unseen but handled as CrashOnFaulted handles it
    /// (logged, then the TaskFaulted handlers or the end of the process).
    /// </summary>
    public static class FailOnFaultedTaskExtensions
    {
        public static Task FailOnFaulted(this Task task)
        {
            return task.CrashOnFaulted();
        }
    }
}
