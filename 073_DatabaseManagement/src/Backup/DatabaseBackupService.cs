using System.Diagnostics;
using System.Text.RegularExpressions;
using DatabaseManagement.Administration;
using DatabaseManagement.Backup.Results;
using DatabaseManagement.Connection;
using DatabaseManagement.Tools;
using DatabaseManagement.Wrappers;
using Telvonex.Core.Logging;

namespace DatabaseManagement.Backup;

/// <summary>
/// Backups run through IBackupService (pg_dumpall, pg_dump); cluster restores through psql, database
/// restores through pg_restore, which recreates the database named in the archive.
/// </summary>
internal class DatabaseBackupService : IDatabaseBackupService
{
    /// <summary>
    /// "CREATE TABLESPACE name OWNER owner LOCATION 'path';" as pg_dumpall writes it.
    /// </summary>
    private static readonly Regex CreateTablespaceRegex = new(@"^CREATE TABLESPACE (""(?:[^""]|"""")+""|\S+) .*LOCATION '((?:[^']|'')*)';", RegexOptions.Compiled);
    private static readonly Regex CreateRoleRegex = new(@"^CREATE ROLE (""(?:[^""]|"""")+""|[^\s;]+)", RegexOptions.Compiled);

    private readonly IBackupService backupService;
    private readonly Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider;
    private readonly Func<Func<string, IDatabaseConnectionInfo>, IDatabaseAdministration> databaseAdministrationProvider;
    private readonly IDatabaseConnectionProvider databaseConnectionProvider;
    private readonly IPgRestore pgRestore;
    private readonly IPsql psql;
    private readonly IPathWrapper pathWrapper;

    public DatabaseBackupService(
        IBackupService backupService,
        Func<string, IDatabaseConnectionInfo> databaseConnectionInfoProvider,
        Func<Func<string, IDatabaseConnectionInfo>, IDatabaseAdministration> databaseAdministrationProvider,
        IDatabaseConnectionProvider databaseConnectionProvider,
        IPgRestore pgRestore,
        IPsql psql,
        IPathWrapper pathWrapper)
    {
        this.backupService = backupService;
        this.databaseConnectionInfoProvider = databaseConnectionInfoProvider;
        this.databaseAdministrationProvider = databaseAdministrationProvider;
        this.databaseConnectionProvider = databaseConnectionProvider;
        this.pgRestore = pgRestore;
        this.psql = psql;
        this.pathWrapper = pathWrapper;
    }

    public Task<BackupClusterResult> BackupClusterAsync(string destinationFilePath, CancellationToken ct = default)
    {
        return BackupClusterAsync(databaseConnectionInfoProvider("postgres"), destinationFilePath, ct);
    }

