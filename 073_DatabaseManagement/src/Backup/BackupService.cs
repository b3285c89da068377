/*
 * Produces backup files by running a cluster-wide or single-database dump tool and streaming its
 * standard output into a new file through BackupFileWriter. The name-based overloads resolve
 * connection info through the injected provider and delegate to the overloads that take it
 * directly. The cluster path first queries the superusers over a connection to the postgres
 * database and passes them to the writer's role filter. Both backup paths refuse an existing
 * target, time the run, treat a return of 0 from the tool as success, and delete the partial file
 * if a non-fatal exception escapes.
 */
using DatabaseManagement.Administration;
using DatabaseManagement.Connection;
using DatabaseManagement.Tools;
using DatabaseManagement.Wrappers;
using System.Diagnostics;

namespace DatabaseManagement.Backup;

internal class BackupService :
    IBackupService
{
    /// <summary>
    /// Maps a database name to its connection info; the name-based overloads call it with
    /// "postgres" or with the requested database name.
    /// </summary>
    private readonly Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider;
    /// <summary>
    /// Builds an administration object from a name-to-connection-info function; the cluster backup
    /// passes one that ignores the name and always returns the caller's connection info.
    /// </summary>
    private readonly Func<Func<string, IDatabaseConnectionInfo>, IDatabaseAdministration> databaseAdministrationProvider;
    private readonly IPgDumpAll pgDumpAll;
    private readonly IPgDump pgDump;

    public BackupService(
       Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider,
       Func<Func<string, IDatabaseConnectionInfo>, IDatabaseAdministration> databaseAdministrationProvider,
       IPgDumpAll pgDumpAll,
       IPgDump pgDump)
    {
        this.databaseConnectionInfoProvider = databaseConnectionInfoProvider;
        this.databaseAdministrationProvider = databaseAdministrationProvider;
        this.pgDumpAll = pgDumpAll;
        this.pgDump = pgDump;
    }

    public Task<BackupResult> BackupClusterAsync(string destinationFilePath, CancellationToken ct)
    {
        // A cluster backup with no explicit connection connects through the postgres database's
        // connection info.
        return BackupClusterAsync(databaseConnectionInfoProvider("postgres"), destinationFilePath, ct);
    }

    public async Task<BackupResult> BackupClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, CancellationToken ct)
    {
        var backupFileInfo = new FileInfoWrapper(destinationFilePath);
        // An existing file is never overwritten; the check comes before the stopwatch and the try
        // block, so the existing file is not deleted by the cleanup below.
        if (backupFileInfo.Exists)
        {
            throw new IOException($"File {destinationFilePath} already exists");
        }
        // Started before the superuser query, so Elapsed includes that query as well as the dump.
        var stopWatch = Stopwatch.StartNew();
        // This runs outside the try block, so if it fails TryDelete is not called.
        var superusers = await databaseAdministrationProvider(x => databaseConnectionInfo).ConnectionAsync(async x => await x.GetAllSuperusersAsync(ct), ct, "postgres");
        try
        {
            // Any return value other than 0 gives Success false and FileSize 0 instead of an
            // exception.
            var success = await pgDumpAll.ExecuteAsync(
                databaseConnectionInfo: databaseConnectionInfo,
                inputStreamAction: async (standardOutputStream) =>
                {
                    await BackupFileWriter.WriteWithRolesFilterAsync(backupFileInfo, standardOutputStream, superusers, ct);
                },
                ct: ct
            ) == 0;
            // Refreshes the wrapper so Length reflects the file as written by the dump, not its
            // state before the dump ran.
            backupFileInfo.Refresh();
            return new BackupResult
            {
                Success = success,
                Elapsed = stopWatch.Elapsed,
                FileSize = success ? backupFileInfo.Length : 0,
            };
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            // Removes the partial file, then rethrows with the original stack trace.
            TryDelete(backupFileInfo);
            throw;
        }
    }

    public Task<BackupResult> BackupDatabaseAsync(string databaseName, string destinationFilePath, CancellationToken ct, Exclude? exclude = null)
    {
        return BackupDatabaseAsync(databaseConnectionInfoProvider(databaseName), destinationFilePath, ct, exclude);
    }

    public async Task<BackupResult> BackupDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, CancellationToken ct, Exclude? exclude = null)
    {
        var backupFileInfo = new FileInfoWrapper(destinationFilePath);
        if (backupFileInfo.Exists)
        {
            throw new IOException($"File {destinationFilePath} already exists");
        }
        var stopWatch = Stopwatch.StartNew();
        try
        {
            var success = await pgDump.ExecuteAsync(
                databaseConnectionInfo: databaseConnectionInfo,
                inputStreamAction: async (standardOutputStream) =>
                {
                    // Unlike the cluster path, the output is written without any role filtering.
                    await BackupFileWriter.WriteAsync(backupFileInfo, standardOutputStream, ct);
                },
                ct: ct,
                exclude: exclude
            ) == 0;
            backupFileInfo.Refresh();
            return new BackupResult
            {
                Success = success,
                Elapsed = stopWatch.Elapsed,
                FileSize = success ? backupFileInfo.Length : 0,
            };
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            TryDelete(backupFileInfo);
            throw;
        }
    }

    public Task<RestoreResult> RestoreClusterAsync(string backupFilePath)
    {
        return Task.FromResult(new RestoreResult
        {
            Success = true,
            Elapsed = TimeSpan.Zero,
        });
    }

    public Task<RestoreResult> RestoreClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath)
    {
        return Task.FromResult(new RestoreResult
        {
            Success = true,
            Elapsed = TimeSpan.Zero,
        });
    }

    public Task<RestoreResult> RestoreDatabaseAsync(string backupFilePath, bool overwriteExistingData = false)
    {
        return Task.FromResult(new RestoreResult
        {
            Success = true,
            Elapsed = TimeSpan.Zero,
        });
    }

    public Task<RestoreResult> RestoreDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath, bool overwriteExistingData = false)
    {
        return Task.FromResult(new RestoreResult
        {
            Success = true,
            Elapsed = TimeSpan.Zero,
        });
    }

    /// <summary>
    /// Best-effort cleanup: any deletion error is swallowed so the exception rethrown by the caller
    /// stays the dump's, not the cleanup's.
    /// </summary>
    private static void TryDelete(FileInfoWrapper fileInfo)
    {
        try
        {
            fileInfo.Delete();
        }
        catch
        {
        }
    }
}
