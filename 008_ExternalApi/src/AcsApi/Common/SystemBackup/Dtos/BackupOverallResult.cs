namespace ExternalApi.AcsApi.Common.SystemBackup.Dtos
{
    /// <summary>
    /// Outcome of a finished system backup.
    /// </summary>
    public enum BackupOverallResult
    {
        Succeeded,
        Failed
    }
}