    public async Task<BackupClusterResult> BackupClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, CancellationToken ct = default)
    {
        var result = await backupService.BackupClusterAsync(databaseConnectionInfo, destinationFilePath, ct);
        var clusterInfo = new ClusterInfo();
        if (result.Success)
        {
            foreach (var line in await File.ReadAllLinesAsync(destinationFilePath, ct))
            {
                if (CreateRoleRegex.Match(line) is { Success: true } role)
                    clusterInfo.Roles.Add(Unquote(role.Groups[1].Value));
                else if (CreateTablespaceRegex.Match(line) is { Success: true } tablespace)
                    clusterInfo.Tablespaces.Add(Unquote(tablespace.Groups[1].Value));
            }
        }

        return new BackupClusterResult { Success = result.Success, Elapsed = result.Elapsed, FileSize = result.FileSize, ClusterInfo = clusterInfo };
    }

    public async Task<BackupDatabaseResult> BackupDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string destinationFilePath, Exclude? exclude = null, CancellationToken ct = default)
    {
        var result = await backupService.BackupDatabaseAsync(databaseConnectionInfo, destinationFilePath, ct, exclude);
        return new BackupDatabaseResult { Success = result.Success, Elapsed = result.Elapsed, FileSize = result.FileSize };
    }

    /// <summary>
    /// A tablespace that already exists is skipped with allowTablespaceReuse and fails the restore
    /// otherwise; one whose location folder is missing is left out with allowTablespaceFallback
    /// (its objects then use the default tablespace) and fails the restore otherwise.
    /// </summary>
    public async Task<RestoreClusterResult> RestoreClusterAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath, bool allowTablespaceFallback, bool allowTablespaceReuse, CancellationToken ct = default)
    {
        var stopwatch = Stopwatch.StartNew();
        var administration = databaseAdministrationProvider(_ => databaseConnectionInfo);
        var fallbackUsed = false;
        var script = new List<string>();

        foreach (var line in await File.ReadAllLinesAsync(backupFilePath, ct))
        {
            if (CreateTablespaceRegex.Match(line) is { Success: true } tablespace)
            {
                var name = Unquote(tablespace.Groups[1].Value);
                var location = tablespace.Groups[2].Value.Replace("''", "'");
                if (await administration.ConnectionAsync(session => session.TablespaceExistsAsync(name, ct), ct, databaseConnectionInfo.Database))
                {
                    if (!allowTablespaceReuse)
                    {
                        Log.Warn($"Tablespace '{name}' already exists");
                        return new RestoreClusterResult { Success = false, Elapsed = stopwatch.Elapsed };
                    }

                    continue;
                }

                if (!Directory.Exists(location))
                {
                    if (!allowTablespaceFallback)
                    {
                        Log.Warn($"Location '{location}' of tablespace '{name}' cannot be used");
                        return new RestoreClusterResult { Success = false, Elapsed = stopwatch.Elapsed };
                    }

                    fallbackUsed = true;
                    continue;
                }
            }

            script.Add(line);
        }

        var scriptFile = new FileInfo(pathWrapper.GetTempFileName());
        try
        {
            await File.WriteAllLinesAsync(scriptFile.FullName, script, ct);
            await psql.ExecuteAsync(databaseConnectionInfo, scriptFile, ct);
        }
        finally
        {
            scriptFile.Delete();
        }

        return new RestoreClusterResult { Success = true, Elapsed = stopwatch.Elapsed, TablespaceFallbackUsed = fallbackUsed };
    }

    public async Task<RestoreDatabaseResult> RestoreDatabaseAsync(IDatabaseConnectionInfo databaseConnectionInfo, string backupFilePath, bool allowDatabaseOverwrite, CancellationToken ct = default)
    {
        var stopwatch = Stopwatch.StartNew();
        var backupFile = new FileInfoWrapper(backupFilePath);
        var database = await pgRestore.GetDatabaseNameOrDefaultAsync(backupFile, ct);
        if (database == null)
        {
            Log.Warn($"No database name found in '{backupFilePath}'");
            return new RestoreDatabaseResult { Success = false, Elapsed = stopwatch.Elapsed };
        }

        var administration = databaseAdministrationProvider(_ => databaseConnectionInfo);
        var existed = await administration.ConnectionAsync(session => session.DatabaseExistsAsync(database, ct), ct, databaseConnectionInfo.Database);
        if (existed && !allowDatabaseOverwrite)
        {
            return new RestoreDatabaseResult { Success = false, Elapsed = stopwatch.Elapsed, DatabaseAlreadyExisted = true };
        }

        if (existed)
        {
            await administration.KillAllConnectionsAsync(database, ct);
        }

        var success = await pgRestore.ExecuteAsync(databaseConnectionInfo, backupFile, allowDatabaseOverwrite, ct) == 0;
        var postProcessingFailed = false;
        if (success)
        {
            try
            {
                await databaseConnectionProvider.WithNewConnectionAsync(databaseConnectionInfo.CopyForDatabase(database),
                    connection => connection.ExecuteNonQueryAsync("ANALYZE", ct), ct);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"ANALYZE of restored database '{database}' failed: {e.Message}");
                postProcessingFailed = true;
            }
        }

        return new RestoreDatabaseResult
        {
            Success = success,
            Elapsed = stopwatch.Elapsed,
            DatabaseAlreadyExisted = existed,
            PostProcessingFailed = postProcessingFailed
        };
    }

    private static string Unquote(string identifier) =>
        identifier.StartsWith('"') ? identifier[1..^1].Replace("\"\"", "\"") : identifier;
}
