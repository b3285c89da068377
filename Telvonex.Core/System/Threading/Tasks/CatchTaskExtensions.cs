namespace System.Threading.Tasks
{
    /// <summary>
    /// Handles a task's faults by exception type: <c>task.Catch().Exception&lt;TException&gt;(handler)</c> is a task
    /// that ends when the task ends; a fault of type TException goes to the handler (which may throw again), any other
    /// fault stays on the returned task.
    /// </summary>
    public static class CatchTaskExtensions
    {
        public static TaskCatcher Catch(this Task task)
        {
            return new TaskCatcher(task);
        }
    }
}
