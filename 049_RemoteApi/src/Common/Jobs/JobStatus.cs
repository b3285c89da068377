namespace WindowsClientApi.Common.Jobs
{
    /// <summary>
    /// The state of a server job. Any: a job that has not reported a state yet.
    /// </summary>
    public enum JobStatus
    {
        Any,
        New,
        Pending,
        WaitingForSls,
        Starting,
        Started,
        Completed,
        Failed,
        Canceled,
        Cancelled = Canceled,
    }
}
