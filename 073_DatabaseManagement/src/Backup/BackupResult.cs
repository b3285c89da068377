/*
 * Outcome of a backup: whether it succeeded, time taken, resulting file size.
 */
namespace DatabaseManagement.Backup;

public class BackupResult
{
    public bool Success { get; set; }

    public TimeSpan Elapsed { get; set; }

    public long FileSize { get; set; }
}
