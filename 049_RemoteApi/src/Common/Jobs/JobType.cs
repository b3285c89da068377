namespace WindowsClientApi.Common.Jobs
{
    /// <summary>
    /// Kind of a server job, as logged under LogKey.JobType (stored as its number). The members
    /// are written from the callers that name them.
    /// </summary>
    public enum JobType
    {
    }
}
