namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// What the progress dialog of a task shows: its title, what is being done, the message shown when the task
    /// fails (none: the failure is left to the caller), and about how many seconds the task is expected to take
    /// (the pace of the progress bar when the task reports no progress of its own).
    /// </summary>
    public class TaskProgressOptions
    {
        public TaskProgressOptions(string title, string description, string failedMessage = null, int expectedSeconds = 10)
        {
            Title = title;
            Description = description;
            FailedMessage = failedMessage;
            ExpectedSeconds = expectedSeconds;
        }

        public string Title { get; }

        public string Description { get; }

        public string FailedMessage { get; }

        public int ExpectedSeconds { get; }
    }
}
