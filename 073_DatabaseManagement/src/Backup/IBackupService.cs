/*
 * Contract for backing up a whole cluster or one database into a new file and for restoring from a
 * backup file. Each operation has an overload that works from a name or default and one that takes
 * connection info directly. Backups report success, elapsed time and file size; restores report
 * success and elapsed time; Exclude is passed through to the database dump.
 */
using DatabaseManagement.Connection;

namespace DatabaseManagement.Backup;

public interface IBackupService
{
    Task<BackupResult> BackupClusterAsync(string destinationFilePath, CancellationToken ct);

    Task<BackupResult> BackupClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, CancellationToken ct);

    Task<BackupResult> BackupDatabaseAsync(string databaseName, string destinationFilePath, CancellationToken ct, Exclude? exclude = null);

    Task<BackupResult> BackupDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, CancellationToken ct, Exclude? exclude = null);

    Task<RestoreResult> RestoreClusterAsync(string backupFilePath);

    Task<RestoreResult> RestoreClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath);

    Task<RestoreResult> RestoreDatabaseAsync(string backupFilePath, bool overwriteExistingData = false);

    Task<RestoreResult> RestoreDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath, bool overwriteExistingData = false);
}
