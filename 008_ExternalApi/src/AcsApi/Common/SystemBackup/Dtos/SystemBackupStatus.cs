namespace ExternalApi.AcsApi.Common.SystemBackup.Dtos
{
    /// <summary>
    /// Where a system backup is: still running, or finished (then SystemBackupResultDto carries
    /// its overall result).
    /// </summary>
    public enum SystemBackupStatus
    {
        InProgress,
        Finished
    }
}
