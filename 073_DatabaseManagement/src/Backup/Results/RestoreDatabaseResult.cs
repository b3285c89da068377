namespace DatabaseManagement.Backup.Results;

public class RestoreDatabaseResult : RestoreResult
{
    /// <summary>
    /// The database named in the backup was there before the restore.
    /// </summary>
    public bool DatabaseAlreadyExisted { get; set; }

    /// <summary>
    /// The restore succeeded but refreshing the statistics afterwards (ANALYZE) failed.
    /// </summary>
    public bool PostProcessingFailed { get; set; }
}
