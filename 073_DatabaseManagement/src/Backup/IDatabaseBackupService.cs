using DatabaseManagement.Backup.Results;
using DatabaseManagement.Connection;

namespace DatabaseManagement.Backup;

/// <summary>
/// Backs up and restores the cluster globals (.dbcbackup, SQL) and single databases (.dbbackup,
/// pg_dump archive). A failed tool run is reported by Success, not thrown.
/// </summary>
public interface IDatabaseBackupService
{
    Task<BackupClusterResult> BackupClusterAsync(string destinationFilePath, CancellationToken ct = default);

    Task<BackupClusterResult> BackupClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, CancellationToken ct = default);

    Task<BackupDatabaseResult> BackupDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, Exclude? exclude = null, CancellationToken ct = default);

    Task<RestoreClusterResult> RestoreClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath, bool allowTablespaceFallback, bool allowTablespaceReuse, CancellationToken ct = default);

    Task<RestoreDatabaseResult> RestoreDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath, bool allowDatabaseOverwrite, CancellationToken ct = default);
}
